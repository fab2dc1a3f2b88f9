// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in persistentDataPath/PlayerPrefs.json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject _prefs;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static JObject Prefs
        {
            get
            {
                if (_prefs == null)
                {
                    _prefs = new JObject();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            _prefs = JObject.Parse(File.ReadAllText(FilePath));
                        }
                        catch (JsonException)
                        {
                            _prefs = new JObject();
                        }
                    }
                }
                return _prefs;
            }
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken v = Prefs[key];
            return v != null && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken v = Prefs[key];
            return v != null && v.Type == JTokenType.String ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) => Prefs[key] != null;

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, Prefs.ToString(Formatting.Indented));
    }
}
