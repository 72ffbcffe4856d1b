// Stand-in for the Unity engine, which is not rebuilt here: time, input, randomness, the app's
// platform calls and saved preferences, served from the host (Host.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        Menu
    }

    public enum SystemLanguage
    {
        Belarusian,
        English,
        German,
        Russian,
        Spanish,
        Ukrainian,
        Unknown
    }

    public static class Time
    {
        public static float deltaTime => Host.FrameTime;

        public static float smoothDeltaTime => Host.FrameTime;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.KeyDown == key;
        }
    }

    /// <summary>
    /// Seeded draws repeat exactly; the upper bound of Range is exclusive.
    /// </summary>
    public static class Random
    {
        private static int _seed = Environment.TickCount;

        private static System.Random _random = new System.Random(_seed);

        public static int seed
        {
            get => _seed;
            set
            {
                _seed = value;
                _random = new System.Random(value);
            }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Out.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }

        /// <summary>
        /// The machine's language, from the current UI culture (LANG on this machine).
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "be": return SystemLanguage.Belarusian;
                    case "de": return SystemLanguage.German;
                    case "en": return SystemLanguage.English;
                    case "es": return SystemLanguage.Spanish;
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OPEN URL " + url);
        }

        /// <summary>
        /// The app ends at the end of this frame, after OnApplicationQuit.
        /// </summary>
        public static void Quit()
        {
            Host.AskQuit();
        }
    }

    /// <summary>
    /// Kept as key=value lines in a file under persistentDataPath; saved on quit too.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, _values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Load()
        {
            _values.Clear();

            if (File.Exists(FilePath))
            {
                foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
                {
                    var cut = line.LastIndexOf('=');
                    _values[line.Substring(0, cut)] = int.Parse(line.Substring(cut + 1));
                }
            }
        }
    }

    /// <summary>
    /// The renderer is not rebuilt: a capture writes a blank (white) one-pixel PNG.
    /// </summary>
    public static class ScreenCapture
    {
        private static readonly byte[] _blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, _blankPng);
            Debug.Log("SCREENSHOT " + path);
        }
    }

    /// <summary>
    /// The Android device is not rebuilt: each call made on a Java object is printed, and what it
    /// returns stands for the value it names.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string _name;

        public AndroidJavaObject(string className, params object[] args)
            : this(className)
        {
            Print("new " + className, args);
        }

        private protected AndroidJavaObject(string name)
        {
            _name = name;
        }

        public void Call(string methodName, params object[] args)
        {
            Print(_name + "." + methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(Print(_name + "." + methodName, args));
        }

        public override string ToString()
        {
            return _name;
        }

        private protected static T Result<T>(string name)
        {
            return (T)(typeof(T) == typeof(string) ? (object)name : new AndroidJavaObject(name));
        }

        private protected static string Print(string call, object[] args)
        {
            var text = call + "(" + string.Join(", ", args) + ")";
            Debug.Log("ANDROID " + text);

            return text;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaClass(string className)
            : base(className)
        {
            _className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(_className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(Print(_className + "." + methodName, args));
        }
    }
}
