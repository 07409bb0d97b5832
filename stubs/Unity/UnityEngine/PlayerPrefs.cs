// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value settings kept in the file
// PlayerPrefs.txt in Application.persistentDataPath (written on each Set; read again
// when that folder changes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static readonly object _lock = new object();
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        static string _loadedFrom;

        public static int GetInt(string key)
        {
            object v = Get(key);
            return v is int ? (int)v : 0;
        }

        public static string GetString(string key)
        {
            object v = Get(key);
            return v is string ? (string)v : "";
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        static object Get(string key)
        {
            lock (_lock)
            {
                Load();
                object v;
                return key != null && _values.TryGetValue(key, out v) ? v : null;
            }
        }

        static void Set(string key, object value)
        {
            lock (_lock)
            {
                Load();
                // Saved on every Set, whereas Unity keeps changes in memory until PlayerPrefs.Save
                // is called or the application quits.
                _values[key] = value;
                Write();
            }
        }

        // (Re)reads the file when persistentDataPath names another folder than last time.
        static void Load()
        {
            string dir = Application.persistentDataPath;
            if (dir == _loadedFrom)
            {
                return;
            }
            _loadedFrom = dir;
            _values.Clear();
            string file = Path.Combine(dir, FileName);
            if (!File.Exists(file))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                int i;
                float f;
                if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    _values[key] = i;
                }
                else if (parts[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    _values[key] = f;
                }
                else if (parts[0] == "s")
                {
                    _values[key] = text;
                }
            }
        }

        static void Write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in _values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string file = Path.Combine(_loadedFrom, FileName);
            string temp = file + ".tmp";
            File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
            File.Move(temp, file, true);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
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
