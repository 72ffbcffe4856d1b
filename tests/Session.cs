using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine, like Unity's, is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's scene, launched with empty PlayerPrefs in a folder of its own and driven by the
/// typed commands a player would use.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "card-chain-tests", Guid.NewGuid().ToString("N"));

    public readonly StringWriter Output = new StringWriter();

    public Session()
    {
        Scene = new Scene(Folder, Output);
    }

    public Scene Scene { get; private set; }

    public GameManager Game => Scene.Game;

    public string Screen => Scene.Screen();

    public string Log => Output.ToString();

    public List<Card> Chain => Scene.Board.Select(c => c.Card).ToList();

    public string Prefs => File.ReadAllText(Path.Combine(Folder, "playerprefs.txt"));

    public Session Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(Scene.Run(command), command);
        }

        return this;
    }

    /// <summary>
    /// Leaves the app (quit) and starts it again on the same saved data.
    /// </summary>
    public Session Relaunch(bool adsFail = false)
    {
        Scene.Run("quit");
        Scene = new Scene(Folder, Output, adsFail);
        return this;
    }

    /// <summary>
    /// From the first launch's help screen to a dealt game that takes taps.
    /// </summary>
    public Session NewGame(string deck = "Easy")
    {
        return Do("press Back", "press Play", "press " + deck, "wait 2");
    }

    public static bool Match(Card a, Card b)
    {
        return a.Suit == b.Suit || a.Number == b.Number;
    }

    /// <summary>
    /// The first card that shares suit or rank with the card two places after it, or -1.
    /// </summary>
    public int Removable()
    {
        var chain = Chain;
        return Enumerable.Range(0, Math.Max(0, chain.Count - 2)).FirstOrDefault(i => Match(chain[i], chain[i + 2]), -1);
    }

    public int Unmatched()
    {
        var chain = Chain;
        return Enumerable.Range(2, chain.Count - 4)
            .First(i => !Match(chain[i], chain[i - 2]) && !Match(chain[i], chain[i + 2]));
    }

    /// <summary>
    /// Taps, in order, that clear a chain down to its last two cards: a depth-first search that
    /// tries first the removals leaving the most moves, begun again with other tie-breaks when it
    /// runs long.
    /// </summary>
    public static List<int> FullClear(List<Card> dealt)
    {
        var random = new System.Random(1);

        for (var attempt = 0; attempt < 200; attempt++)
        {
            var seen = new HashSet<ulong>();
            var nodes = 0;

            List<int> Search(List<Card> chain)
            {
                if (chain.Count == 2)
                {
                    return new List<int>();
                }

                if (++nodes > 20000 || !seen.Add(chain.Aggregate(0UL, (mask, c) => mask | 1UL << (c.Suit * 13 + c.Number))))
                {
                    return null;
                }

                foreach (var i in Moves(chain).OrderByDescending(i => Moves(Without(chain, i)).Count).ThenBy(i => random.Next()))
                {
                    var rest = Search(Without(chain, i));

                    if (rest != null)
                    {
                        rest.Insert(0, i);
                        return rest;
                    }
                }

                return null;
            }

            var taps = Search(dealt);

            if (taps != null)
            {
                return taps;
            }
        }

        return null;
    }

    private static List<int> Moves(List<Card> chain)
    {
        return Enumerable.Range(0, chain.Count)
            .Where(i => (i >= 2 && Match(chain[i], chain[i - 2])) || (i + 2 < chain.Count && Match(chain[i], chain[i + 2])))
            .ToList();
    }

    private static List<Card> Without(List<Card> chain, int index)
    {
        return chain.Where((c, i) => i != index).ToList();
    }

    /// <summary>
    /// Removes cards until none can go, then waits out the three seconds before the win screen.
    /// </summary>
    public Session PlayToEnd()
    {
        for (var index = Removable(); index >= 0; index = Removable())
        {
            Do("tap " + index);
        }

        return Do("wait 3.5");
    }

    public void Dispose()
    {
        Host.Quit();
        Directory.Delete(Folder, true);
    }
}
