// Starts the game: builds and loads the scene, prints the screen, then takes one typed command a
// line (see README) and prints the screen after each. Arguments: an optional data folder (saved
// progress; by default "data" beside the build), and --ads-fail to make Appodeal's loads fail.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

Console.OutputEncoding = Encoding.UTF8;
var dataPath = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Path.Combine(AppContext.BaseDirectory, "data");
var scene = new Scene(dataPath, Console.Out, args.Contains("--ads-fail"));
Console.Write(scene.Screen());

string line;

while (!Host.HasQuit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);

    if (!scene.Run(line))
    {
        Console.WriteLine("commands: press TYPE, tap N [left], drag DY, key Escape|Menu, wait S, pause, resume, quit");
    }
    else if (!Host.HasQuit)
    {
        Console.Write(scene.Screen());
    }
}

// The end of input closes the app as quit does.
if (!Host.HasQuit)
{
    Host.Quit();
}
