// Stand-in for I2 Localization's I2.Loc.LocalizationManager: the English term table of the game, read from
// Data/I2Terms.tsv beside the program (one term a line: "Category/Term<TAB>English text", "\n" for a newline).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string TERMS_FILE = "Data/I2Terms.tsv";

        private static Dictionary<string, string> _translations;
        private static List<string> _terms;

        /// <summary>
        /// The English text of the term, or null for a term the table does not have (as I2 answers). The right-to-left
        /// and parameter options do not change English text.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            LoadTerms();
            string translation;
            return Term != null && _translations.TryGetValue(Term, out translation) ? translation : null;
        }

        /// <summary>
        /// The full names of the terms of a category ("LoadingTips" gives "LoadingTips/..."), in table order.
        /// </summary>
        public static List<string> GetTermsList(string Category)
        {
            LoadTerms();
            // A term's category is its name up to the last '/'.
            return _terms.FindAll(term => term.LastIndexOf('/') == Category.Length && term.StartsWith(Category, StringComparison.Ordinal));
        }

        private static void LoadTerms()
        {
            if (_translations != null)
            {
                return;
            }

            Dictionary<string, string> translations = new Dictionary<string, string>();
            List<string> terms = new List<string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, TERMS_FILE)))
            {
                int tab = line.IndexOf('\t');
                if (tab <= 0)
                {
                    continue;
                }

                string term = line.Substring(0, tab);
                if (!translations.ContainsKey(term))
                {
                    terms.Add(term);
                }

                translations[term] = line.Substring(tab + 1).Replace("\\n", "\n");
            }

            _terms = terms;
            _translations = translations;
        }
    }
}
