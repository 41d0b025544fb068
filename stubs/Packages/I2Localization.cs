// Stand-in for I2 Localization: a LocalizedString names a term, and GetTranslation looks the term
// up in the project's term table, a plain data file (Resources/I2Terms.tsv: term, tab, text).
// Written from the game's calls; not the package's code.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public struct LocalizedString
    {
        public string mTerm;

        public LocalizedString(string term) { mTerm = term; }
    }

    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        /// <summary>The term's text, or "" for an unknown term.</summary>
        public static string GetTranslation(string term)
        {
            if (terms == null) terms = Load(Path.Combine(Resources.root, "I2Terms.tsv"));
            string text;
            return term != null && terms.TryGetValue(term, out text) ? text : "";
        }

        static Dictionary<string, string> Load(string path)
        {
            var table = new Dictionary<string, string>();
            if (!File.Exists(path)) return table;
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0 && !line.StartsWith("#")) table[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
            return table;
        }
    }
}
