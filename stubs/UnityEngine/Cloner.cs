// Stand-in for Unity's UnityEngine Instantiate: a deep copy of an object tree with its serialized state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (parent != null && !parent._gameObject._inScene)
            {
                parent = null;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            Transform ct = clone._transform;
            if ((object)source._transform._parent != null && parent == null)
            {
                ct._localPosition = source._transform.position;
                ct._localRotation = source._transform.rotation;
                ct._localScale = source._transform.lossyScale;
            }
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            foreach (object copy in map.Values)
            {
                if (copy is ISerializationCallbackReceiver receiver)
                {
                    SceneGraph.Safe(receiver.OnAfterDeserialize);
                }
            }
            MarkInScene(clone);
            if (parent != null)
            {
                SceneGraph.Attach(ct, parent);
            }
            else
            {
                SceneGraph.Roots.Add(clone);
            }
            if (clone.activeInHierarchy)
            {
                SceneGraph.Activate(clone);
            }
            return original is Component ? (Object)map[original] : clone;
        }

        private static void MarkInScene(GameObject go)
        {
            go._inScene = true;
            foreach (Transform child in go._transform._children)
            {
                MarkInScene(child._gameObject);
            }
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, false, source._transform is RectTransform);
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            Transform st = source._transform, ct = go._transform;
            map[st] = ct;
            ct._localPosition = st._localPosition;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            if (st is RectTransform srt)
            {
                ((RectTransform)ct).CopyRectFrom(srt);
            }
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                GameObject previous = SceneGraph.Constructing;
                SceneGraph.Constructing = go;
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    copy = (Component)FormatterServices.GetUninitializedObject(c.GetType());
                }
                finally
                {
                    SceneGraph.Constructing = previous;
                }
                copy._gameObject = go;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy)._enabled = b._enabled;
                }
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st._children)
            {
                if (child._gameObject._destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child._gameObject, map);
                childCopy._transform._parent = ct;
                ct._children.Add(childCopy._transform);
            }
            return go;
        }

        internal static bool IsStubType(Type t) => t.Assembly == typeof(Object).Assembly;

        // The fields Unity keeps for a component: serialized ones for game scripts, all state for engine stand-ins.
        internal static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !IsStubType(t))
                    {
                        continue;
                    }
                    if (IsStubType(t) ? !IsEventField(f) && !f.IsNotSerialized : IsSerialized(f))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static bool IsEventField(FieldInfo f)
        {
            for (Type t = f.FieldType; t != null; t = t.BaseType)
            {
                if (typeof(Delegate).IsAssignableFrom(t) || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine.Events")))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (depth > 8)
            {
                return value;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array a = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                }
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = FormatterServices.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(value);
                        f.SetValue(copy, IsSerialized(f) ? CopyValue(v, map, depth + 1) : v);
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
