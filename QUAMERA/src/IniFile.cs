/*
 * Reads an ini-style file into memory and writes it all back on Save. Sections keep the order they
 * were first seen, and keys keep insertion order. The constructor feeds each parsed line through
 * getSection and SetValue. A missing file therefore gives an empty store, and Save creates the
 * file later. Keys that come before any header go to a section with an empty name, which Save
 * writes without a header line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QUAMERA
{
    /// <summary>
    /// Fichier ini : lignes [Section] et cle=valeur. Sections et clés sont lues telles qu'écrites.
    /// </summary>
    public class IniFile
    {
        private string _fileName;
        /// <summary>
        /// Keeps the order sections were first seen, which Save uses to write them out.
        /// </summary>
        private List<string> _sections = new List<string>();
        /// <summary>
        /// Each section holds a list of pairs, not a dictionary, so key order survives a save. Key
        /// lookups are linear and case-sensitive.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<string, string>>> _values = new Dictionary<string, List<KeyValuePair<string, string>>>();

        public IniFile(string fileName)
        {
            _fileName = fileName;
            // A missing file gives no error, only empty contents.
            if (!File.Exists(fileName)) return;
            string section = "";
            foreach (string ligne in File.ReadAllLines(fileName, Encoding.Default))
            {
                string l = ligne.Trim();
                // Blank lines and lines starting with ';' are dropped, so Save writes none of them
                // back.
                if (l == "" || l.StartsWith(";")) continue;
                if (l.StartsWith("[") && l.EndsWith("]"))
                {
                    // The text inside the brackets is trimmed, so "[ Base ]" names section "Base".
                    section = l.Substring(1, l.Length - 2).Trim();
                    // Registers the section at once, so SectionExists is true even for a section
                    // with no keys.
                    getSection(section);
                    continue;
                }
                int pos = l.IndexOf('=');
                // pos > 0 skips lines that start with '='. Only the first '=' splits, so "a=b=c"
                // gives key "a" and value "b=c". A repeated key keeps its last value through
                // SetValue.
                if (pos > 0) SetValue(section, l.Substring(0, pos).Trim(), l.Substring(pos + 1).Trim());
            }
        }

        private List<KeyValuePair<string, string>> getSection(string section)
        {
            List<KeyValuePair<string, string>> valeurs;
            // Creates the section on first use. GetValue uses TryGetValue directly, so reading
            // never adds a section.
            if (!_values.TryGetValue(section, out valeurs))
            {
                valeurs = new List<KeyValuePair<string, string>>();
                _values.Add(section, valeurs);
                _sections.Add(section);
            }
            return valeurs;
        }

        public bool SectionExists(string section)
        {
            return _values.ContainsKey(section);
        }

        /// <summary>
        /// Chaîne vide quand la section ou la clé manque.
        /// </summary>
        public string GetValue(string section, string key)
        {
            return GetValue(section, key, "");
        }

        public string GetValue(string section, string key, object defaultValue)
        {
            List<KeyValuePair<string, string>> valeurs;
            if (_values.TryGetValue(section, out valeurs))
                foreach (KeyValuePair<string, string> kv in valeurs)
                    if (kv.Key == key) return kv.Value;
            // A null default gives ""; any other default goes through ToString, so 5 gives "5".
            return defaultValue == null ? "" : defaultValue.ToString();
        }

        public void SetValue(string section, string key, string value)
        {
            List<KeyValuePair<string, string>> valeurs = getSection(section);
            int ix = valeurs.FindIndex(kv => kv.Key == key);
            // An existing key is replaced where it stands, so its position in the file is kept.
            if (ix >= 0) valeurs[ix] = new KeyValuePair<string, string>(key, value);
            else valeurs.Add(new KeyValuePair<string, string>(key, value));
        }

        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string section in _sections)
            {
                if (section != "") sb.Append("[" + section + "]\r\n");
                foreach (KeyValuePair<string, string> kv in _values[section])
                    sb.Append(kv.Key + "=" + kv.Value + "\r\n");
            }
            // Rewrites the whole file in the same Encoding.Default used to read it.
            File.WriteAllText(_fileName, sb.ToString(), Encoding.Default);
        }
    }
}
