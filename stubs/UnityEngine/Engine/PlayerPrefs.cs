// Stand-in for Unity's PlayerPrefs: a JSON dictionary in a file, read on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string s_filePath;
        private static Dictionary<string, object> s_values;

        // Setting it makes the next read load that file.
        public static string FilePath
        {
            get { return s_filePath ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json"); }
            set { s_filePath = value; s_values = null; }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
                    s_values = s_values ?? new Dictionary<string, object>();
                }
                return s_values;
            }
        }

        private static void Set(string _key, object _value)
        {
            Values[_key] = _value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_values, Formatting.Indented));
        }

        public static bool HasKey(string _key) { return Values.ContainsKey(_key); }

        public static int GetInt(string _key, int _default = 0)
        {
            return Values.TryGetValue(_key, out object v) && (v is long || v is int) ? System.Convert.ToInt32(v) : _default;
        }

        public static float GetFloat(string _key, float _default = 0f)
        {
            return Values.TryGetValue(_key, out object v) && (v is double || v is float) ? System.Convert.ToSingle(v) : _default;
        }

        public static string GetString(string _key, string _default = "")
        {
            return Values.TryGetValue(_key, out object v) && v is string s ? s : _default;
        }

        /// <summary>
        /// Each set rewrites the whole file, unlike Unity, which writes to disk only on Save or
        /// when the application quits.
        /// </summary>
        public static void SetInt(string _key, int _value) { Set(_key, _value); }
        public static void SetFloat(string _key, float _value) { Set(_key, _value); }
        public static void SetString(string _key, string _value) { Set(_key, _value); }
    }
}
