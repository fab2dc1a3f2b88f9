// Stand-in for Unity's player loop: runs frames on a game clock, feeds input, finds, clicks and describes objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    // Runs the game for the host and the tests; the game's code never calls it.
    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        // Called once a frame after LateUpdate with the frame's deltaTime (tween engines hook here).
        public static event Action<float> Updated;

        // One frame: input, Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, OnPostRender on cameras, Updated, destroys.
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
                    SceneGraph.Safe(() => hook(Time.deltaTime));
                }
            }
            SceneGraph.RunDestroyQueue();
            SceneGraph.Compact();
        }

        // Runs whole frames for that much game time (at least one frame).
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

        public static void PointerUp() => Input.Enqueue(new Input.Event { Kind = Input.Kind.Up });

        // Runs the action once in the next frame (how the phone's and the SDKs' answers come back).
        public static void NextFrame(Action action)
        {
            int frame = Time.frameCount;
            Action<float> hook = null;
            hook = deltaTime =>
            {
                if (Time.frameCount > frame)
                {
                    Updated -= hook;
                    action();
                }
            };
            Updated += hook;
        }

        // The phone's back key: Escape down for one frame.
        public static void PressBack()
        {
            Input.Enqueue(new Input.Event { Kind = Input.Kind.Key, Key = KeyCode.Escape });
        }

        // The app goes to the background (true) or comes back (false): OnApplicationPause and OnApplicationFocus.
        public static void Pause(bool paused)
        {
            SceneGraph.Broadcast(m => m.OnApplicationFocus, new object[] { !paused });
            SceneGraph.Broadcast(m => m.OnApplicationPause, new object[] { paused });
        }

        // The scene's root objects in creation order (active or not).
        public static GameObject[] Roots => SceneGraph.Roots.ToArray();

        // Active scene objects, topmost first: reverse depth-first order over the roots, the canvas roots last.
        public static List<GameObject> ObjectsTopmostFirst()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (bool canvas in new[] { false, true })
            {
                foreach (GameObject root in SceneGraph.Roots)
                {
                    if ((root.GetComponent<Canvas>() != null) == canvas)
                    {
                        all.AddRange(SceneGraph.ActiveTree(root));
                    }
                }
            }
            all.Reverse();
            return all;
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

        // The topmost active object with that name (or "(Clone)" of it) or whose path ends with that tail.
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

        // Clicks the topmost object of that name that (or whose nearest ancestor) takes clicks: Press() on
        // buttons and toggles, else the pointer down, up and click handlers. False when nothing takes it.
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
            List<Component> live = go._components.FindAll(c => !c._destroyed && !(c is Behaviour b && !b.enabled));
            List<Component> press = live.FindAll(c => c is Button || c is Toggle);
            live.RemoveAll(press.Contains);
            if (press.Count == 0 && !live.Exists(c => c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler))
            {
                return false;
            }
            Vector2 p = ScreenPosition(hit);
            PointerEventData data = new PointerEventData(null) { position = p, pressPosition = p, pointerPress = hit };
            Handle<IPointerDownHandler>(live, h => h.OnPointerDown(data));
            Handle<IPointerUpHandler>(live, h => h.OnPointerUp(data));
            Handle<Component>(press, c =>
            {
                if (c is Button b)
                {
                    b.Press();
                }
                else
                {
                    ((Toggle)c).Press();
                }
            });
            Handle<IPointerClickHandler>(live, h => h.OnPointerClick(data));
            return true;
        }

        private static void Handle<T>(List<Component> components, Action<T> call) where T : class
        {
            foreach (Component c in components)
            {
                if (c is T handler)
                {
                    SceneGraph.Safe(() => call(handler));
                }
            }
        }

        // Where the object shows on the screen: UI under a screen-space canvas by its world place, others through the main camera.
        public static Vector3 ScreenPosition(GameObject go)
        {
            if (go._transform is RectTransform)
            {
                return go._transform.position;
            }
            Camera cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(go._transform.position) : go._transform.position;
        }

        // One line: path, active, text, picture and position of the object.
        public static string Describe(GameObject go)
        {
            if (go == null)
            {
                return "not found";
            }
            string line = SceneGraph.PathOf(go) + " active=" + (go.activeInHierarchy ? "true" : "false");
            foreach (Component c in go._components)
            {
                Type type = c.GetType();
                if (type == typeof(Text) || type == typeof(InputField))
                {
                    line += " text=\"" + (c is Text text ? text.text : ((InputField)c).text) + "\"";
                }
                else if (type == typeof(Image) || type == typeof(SpriteRenderer))
                {
                    line += " picture=" + PictureName(c is Image image ? image.sprite : ((SpriteRenderer)c).sprite);
                }
                else if (c is RawImage raw && type == typeof(RawImage))
                {
                    line += " picture=" + (raw.texture != null ? raw.texture.name : "none");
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
    }
}
