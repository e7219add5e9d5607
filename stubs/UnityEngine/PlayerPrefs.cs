// Stand-in for Unity's PlayerPrefs: ints, floats and strings in memory, mirrored to the file Engine.PrefsFile names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // File format: one entry a line, "<type> <key> <value>" separated by tabs, type i/f/s;
        // backslash, tab, CR and LF in keys and values are escaped as \\ \t \r \n.
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        internal static string File
        {
            get => file;
            set
            {
                file = value;
                values.Clear();
                if (file != null && System.IO.File.Exists(file))
                {
                    Load(file);
                }
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        internal static object Value(string key) => values.TryGetValue(key, out object v) ? v : null;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                    : kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)kv.Value;
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            System.IO.File.WriteAllText(file, sb.ToString());
        }

        internal static void Reset()
        {
            file = null;
            values.Clear();
        }

        /// <summary>
        /// Every set rewrites the whole file at once through Save, whereas Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        private static void Load(string path)
        {
            foreach (string line in System.IO.File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i":
                        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                        {
                            values[key] = i;
                        }
                        break;
                    case "f":
                        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                        {
                            values[key] = f;
                        }
                        break;
                    case "s":
                        values[key] = text;
                        break;
                }
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
