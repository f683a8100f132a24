// Stand-in for UnityEngine.PlayerPrefs (engine not available here): kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        // Typed getters answer the default when the key is missing or holds another type.
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Data)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(Path.Combine(loadedFrom, FileName), text.ToString());
        }

        // Host-side: forget the cache; the file is read again on next use (EngineLoop.Reset).
        internal static void ResetCache()
        {
            values = null;
            loadedFrom = null;
        }

        private static void Set(string key, object value)
        {
            Data[key] = value;
            // This rewrites the whole file on every set, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }

        // Loaded from the file on first use, and again whenever persistentDataPath has changed.
        private static Dictionary<string, object> Data
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (values == null || loadedFrom != folder)
                {
                    values = Load(Path.Combine(folder, FileName));
                    loadedFrom = folder;
                }
                return values;
            }
        }

        private static Dictionary<string, object> Load(string path)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return data;
            }
            foreach (string line in File.ReadAllText(path).Split('\n'))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "int":
                        data[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        data[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        data[key] = value;
                        break;
                }
            }
            return data;
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }
    }
}
