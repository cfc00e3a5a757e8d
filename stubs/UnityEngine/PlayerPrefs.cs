// Stand-in for UnityEngine.PlayerPrefs: working replacement persisted as JSON to <persistentDataPath>/PlayerPrefs.json
// (read on first use; written by Save, at the end of a frame that changed it, and by EngineLoop.Reset).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;
        static bool dirty;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (File.Exists(file))
                {
                    foreach (var kv in JObject.Parse(File.ReadAllText(file)))
                    {
                        JToken t = kv.Value;
                        if (t.Type == JTokenType.Integer) values[kv.Key] = (int)t;
                        else if (t.Type == JTokenType.Float) values[kv.Key] = (float)t;
                        else if (t.Type == JTokenType.String) values[kv.Key] = (string)t;
                    }
                }
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = value; dirty = true; }
        static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }

        public static void Save()
        {
            if (values == null) return;
            var o = new JObject();
            foreach (var kv in values) o[kv.Key] = JToken.FromObject(kv.Value);
            File.WriteAllText(file, o.ToString(Formatting.Indented));
            dirty = false;
        }

        internal static void Flush() { if (dirty) Save(); }
        internal static void Unload() { values = null; file = null; dirty = false; }
    }
}
