// Stand-in for the I18N package's text lookup: answers a key's text from the language table Resources/lang.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace Honeti
{
    public class I18N
    {
        static I18N _instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>The one lookup, made (and its table read) on first use.</summary>
        public static I18N instance => _instance ??= new I18N();

        I18N()
        {
            // The game ships src/Resources/lang.txt next to its build as Resources/lang.txt:
            // one "key=text" a line (keys start with ^); blank lines and lines without '=' are skipped.
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "lang.txt");
            if (!File.Exists(path))
            {
                UnityEngine.Debug.LogWarning("I18N: no language table at " + path);
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
                }
            }
        }

        /// <summary>The text for key, or the key itself when the table lacks it.</summary>
        public string getValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
