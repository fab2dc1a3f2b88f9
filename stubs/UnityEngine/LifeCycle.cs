// Stand-in for Unity's engine core: the scene, component life cycle messages, parenting and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        internal MethodInfo Awake;
        internal MethodInfo OnEnable;
        internal MethodInfo Start;
        internal MethodInfo FixedUpdate;
        internal MethodInfo Update;
        internal MethodInfo LateUpdate;
        internal MethodInfo OnPostRender;
        internal MethodInfo OnDisable;
        internal MethodInfo OnDestroy;
        internal MethodInfo OnApplicationPause;
        internal MethodInfo OnApplicationFocus;

        internal bool Any => Awake != null || OnEnable != null || Start != null || FixedUpdate != null || Update != null
            || LateUpdate != null || OnPostRender != null || OnDisable != null || OnDestroy != null || OnApplicationPause != null
            || OnApplicationFocus != null;
    }

    internal static class SceneGraph
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Component> Live = new List<Component>();
        private static readonly List<Component> _pendingStart = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static bool _liveDirty;

        [ThreadStatic]
        internal static GameObject Constructing;

        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (!_messages.TryGetValue(type, out m))
            {
                m = new Messages
                {
                    Awake = FindMethod(type, "Awake", 0),
                    OnEnable = FindMethod(type, "OnEnable", 0),
                    Start = FindMethod(type, "Start", 0),
                    FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                    Update = FindMethod(type, "Update", 0),
                    LateUpdate = FindMethod(type, "LateUpdate", 0),
                    OnPostRender = FindMethod(type, "OnPostRender", 0),
                    OnDisable = FindMethod(type, "OnDisable", 0),
                    OnDestroy = FindMethod(type, "OnDestroy", 0),
                    OnApplicationPause = FindMethod(type, "OnApplicationPause", 1),
                    OnApplicationFocus = FindMethod(type, "OnApplicationFocus", 1)
                };
                _messages[type] = m;
            }
            return m;
        }

        // The most derived instance method of that name and parameter count, on any access level.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; (object)t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            _methods[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Runs a callback of the game's: an exception is logged and the frame goes on.
        internal static void Safe(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static bool IsEnabled(Component c) => !(c is Behaviour b) || b._enabled;

        internal static Component AddComponent(GameObject go, Type type, bool lifeCycle)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    MakeRect(go);
                }
                return go._transform;
            }
            if (type == typeof(Canvas) || (type.Namespace != null && type.Namespace.StartsWith("UnityEngine.UI")))
            {
                MakeRect(go);
            }
            GameObject previous = Constructing;
            Constructing = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            finally
            {
                Constructing = previous;
            }
            c._gameObject = go;
            go._components.Add(c);
            if (lifeCycle && go._inScene && go.activeInHierarchy)
            {
                Wake(c);
            }
            return c;
        }

        // Turns the object's Transform into a RectTransform, keeping its place in the hierarchy.
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go._transform is RectTransform rt)
            {
                return rt;
            }
            Transform old = go._transform;
            RectTransform r = new RectTransform();
            r._gameObject = go;
            r._parent = old._parent;
            r._localPosition = old._localPosition;
            r._localRotation = old._localRotation;
            r._localScale = old._localScale;
            r._children.AddRange(old._children);
            foreach (Transform child in r._children)
            {
                child._parent = r;
            }
            if ((object)old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = r;
            }
            go._components[go._components.IndexOf(old)] = r;
            go._transform = r;
            return r;
        }

        // Awake (once) and OnEnable for a component whose object is active in the scene.
        private static void Wake(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Messages m = MessagesOf(c.GetType());
                if (m.Any)
                {
                    Live.Add(c);
                }
                if (m.Start != null || m.Update != null || m.LateUpdate != null || m.FixedUpdate != null || m.OnPostRender != null)
                {
                    _pendingStart.Add(c);
                }
                if (m.Awake != null)
                {
                    Call(c, m.Awake, null);
                }
            }
            if (!c._destroyed && IsEnabled(c) && !c._enableNotified && c._gameObject.activeInHierarchy)
            {
                c._enableNotified = true;
                MethodInfo onEnable = MessagesOf(c.GetType()).OnEnable;
                if (onEnable != null)
                {
                    Call(c, onEnable, null);
                }
            }
        }

        private static void Sleep(Component c)
        {
            if (c._enableNotified)
            {
                c._enableNotified = false;
                MethodInfo onDisable = MessagesOf(c.GetType()).OnDisable;
                if (onDisable != null)
                {
                    Call(c, onDisable, null);
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!go.activeInHierarchy || go._destroyed)
                {
                    return;
                }
                if (!c._destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf && go.activeInHierarchy)
                {
                    Activate(child._gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                Sleep(c);
            }
            Coroutines.StopOwnedBy(go);
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    Deactivate(child._gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b._destroyed || (object)b._gameObject == null || !b._gameObject._inScene || !b._gameObject.activeInHierarchy || !b._awoken)
            {
                return;
            }
            if (b._enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        internal static void SetParent(Transform child, Transform parent, bool worldPositionStays)
        {
            if (child._parent == parent)
            {
                return;
            }
            if (parent != null && parent.IsChildOf(child))
            {
                Debug.LogError("Cannot set the parent of " + child.name + " to its own child.");
                return;
            }
            if (parent != null && parent._gameObject._inScene != child._gameObject._inScene)
            {
                Debug.LogError("Setting the parent of a transform which resides in a Prefab Asset is disabled to prevent data corruption (GameObject: '" + child.name + "').");
                return;
            }
            Vector3 pos = child.position;
            Quaternion rot = child.rotation;
            Vector3 scale = child.lossyScale;
            GameObject go = child._gameObject;
            bool wasActive = go.activeInHierarchy;
            Attach(child, parent);
            if (worldPositionStays)
            {
                child.position = pos;
                child.rotation = rot;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                child._localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool isActive = go.activeInHierarchy;
            if (go._inScene && wasActive != isActive)
            {
                if (isActive)
                {
                    Activate(go);
                }
                else
                {
                    Deactivate(go);
                }
            }
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        // Moves the transform under the parent (or to the scene roots) with no other effect.
        internal static void Attach(Transform child, Transform parent)
        {
            GameObject go = child._gameObject;
            if ((object)child._parent != null)
            {
                child._parent._children.Remove(child);
            }
            else if (go._inScene)
            {
                Roots.Remove(go);
            }
            child._parent = parent;
            if (parent != null)
            {
                parent._children.Add(child);
            }
            else if (go._inScene && !go._destroyed)
            {
                Roots.Add(go);
            }
        }

        internal static bool SendMessage(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy || go._destroyed)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour) || c._destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(c.GetType(), methodName, 1) ?? FindMethod(c.GetType(), methodName, 0);
                if (m == null)
                {
                    continue;
                }
                received = true;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
                }
                Call(c, m, args);
            }
            return received;
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in Roots.ToArray())
            {
                foreach (GameObject go in ActiveTree(root))
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            if (!go._activeSelf || go._destroyed)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go._transform._children.ToArray())
            {
                foreach (GameObject g in ActiveTree(child._gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in ActiveObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in ActiveObjects())
                {
                    if (go.name == name)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool rooted = name.StartsWith("/");
            string path = name.TrimStart('/');
            foreach (GameObject go in ActiveObjects())
            {
                if (PathOf(go) == path || (!rooted && PathOf(go).EndsWith("/" + path)))
                {
                    return go;
                }
            }
            return null;
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go._transform._parent; (object)t != null; t = t._parent)
            {
                path = t._gameObject.name + "/" + path;
            }
            return path;
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void RunDestroyQueue()
        {
            if (_destroyQueue.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Object, float>> due = _destroyQueue.FindAll(p => p.Value <= Time.time + 1e-4f);
            _destroyQueue.RemoveAll(p => p.Value <= Time.time + 1e-4f);
            foreach (KeyValuePair<Object, float> p in due)
            {
                if (Object.IsAlive(p.Key))
                {
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                DestroyTree(go);
                if ((object)go._transform._parent != null)
                {
                    go._transform._parent._children.Remove(go._transform);
                    go._transform._parent = null;
                }
                Roots.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c._gameObject?._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is Transform))
                {
                    DestroyComponent(c);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                DestroyTree(child._gameObject);
            }
            go._transform._destroyed = true;
            go._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed)
            {
                return;
            }
            Sleep(c);
            if (c._awoken)
            {
                MethodInfo onDestroy = MessagesOf(c.GetType()).OnDestroy;
                if (onDestroy != null)
                {
                    Call(c, onDestroy, null);
                }
            }
            c._destroyed = true;
            _liveDirty = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
                Invokes.Cancel(mb, null);
            }
        }

        private static bool Runs(Component c)
        {
            return !c._destroyed && c._started && IsEnabled(c) && c._gameObject.activeInHierarchy;
        }

        internal static void RunStart()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (Component c in _pendingStart.ToArray())
                {
                    if (c._destroyed)
                    {
                        _pendingStart.Remove(c);
                        continue;
                    }
                    if (c._started || !IsEnabled(c) || !c._gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    c._started = true;
                    _pendingStart.Remove(c);
                    again = true;
                    MethodInfo start = MessagesOf(c.GetType()).Start;
                    if (start == null)
                    {
                        continue;
                    }
                    object result = Call(c, start, null);
                    if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
                    {
                        Coroutines.Start(mb, routine, null);
                    }
                }
            }
        }

        internal static void RunMessage(Func<Messages, MethodInfo> pick, Func<Component, bool> where = null)
        {
            foreach (Component c in Live.ToArray())
            {
                if (!Runs(c))
                {
                    continue;
                }
                MethodInfo m = pick(MessagesOf(c.GetType()));
                if (m != null && (where == null || where(c)))
                {
                    Call(c, m, null);
                }
            }
        }

        internal static void Broadcast(Func<Messages, MethodInfo> pick, object[] args)
        {
            foreach (Component c in Live.ToArray())
            {
                if (c._destroyed || !c._gameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = pick(MessagesOf(c.GetType()));
                if (m != null)
                {
                    Call(c, m, args);
                }
            }
        }

        internal static void Compact()
        {
            if (_liveDirty)
            {
                Live.RemoveAll(c => c._destroyed);
                _liveDirty = false;
            }
        }
    }
}
