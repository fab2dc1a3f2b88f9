// Stand-in for Unity's art assets: blank placeholders, one per name and kind.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int Size = 64;
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // An asset type: a UnityEngine.Object that is neither a GameObject nor a component.
        internal static bool IsAsset(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        }

        internal static Object Get(Type t, string name)
        {
            if (t == typeof(Sprite))
            {
                return Sprite(name);
            }
            if (t == typeof(Texture2D) || t == typeof(Texture))
            {
                return Texture(name);
            }
            if (t == typeof(Shader))
            {
                return UnityEngine.Shader.Find(name);
            }
            return Cached(t.Name + ":" + name, () =>
            {
                Object o;
                if (t == typeof(AudioClip))
                {
                    o = AudioClip.Blank(name, 1f);
                }
                else if (t == typeof(Material))
                {
                    o = new Material(UnityEngine.Shader.Find("Standard"));
                }
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    o = (Object)Activator.CreateInstance(t, true);
                }
                else
                {
                    o = (Object)FormatterServices.GetUninitializedObject(t);
                }
                o.name = name;
                return o;
            });
        }

        internal static Texture2D Texture(string name)
        {
            return (Texture2D)Cached("Texture2D:" + name, () => new Texture2D(Size, Size) { name = name });
        }

        internal static Sprite Sprite(string name)
        {
            return (Sprite)Cached("Sprite:" + name, () =>
            {
                Texture2D tex = Texture(name);
                Sprite s = UnityEngine.Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            });
        }

        private static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (!_assets.TryGetValue(key, out o) || !Object.IsAlive(o))
            {
                o = make();
                _assets[key] = o;
            }
            return o;
        }
    }
}
