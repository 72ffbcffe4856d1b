// Small working replacement for SmartLocalization's LanguageManager: it reads the game's texts,
// one Key=Value file a language in the Texts folder beside the build ("\n" stands for a new line).
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager _instance;

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static LanguageManager Instance => _instance ?? (_instance = new LanguageManager());

        public void ChangeLanguage(string languageCode)
        {
            _texts.Clear();

            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Texts", languageCode + ".txt")))
            {
                var cut = line.IndexOf('=');

                if (cut > 0)
                {
                    _texts[line.Substring(0, cut)] = line.Substring(cut + 1).Replace("\\n", "\n");
                }
            }
        }

        public string GetTextValue(string key)
        {
            return _texts.TryGetValue(key, out var text) ? text : null;
        }
    }
}
