// Stand-in for I2 Localization's LocalizationManager: terms and languages read from Data/Localization.tsv.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<string> s_languages;
        private static List<string> s_codes;
        private static List<string> s_keys;
        private static Dictionary<string, string[]> s_terms;
        private static string s_currentLanguage;

        public static event Action OnLocalizeEvent;

        // Setting a new language re-localizes; a language with no column gives empty texts.
        public static string CurrentLanguage
        {
            get { Load(); return s_currentLanguage; }
            set
            {
                Load();
                if (value != s_currentLanguage)
                {
                    s_currentLanguage = value;
                    OnLocalizeEvent?.Invoke();
                }
            }
        }

        // The part after '-' of the current language's code ("zh-CN" gives "CN"), or empty.
        public static string CurrentRegionCode
        {
            get
            {
                Load();
                int i = s_languages.IndexOf(CurrentLanguage);
                string code = i < 0 ? "" : s_codes[i];
                int dash = code.IndexOf('-');
                return dash < 0 ? "" : code.Substring(dash + 1);
            }
        }

        public static bool HasLanguage(string _language) { Load(); return s_languages.Contains(_language); }

        public static List<string> GetTermsList(string _category)
        {
            Load();
            return s_keys.FindAll(k => k.StartsWith(_category + "/", StringComparison.Ordinal));
        }

        // True when the term exists and has text in the current language.
        public static bool TryGetTermTranslation(string _term, out string _translation)
        {
            Load();
            _translation = null;
            if (_term == null || !s_terms.TryGetValue(_term, out string[] texts))
            {
                return false;
            }
            int i = s_languages.IndexOf(s_currentLanguage);
            _translation = i >= 0 && i < texts.Length ? texts[i] : "";
            return _translation.Length > 0;
        }

        // A missing term shows its key; a term with no text in the current language is empty.
        public static string GetTranslation(string _term)
        {
            return TryGetTermTranslation(_term, out string text) || text != null ? text : _term;
        }

        // Header: Key<TAB>Language[ [code]]...; then one term a line, "\n" in a text for a line break.
        private static void Load()
        {
            if (s_terms != null)
            {
                return;
            }
            s_languages = new List<string>();
            s_codes = new List<string>();
            s_keys = new List<string>();
            s_terms = new Dictionary<string, string[]>();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "Localization.tsv");
            string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            if (lines.Length > 0)
            {
                string[] header = lines[0].Split('\t');
                for (int i = 1; i < header.Length; i++)
                {
                    string name = header[i].Trim();
                    int open = name.IndexOf(" [", StringComparison.Ordinal);
                    s_languages.Add(open < 0 ? name : name.Substring(0, open));
                    s_codes.Add(open < 0 ? "" : name.Substring(open + 2).TrimEnd(']'));
                }
            }
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].TrimEnd('\r').Split('\t');
                if (cells[0].Length == 0 || s_terms.ContainsKey(cells[0]))
                {
                    continue;
                }
                s_keys.Add(cells[0]);
                s_terms[cells[0]] = Array.ConvertAll(cells[1..], c => c.Replace("\\n", "\n"));
            }
            s_currentLanguage = s_languages.Count > 0 ? s_languages[0] : "English";
        }
    }
}
