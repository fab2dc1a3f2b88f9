// Stand-in for Unity's UnityEngine.Resources and AssetBundle: prefabs and placeholder art from the game's data files.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // A GameObject from Resources/PATH.json (a prefab: not in the scene); the same object each time.
        private static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object found;
            if (_loaded.TryGetValue(key, out found) && Object.IsAlive(found))
            {
                return found;
            }
            string json = Application.dataPath + "/Resources/" + path + ".json";
            found = (type == typeof(Object) || type == typeof(GameObject)) && File.Exists(json) ? DataLoader.LoadPrefab(json) : null;
            if (found != null)
            {
                _loaded[key] = found;
            }
            return found;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // A bundle file: { "objects": { name: object }, "sounds": { name: seconds }, "pictures": [ name ] }.
    public sealed class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> _open = new Dictionary<string, AssetBundle>();

        private string _file;
        private JObject _objects = new JObject();
        private JObject _sounds = new JObject();
        private List<string> _pictures = new List<string>();
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string file = path != null && path.EndsWith(".json") && File.Exists(path) ? Path.GetFullPath(path) : null;
            if (file == null)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (_open.ContainsKey(file))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            JObject data;
            try
            {
                data = JObject.Parse(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to read header from archive file: " + path + " (" + e.Message + ")");
                return null;
            }
            AssetBundle bundle = new AssetBundle
            {
                _file = file,
                name = Path.GetFileNameWithoutExtension(file),
                _objects = data["objects"] as JObject ?? new JObject(),
                _sounds = data["sounds"] as JObject ?? new JObject(),
                _pictures = (data["pictures"] as JArray)?.ToObject<List<string>>() ?? new List<string>()
            };
            _open[file] = bundle;
            return bundle;
        }

        // The object, else the sound, else the picture of that name (without extension); the same asset each time.
        public Object LoadAsset(string name)
        {
            if (_destroyed)
            {
                return null;
            }
            string n = Path.GetFileNameWithoutExtension(name ?? string.Empty);
            Object asset;
            if (_assets.TryGetValue(n, out asset))
            {
                return asset;
            }
            asset = Find(n);
            if (asset != null)
            {
                _assets[n] = asset;
            }
            return asset;
        }

        private Object Find(string n)
        {
            JProperty p = Property(_objects, n);
            if (p != null && p.Value is JObject obj)
            {
                return DataLoader.Load(obj, _file + "#" + p.Name);
            }
            p = Property(_sounds, n);
            if (p != null)
            {
                return AudioClip.Blank(p.Name, p.Value.Value<float>());
            }
            string pic = _pictures.Find(s => string.Equals(s, n, StringComparison.OrdinalIgnoreCase));
            return pic != null ? Placeholders.Texture(pic) : null;
        }

        private static JProperty Property(JObject o, string n)
        {
            foreach (JProperty p in o.Properties())
            {
                if (string.Equals(p.Name, n, StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
            }
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _open.Remove(_file);
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _assets.Values)
                {
                    if (asset is GameObject)
                    {
                        asset._destroyed = true;
                    }
                }
            }
            _assets.Clear();
            _destroyed = true;
        }
    }
}
