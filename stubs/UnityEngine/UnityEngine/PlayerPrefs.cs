// Stand-in for UnityEngine.PlayerPrefs (Unity engine), for running the game without Unity. The
// store is the file PlayerPrefs.txt in Application.persistentDataPath, one entry a line:
// type, key and value separated by tabs (tab, newline and backslash in a key escaped).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : "float";
                string value = ((System.IFormattable)pair.Value).ToString(null, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }

        // Drops what is in memory; the next access reads the file again.
        internal static void Forget() { values = null; }

        private static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                if (parts[0] == "int")
                    values[Unescape(parts[1])] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "float")
                    values[Unescape(parts[1])] = float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
