// Stand-in for Unity's PlayerPrefs: int, float and string values kept in a JSON file
// (PlayerPrefs.json) under Application.persistentDataPath, read lazily and written on each change.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject cache;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static JObject Prefs
        {
            get
            {
                if (cache == null)
                {
                    string path = FilePath;
                    cache = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return cache;
            }
        }

        public static void SetInt(string key, int value) { Prefs[key] = new JValue((long)value); Write(); }
        public static void SetFloat(string key, float value) { Prefs[key] = new JValue((double)value); Write(); }
        public static void SetString(string key, string value) { Prefs[key] = new JValue(value ?? ""); Write(); }

        // As in Unity, a key holding another type answers the default value.
        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken t = Prefs[key];
            return t != null && t.Type == JTokenType.Integer ? t.Value<int>() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JToken t = Prefs[key];
            return t != null && t.Type == JTokenType.Float ? t.Value<float>() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken t = Prefs[key];
            return t != null && t.Type == JTokenType.String ? t.Value<string>() : defaultValue;
        }

        public static void Save() { Write(); }

        private static void Write()
        {
            File.WriteAllText(FilePath, Prefs.ToString(Formatting.Indented));
        }

        // Drops the cached values, so the next call reads the file again (Application calls it
        // when the persistentDataPath changes).
        internal static void EngineReset()
        {
            cache = null;
        }
    }
}
