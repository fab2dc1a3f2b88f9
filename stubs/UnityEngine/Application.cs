// Stand-in for Unity's UnityEngine.Application: paths under the repository, an Android phone on wifi.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        private static string _root;
        private static string _persistent;
        private static string _version;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The first ancestor of the current or assembly directory that holds src/Assets.
        internal static string RootPath
        {
            get
            {
                if (_root == null)
                {
                    _root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppDomain.CurrentDomain.BaseDirectory)
                        ?? FindRoot(Path.GetDirectoryName(typeof(Application).Assembly.Location)) ?? Directory.GetCurrentDirectory();
                }
                return _root;
            }
        }

        private static string FindRoot(string dir)
        {
            for (DirectoryInfo d = string.IsNullOrEmpty(dir) ? null : new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets")))
                {
                    return d.FullName;
                }
            }
            return null;
        }

        public static string dataPath => RootPath.Replace('\\', '/') + "/src/Assets";
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string persistentDataPath
        {
            get
            {
                if (_persistent == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                    if (string.IsNullOrEmpty(dir))
                    {
                        dir = Path.Combine(RootPath, "save");
                    }
                    Directory.CreateDirectory(dir);
                    _persistent = Path.GetFullPath(dir).Replace('\\', '/');
                }
                return _persistent;
            }
        }

        // The player's version: "Version" of StreamingAssets/config.json, as the build's settings would give it.
        public static string version
        {
            get
            {
                if (_version == null)
                {
                    _version = string.Empty;
                    try
                    {
                        string file = Path.Combine(streamingAssetsPath, "config.json");
                        if (File.Exists(file))
                        {
                            JObject config = JObject.Parse(File.ReadAllText(file));
                            JToken v = config["Version"] ?? config["version"];
                            _version = v != null ? v.ToString() : string.Empty;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _version;
            }
        }
    }
}
