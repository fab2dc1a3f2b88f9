// Stand-in for Unity's UnityEngine.Resources and AssetBundle: prefabs and placeholder art from the game's data files.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private static string Folder => Application.dataPath + "/Resources/";

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>A GameObject from Resources/PATH.json (a prefab: not in the scene) or a picture from PATH.png/.jpg; the same object each time.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            Object found;
            if (_loaded.TryGetValue(key, out found) && Object.IsAlive(found))
            {
                return found;
            }
            found = LoadFile(path, systemTypeInstance);
            if (found != null)
            {
                _loaded[key] = found;
            }
            return found;
        }

        private static Object LoadFile(string path, Type type)
        {
            string basePath = Folder + path;
            string json = basePath + ".json";
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(json))
            {
                GameObject go = DataLoader.LoadPrefab(json);
                if (go == null)
                {
                    return null;
                }
                return typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
            }
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".png", ".jpg" })
                {
                    if (File.Exists(basePath + ext))
                    {
                        Texture2D tex = new Texture2D(2, 2);
                        tex.LoadImage(File.ReadAllBytes(basePath + ext));
                        tex.name = Path.GetFileName(path);
                        if (type == typeof(Sprite))
                        {
                            Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                            s.name = tex.name;
                            return s;
                        }
                        return tex;
                    }
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load(path) };
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    /// <summary>A bundle file: { "objects": { name: object }, "sounds": { name: seconds }, "pictures": [ name ] }.</summary>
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
            string file = DataFile(path);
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

        private static string DataFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (path.StartsWith("file://"))
            {
                path = path.Substring(7);
            }
            foreach (string candidate in new[] { path + ".json", path, Path.ChangeExtension(path, ".json") })
            {
                if (candidate.EndsWith(".json") && File.Exists(candidate))
                {
                    return Path.GetFullPath(candidate);
                }
            }
            return null;
        }

        private static string ShortName(string name) => Path.GetFileNameWithoutExtension(name ?? string.Empty);

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (JProperty p in _objects.Properties())
            {
                names.Add(p.Name);
            }
            foreach (JProperty p in _sounds.Properties())
            {
                names.Add(p.Name);
            }
            names.AddRange(_pictures);
            return names.ToArray();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (_destroyed)
            {
                return null;
            }
            string n = ShortName(name);
            string key = type.Name + ":" + n;
            Object asset;
            if (_assets.TryGetValue(key, out asset))
            {
                return asset;
            }
            asset = Find(n, type);
            if (asset != null)
            {
                _assets[key] = asset;
            }
            return asset;
        }

        private Object Find(string n, Type type)
        {
            bool any = type == typeof(Object);
            if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                JProperty p = Property(_objects, n);
                if (p != null && p.Value is JObject obj)
                {
                    GameObject go = DataLoader.Load(obj, _file + "#" + p.Name);
                    return typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
                }
            }
            if (any || type == typeof(AudioClip))
            {
                JProperty p = Property(_sounds, n);
                if (p != null)
                {
                    return AudioClip.Blank(p.Name, p.Value.Value<float>());
                }
            }
            if (any || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
            {
                string pic = _pictures.Find(s => string.Equals(s, n, StringComparison.OrdinalIgnoreCase));
                if (pic != null)
                {
                    return type == typeof(Sprite) ? (Object)Placeholders.Sprite(pic) : Placeholders.Texture(pic);
                }
            }
            return null;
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
