// Stand-in for Unity's prefab and scene files: builds prefab objects from the game's JSON data files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // Reads an object file ({ name, active, tag, layer, position, rotation, scale, components, children })
    // into a prefab: a GameObject tree outside the scene (no life cycle until instantiated).
    public static class DataLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private sealed class Context
        {
            internal string Source;
            internal GameObject Root;
            internal readonly List<KeyValuePair<Component, JObject>> Entries = new List<KeyValuePair<Component, JObject>>();
            internal readonly List<Component> Created = new List<Component>();
            internal readonly HashSet<string> SetFields = new HashSet<string>();
        }

        // The prefab in a data file, or null (with an error line) if it is missing or unreadable.
        public static GameObject LoadPrefab(string file)
        {
            JObject data;
            try
            {
                data = JObject.Parse(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                Debug.LogError("data file " + file + ": " + e.Message);
                return null;
            }
            return Load(data, file);
        }

        // A prefab from an object's JSON; source names the file in error lines and decides UI files (under a "UI" folder).
        public static GameObject Load(JObject data, string source)
        {
            Context ctx = new Context { Source = source };
            string dir = Path.GetDirectoryName(source ?? string.Empty)?.Replace('\\', '/') ?? string.Empty;
            bool ui = dir.EndsWith("/UI") || dir == "UI";
            ctx.Root = Build(data, null, ui, ctx);
            foreach (KeyValuePair<Component, JObject> entry in ctx.Entries)
            {
                Apply(entry.Key, entry.Value, ctx);
            }
            for (int i = 0; i < ctx.Created.Count; i++)
            {
                Fill(ctx.Created[i], ctx);
            }
            foreach (Component c in ctx.Created)
            {
                if (c is ISerializationCallbackReceiver receiver)
                {
                    SceneGraph.Safe(receiver.OnAfterDeserialize);
                }
            }
            return ctx.Root;
        }

        private static void Error(Context ctx, string message)
        {
            Debug.LogError("data file " + ctx.Source + ": " + message);
        }

        // A component type by simple or full name over all loaded assemblies, the game's first.
        public static Type FindType(string name)
        {
            Type found;
            if (_types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    if (!typeof(Component).IsAssignableFrom(t) || (t.Name != name && t.FullName != name))
                    {
                        continue;
                    }
                    if (found == null || t.FullName == name || (Cloner.IsStubType(found) && !Cloner.IsStubType(t)))
                    {
                        found = t;
                    }
                }
            }
            if (found != null)
            {
                _types[name] = found;
            }
            return found;
        }

        private static bool IsUiType(Type t)
        {
            return t == typeof(RectTransform) || t == typeof(Canvas) || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine.UI"));
        }

        private static GameObject Build(JObject o, Transform parent, bool ui, Context ctx)
        {
            JArray components = o["components"] as JArray ?? new JArray();
            List<KeyValuePair<Type, JObject>> entries = new List<KeyValuePair<Type, JObject>>();
            bool rect = ui || parent is RectTransform;
            foreach (JToken token in components)
            {
                JObject entry = token as JObject;
                string typeName = entry?["type"]?.ToString();
                Type type = typeName == null ? null : FindType(typeName);
                if (type == null)
                {
                    Error(ctx, "unknown component type '" + typeName + "'");
                    continue;
                }
                rect |= IsUiType(type);
                entries.Add(new KeyValuePair<Type, JObject>(type, entry));
            }
            GameObject go = new GameObject(o["name"]?.ToString() ?? "GameObject", false, rect);
            Transform t = go._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            go._activeSelf = o["active"]?.Value<bool>() ?? true;
            go.tag = o["tag"]?.ToString() ?? "Untagged";
            go.layer = o["layer"]?.Value<int>() ?? 0;
            if (o["position"] != null)
            {
                t._localPosition = (Vector3)Convert(o["position"], typeof(Vector3), ctx);
            }
            if (o["rotation"] != null)
            {
                t._localRotation = (Quaternion)Convert(o["rotation"], typeof(Quaternion), ctx);
            }
            if (o["scale"] != null)
            {
                t._localScale = (Vector3)Convert(o["scale"], typeof(Vector3), ctx);
            }
            foreach (KeyValuePair<Type, JObject> entry in entries)
            {
                Component c = SceneGraph.AddComponent(go, entry.Key, false);
                if (c != null)
                {
                    ctx.Entries.Add(new KeyValuePair<Component, JObject>(c, entry.Value));
                }
            }
            foreach (Component c in go._components)
            {
                if (!(c is Transform))
                {
                    ctx.Created.Add(c);
                }
            }
            if (o["children"] is JArray children)
            {
                foreach (JToken child in children)
                {
                    if (child is JObject childObject)
                    {
                        Build(childObject, t, ui, ctx);
                    }
                }
            }
            return go;
        }

        private static readonly string[] _firstKeys = { "anchorMin", "anchorMax", "pivot", "sizeDelta" };

        private static void Apply(Component c, JObject entry, Context ctx)
        {
            List<JProperty> props = new List<JProperty>(entry.Properties());
            props.RemoveAll(p => p.Name == "type");
            props.Sort((a, b) => Rank(a.Name).CompareTo(Rank(b.Name)));
            foreach (JProperty p in props)
            {
                Type type = c.GetType();
                FieldInfo field = FindField(type, p.Name);
                PropertyInfo property = field == null && Cloner.IsStubType(type) ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (field == null && (property == null || !property.CanWrite))
                {
                    Error(ctx, type.Name + " on '" + c.name + "' has no field '" + p.Name + "'");
                    continue;
                }
                Type memberType = field != null ? field.FieldType : property.PropertyType;
                object value;
                try
                {
                    value = Convert(p.Value, memberType, ctx);
                }
                catch (Exception e)
                {
                    Error(ctx, type.Name + "." + p.Name + " on '" + c.name + "': " + e.Message);
                    continue;
                }
                if (field != null)
                {
                    field.SetValue(c, value);
                }
                else
                {
                    property.SetValue(c, value, null);
                }
                ctx.SetFields.Add(c.GetInstanceID() + ":" + p.Name);
            }
        }

        private static int Rank(string key)
        {
            int i = Array.IndexOf(_firstKeys, key);
            return i < 0 ? _firstKeys.Length : i;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; (object)t != null && t != typeof(Object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null && (Cloner.IsSerialized(f) || (Cloner.IsStubType(t) && !f.IsStatic)))
                {
                    return f;
                }
            }
            return null;
        }

        // Unset serialized fields of a game component, as the editor leaves them: references wired to a child named after the field.
        private static void Fill(Component c, Context ctx)
        {
            Type type = c.GetType();
            if (Cloner.IsStubType(type))
            {
                return;
            }
            foreach (FieldInfo f in Cloner.FieldsOf(type))
            {
                if (ctx.SetFields.Contains(c.GetInstanceID() + ":" + f.Name))
                {
                    continue;
                }
                object value = f.GetValue(c);
                Type ft = f.FieldType;
                if (typeof(GameObject) == ft || typeof(Component).IsAssignableFrom(ft))
                {
                    if (!Object.IsAlive(value as Object) && !f.IsDefined(typeof(HideInInspector), true) && Depth(c) < 8)
                    {
                        f.SetValue(c, Wire(c, f.Name, ft, ctx));
                    }
                }
                else if (value == null)
                {
                    f.SetValue(c, Empty(ft, 0));
                }
                else if (Cloner.IsSerializableClass(ft))
                {
                    FillPlain(value, 1);
                }
            }
        }

        private static int Depth(Component c)
        {
            int depth = 0;
            for (Transform t = c.transform; (object)t != null; t = t._parent)
            {
                depth++;
            }
            return depth;
        }

        private static Object Wire(Component owner, string fieldName, Type type, Context ctx)
        {
            Transform parent = owner.transform;
            Transform child = parent.Find(fieldName);
            if (child == null || child._parent != parent)
            {
                GameObject go = new GameObject(fieldName, false, parent is RectTransform || type == typeof(RectTransform) || IsUiType(type));
                child = go._transform;
                child._parent = parent;
                parent._children.Add(child);
            }
            GameObject target = child._gameObject;
            if (type == typeof(GameObject))
            {
                return target;
            }
            if (type == typeof(RectTransform))
            {
                return SceneGraph.MakeRect(target);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return target._transform;
            }
            Component existing = target.GetComponent(type);
            if (existing != null)
            {
                return existing;
            }
            return type.IsAbstract ? null : Added(SceneGraph.AddComponent(target, type, false), ctx);
        }

        private static Component Added(Component c, Context ctx)
        {
            if (c != null)
            {
                ctx.Created.Add(c);
            }
            return c;
        }

        // What Unity gives a serialized field the data leaves unset: "" for strings, empty lists, new plain objects.
        private static object Empty(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return string.Empty;
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t);
            }
            if (Cloner.IsSerializableClass(t) && depth < 6)
            {
                object o = New(t);
                FillPlain(o, depth + 1);
                return o;
            }
            return null;
        }

        private static void FillPlain(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Cloner.IsSerialized(f) && f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(o, Empty(f.FieldType, depth));
                    }
                }
            }
        }

        private static object New(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(t);
        }

        private static float F(JToken a, int i, float fallback = 0f)
        {
            return a is JArray arr && i < arr.Count ? arr[i].Value<float>() : fallback;
        }

        private static object Convert(JToken token, Type t, Context ctx)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
            }
            if (t.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(t, (string)token, true) : Enum.ToObject(t, token.Value<long>());
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                return token.ToObject(t);
            }
            if (t == typeof(Vector2))
            {
                return new Vector2(F(token, 0), F(token, 1));
            }
            if (t == typeof(Vector3))
            {
                return new Vector3(F(token, 0), F(token, 1), F(token, 2));
            }
            if (t == typeof(Quaternion))
            {
                JArray q = (JArray)token;
                return q.Count == 4 ? new Quaternion(F(q, 0), F(q, 1), F(q, 2), F(q, 3)) : Quaternion.Euler(F(q, 0), F(q, 1), F(q, 2));
            }
            if (t == typeof(Color) || t == typeof(Color32))
            {
                JArray a = (JArray)token;
                bool bytes = t == typeof(Color32) || a.Count > 0 && Array.Exists(a.ToObject<float[]>(), v => v > 1f);
                float s = bytes ? 255f : 1f;
                Color c = new Color(F(a, 0) / s, F(a, 1) / s, F(a, 2) / s, F(a, 3, s) / s);
                return t == typeof(Color32) ? (object)(Color32)c : c;
            }
            if (t == typeof(Rect))
            {
                return new Rect(F(token, 0), F(token, 1), F(token, 2), F(token, 3));
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Reference(token, t, ctx);
            }
            if (t.IsArray)
            {
                JArray a = (JArray)token;
                Array array = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    array.SetValue(Convert(a[i], t.GetElementType(), ctx), i);
                }
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JToken item in (JArray)token)
                {
                    list.Add(Convert(item, t.GetGenericArguments()[0], ctx));
                }
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(t);
                Type[] args = t.GetGenericArguments();
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    dict[Convert(new JValue(p.Name), args[0], ctx)] = Convert(p.Value, args[1], ctx);
                }
                return dict;
            }
            if (token is JObject obj && (Cloner.IsSerializableClass(t) || (t.IsValueType && !t.IsPrimitive)))
            {
                object o = New(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Cloner.IsSerialized(f))
                        {
                            continue;
                        }
                        JToken v = obj[f.Name];
                        if (v != null)
                        {
                            f.SetValue(o, Convert(v, f.FieldType, ctx));
                        }
                        else if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(o, Empty(f.FieldType, 1));
                        }
                    }
                }
                return o;
            }
            return token.ToObject(t);
        }

        private static Object Reference(JToken token, Type t, Context ctx)
        {
            bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (token is JObject obj)
            {
                if (t == typeof(Material))
                {
                    return MaterialFrom(obj, ctx);
                }
                if (sceneType)
                {
                    GameObject prefab = Load(obj, ctx.Source + "#" + (obj["name"] ?? "object"));
                    return t == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(t);
                }
                Object asset = Placeholders.Get(t, obj["name"]?.ToString() ?? string.Empty);
                foreach (JProperty p in obj.Properties())
                {
                    FieldInfo f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (f != null)
                    {
                        f.SetValue(asset, Convert(p.Value, f.FieldType, ctx));
                    }
                }
                return asset;
            }
            string s = token.ToString();
            if (s.StartsWith("@") || (sceneType && !s.StartsWith("$")))
            {
                string path = s.StartsWith("@") ? s.Substring(1) : s;
                Transform found = path.Length == 0 ? ctx.Root._transform : ctx.Root._transform.Find(path);
                if (found == null)
                {
                    throw new FormatException("no object at '" + s + "'");
                }
                GameObject go = found._gameObject;
                if (t == typeof(GameObject))
                {
                    return go;
                }
                if (t == typeof(Object) || typeof(Transform) == t)
                {
                    return go._transform;
                }
                if (t == typeof(RectTransform))
                {
                    return SceneGraph.MakeRect(go);
                }
                Component c = go.GetComponent(t);
                if (c == null && !t.IsAbstract)
                {
                    c = Added(SceneGraph.AddComponent(go, t, false), ctx);
                }
                return c;
            }
            string name = s.StartsWith("$") ? s.Substring(1) : s;
            if (Placeholders.IsAsset(t))
            {
                return Placeholders.Get(t, name);
            }
            if (t == typeof(Object))
            {
                return Placeholders.Texture(name);
            }
            throw new FormatException("'" + s + "' can't give a " + t.Name);
        }

        // { "name": "m", "shader": "s", "textures": { "_MainTex": "$tex" } }
        private static Material MaterialFrom(JObject obj, Context ctx)
        {
            Material m = new Material(Shader.Find(obj["shader"]?.ToString() ?? "Standard"));
            m.name = obj["name"]?.ToString() ?? string.Empty;
            if (obj["textures"] is JObject textures)
            {
                foreach (JProperty p in textures.Properties())
                {
                    m.SetTexture(p.Name, (Texture)Reference(p.Value, typeof(Texture2D), ctx));
                }
            }
            return m;
        }
    }
}
