using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 游戏设置，读自 StreamingAssets/config.json
    /// </summary>
    public class ConfigManager : Singleton<ConfigManager>, ISingleton
    {
        private const string ConfigFile = "config.json";

        public string HttpURLHead { get; private set; }
        public float BuildWidth { get; private set; }
        public float BuildHeight { get; private set; }
        public string Version { get; private set; }

        public void OnSingletonInit()
        {
            string path = Application.streamingAssetsPath + "/" + ConfigFile;
            Hashtable config = null;
            if (File.Exists(path))
            {
                config = MiniJSON.jsonDecode(File.ReadAllText(path)) as Hashtable;
            }
            if (config == null)
            {
                Debug.LogError("Config not readable: " + path);
                config = new Hashtable();
            }
            HttpURLHead = config["HttpURLHead"] as string;
            Version = config["Version"] as string;
            BuildWidth = config.ContainsKey("BuildWidth") ? Convert.ToSingle(config["BuildWidth"]) : Screen.width;
            BuildHeight = config.ContainsKey("BuildHeight") ? Convert.ToSingle(config["BuildHeight"]) : Screen.height;
        }
    }
}
