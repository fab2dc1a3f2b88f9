// Stand-in for Unity's player loop: runs frames on a game clock, feeds input, finds, clicks and describes objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs the game for the host and the tests; the game's code never calls it.</summary>
    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Called once a frame after LateUpdate with the frame's deltaTime (tween engines hook here).</summary>
        public static event Action<float> Updated;

        /// <summary>One frame: input, Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, OnPostRender on cameras, Updated, end of frame, destroys.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.NextFrame();
            SceneGraph.RunStart();
            SceneGraph.RunMessage(m => m.FixedUpdate);
            Coroutines.Run(Coroutine.Wait.FixedUpdate);
            SceneGraph.RunMessage(m => m.Update);
            Coroutines.Run(Coroutine.Wait.NextFrame);
            Invokes.Run();
            SceneGraph.RunMessage(m => m.LateUpdate);
            SceneGraph.RunMessage(m => m.OnPostRender, c => c.GetComponent<Camera>() != null && c.GetComponent<Camera>().enabled);
            if (Updated != null)
            {
                foreach (Action<float> hook in Updated.GetInvocationList())
                {
                    try
                    {
                        hook(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            Coroutines.Run(Coroutine.Wait.EndOfFrame);
            SceneGraph.RunDestroyQueue();
            SceneGraph.Compact();
        }

        /// <summary>Runs whole frames for that much game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void PointerDown(Vector2 position)
        {
            Input.Enqueue(new Input.Event { Kind = Input.Kind.Down, Position = position });
        }

        public static void PointerMove(Vector2 position)
        {
            Input.Enqueue(new Input.Event { Kind = Input.Kind.Move, Position = position });
        }

        public static void PointerUp()
        {
            Input.Enqueue(new Input.Event { Kind = Input.Kind.Up });
        }

        /// <summary>The phone's back key: Escape down for one frame.</summary>
        public static void PressBack()
        {
            Input.Enqueue(new Input.Event { Kind = Input.Kind.Key, Key = KeyCode.Escape });
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause and OnApplicationFocus.</summary>
        public static void Pause(bool paused)
        {
            SceneGraph.Broadcast(m => m.OnApplicationFocus, new object[] { !paused });
            SceneGraph.Broadcast(m => m.OnApplicationPause, new object[] { paused });
        }

        /// <summary>The scene's root objects in creation order (active or not).</summary>
        public static GameObject[] Roots => SceneGraph.Roots.ToArray();

        /// <summary>Active scene objects, topmost first: reverse depth-first order over the roots (root canvases by sorting order).</summary>
        public static List<GameObject> ObjectsTopmostFirst()
        {
            List<GameObject> roots = new List<GameObject>(SceneGraph.Roots);
            List<KeyValuePair<int, GameObject>> ordered = new List<KeyValuePair<int, GameObject>>();
            for (int i = 0; i < roots.Count; i++)
            {
                Canvas canvas = roots[i].GetComponent<Canvas>();
                ordered.Add(new KeyValuePair<int, GameObject>(canvas != null ? canvas.sortingOrder : int.MinValue, roots[i]));
            }
            List<GameObject> all = new List<GameObject>();
            foreach (KeyValuePair<int, GameObject> root in StableSort(ordered))
            {
                Collect(root.Value, all);
            }
            all.Reverse();
            return all;
        }

        private static List<KeyValuePair<int, GameObject>> StableSort(List<KeyValuePair<int, GameObject>> list)
        {
            List<KeyValuePair<int, GameObject>> sorted = new List<KeyValuePair<int, GameObject>>();
            foreach (KeyValuePair<int, GameObject> item in list)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].Key > item.Key)
                {
                    i--;
                }
                sorted.Insert(i, item);
            }
            return sorted;
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            if (!go._activeSelf || go._destroyed)
            {
                return;
            }
            all.Add(go);
            foreach (Transform child in go._transform._children)
            {
                Collect(child._gameObject, all);
            }
        }

        private static string Plain(string name) => name.Replace("(Clone)", string.Empty);

        private static bool Matches(GameObject go, string nameOrPathTail)
        {
            string target = Plain(nameOrPathTail);
            if (Plain(go.name) == target)
            {
                return true;
            }
            return nameOrPathTail.IndexOf('/') >= 0 && ("/" + Plain(SceneGraph.PathOf(go))).EndsWith("/" + target.TrimStart('/'));
        }

        /// <summary>The topmost active object with that name (or "(Clone)" of it) or whose path ends with that tail.</summary>
        public static GameObject FindObject(string nameOrPathTail)
        {
            foreach (GameObject go in ObjectsTopmostFirst())
            {
                if (Matches(go, nameOrPathTail))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Clicks the topmost object of that name that (or whose nearest ancestor) takes clicks: Press() on
        /// buttons and toggles, else the pointer down, up and click handlers. False when nothing takes it.
        /// </summary>
        public static bool Click(string name)
        {
            foreach (GameObject candidate in ObjectsTopmostFirst())
            {
                if (!Matches(candidate, name))
                {
                    continue;
                }
                for (Transform t = candidate._transform; (object)t != null; t = t._parent)
                {
                    if (ClickOn(t._gameObject, candidate))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool ClickOn(GameObject go, GameObject hit)
        {
            List<Component> press = new List<Component>();
            List<KeyValuePair<Component, MethodInfo>> down = new List<KeyValuePair<Component, MethodInfo>>();
            List<KeyValuePair<Component, MethodInfo>> up = new List<KeyValuePair<Component, MethodInfo>>();
            List<KeyValuePair<Component, MethodInfo>> click = new List<KeyValuePair<Component, MethodInfo>>();
            foreach (Component c in go._components.ToArray())
            {
                if (c._destroyed || (c is Behaviour b && !b.enabled))
                {
                    continue;
                }
                MethodInfo pressMethod = c.GetType().GetMethod("Press", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (pressMethod != null)
                {
                    press.Add(c);
                    continue;
                }
                AddHandler(c, "IPointerDownHandler", "OnPointerDown", down);
                AddHandler(c, "IPointerUpHandler", "OnPointerUp", up);
                AddHandler(c, "IPointerClickHandler", "OnPointerClick", click);
            }
            if (press.Count == 0 && down.Count == 0 && up.Count == 0 && click.Count == 0)
            {
                return false;
            }
            object data = PointerData(hit);
            foreach (KeyValuePair<Component, MethodInfo> h in down)
            {
                SceneGraph.Call(h.Key, h.Value, new[] { data });
            }
            foreach (KeyValuePair<Component, MethodInfo> h in up)
            {
                SceneGraph.Call(h.Key, h.Value, new[] { data });
            }
            foreach (Component c in press)
            {
                SceneGraph.Call(c, c.GetType().GetMethod("Press", Type.EmptyTypes), null);
            }
            foreach (KeyValuePair<Component, MethodInfo> h in click)
            {
                SceneGraph.Call(h.Key, h.Value, new[] { data });
            }
            return true;
        }

        private static void AddHandler(Component c, string interfaceName, string method, List<KeyValuePair<Component, MethodInfo>> list)
        {
            foreach (Type i in c.GetType().GetInterfaces())
            {
                if (i.Name == interfaceName)
                {
                    list.Add(new KeyValuePair<Component, MethodInfo>(c, i.GetMethod(method)));
                }
            }
        }

        /// <summary>A PointerEventData (UnityEngine.EventSystems) at the object's place, if that type is loaded.</summary>
        private static object PointerData(GameObject hit)
        {
            Type type = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = asm.GetType("UnityEngine.EventSystems.PointerEventData");
                if (type != null)
                {
                    break;
                }
            }
            if (type == null)
            {
                return null;
            }
            object data = null;
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                data = ctor.Invoke(ps.Length == 0 ? null : new object[ps.Length]);
                break;
            }
            if (data == null)
            {
                return null;
            }
            Vector3 p = ScreenPosition(hit);
            Set(data, "position", new Vector2(p.x, p.y));
            Set(data, "pressPosition", new Vector2(p.x, p.y));
            Set(data, "pointerPress", hit);
            Set(data, "pointerEnter", hit);
            Set(data, "clickCount", 1);
            return data;
        }

        private static void Set(object target, string member, object value)
        {
            PropertyInfo p = target.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite && p.PropertyType.IsInstanceOfType(value))
            {
                p.SetValue(target, value, null);
                return;
            }
            FieldInfo f = target.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public);
            if (f != null && f.FieldType.IsInstanceOfType(value))
            {
                f.SetValue(target, value);
            }
        }

        /// <summary>Where the object shows on the screen: UI under a screen-space canvas by its world place, others through the main camera.</summary>
        public static Vector3 ScreenPosition(GameObject go)
        {
            if (go._transform is RectTransform)
            {
                return go._transform.position;
            }
            Camera cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(go._transform.position) : go._transform.position;
        }

        /// <summary>One line: path, active, text, picture and position of the object.</summary>
        public static string Describe(GameObject go)
        {
            if (go == null)
            {
                return "not found";
            }
            string line = SceneGraph.PathOf(go) + " active=" + (go.activeInHierarchy ? "true" : "false");
            foreach (Component c in go._components)
            {
                string typeName = c.GetType().Name;
                if (typeName == "Text" || typeName == "InputField")
                {
                    line += " text=\"" + Get(c, "text") + "\"";
                }
                else if (typeName == "Image" || typeName == "SpriteRenderer")
                {
                    line += " picture=" + PictureName(Get(c, "sprite") as Sprite);
                }
                else if (typeName == "RawImage")
                {
                    Texture tex = Get(c, "texture") as Texture;
                    line += " picture=" + (tex != null ? tex.name : "none");
                }
            }
            Vector3 p = go._transform.position;
            return line + string.Format(CultureInfo.InvariantCulture, " position=({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
        }

        private static string PictureName(Sprite s)
        {
            if (s == null)
            {
                return "none";
            }
            return s.name.Length > 0 ? s.name : s.texture != null ? s.texture.name : string.Empty;
        }

        private static object Get(Component c, string property)
        {
            PropertyInfo p = c.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public);
            if (p != null)
            {
                return p.GetValue(c, null);
            }
            FieldInfo f = c.GetType().GetField(property, BindingFlags.Instance | BindingFlags.Public);
            return f?.GetValue(c);
        }
    }
}
