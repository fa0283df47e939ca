// Stand-in for the SmartLocalization library: reads plain key=value language files shipped in Languages/.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    /// <summary>
    /// Looks texts up by key in the loaded language. Each culture is a file
    /// Languages/&lt;culture&gt;.txt next to the program, one key=value a line; "en" is loaded first.
    /// </summary>
    public class LanguageManager
    {
        private static LanguageManager instance;

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        static LanguageManager()
        {
            Engine.reset += () => instance = null;
        }

        private LanguageManager()
        {
            ChangeLanguage("en");
        }

        public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Languages");

        /// <summary>The text for the key, or the key itself when the language has none.</summary>
        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out var value) ? value : key;
        }

        /// <summary>True when a language file for the culture ships with the game.</summary>
        public bool IsCultureSupported(string culture)
        {
            return !string.IsNullOrEmpty(culture) && File.Exists(FileFor(culture));
        }

        /// <summary>Loads the culture's texts; an unsupported culture leaves the current ones.</summary>
        public void ChangeLanguage(string culture)
        {
            if (!IsCultureSupported(culture))
            {
                return;
            }
            texts.Clear();
            foreach (string line in File.ReadAllLines(FileFor(culture)))
            {
                int split = line.IndexOf('=');
                if (split <= 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }

        private static string FileFor(string culture)
        {
            return Path.Combine(Folder, culture + ".txt");
        }
    }
}
