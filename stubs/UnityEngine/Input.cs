// Stand-in for Unity's UnityEngine.Input: one pointer (mouse and first touch) and keys, fed by the player.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        F1 = 282
    }

    public static class Input
    {
        internal enum Kind
        {
            Down,
            Move,
            Up,
            Key
        }

        internal struct Event
        {
            internal Kind Kind;
            internal Vector2 Position;
            internal KeyCode Key;
        }

        private static readonly Queue<Event> _queue = new Queue<Event>();
        private static bool _pressed;
        private static bool _down;
        private static bool _up;
        private static bool _moved;
        private static Vector2 _position;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => new Vector3(_position.x, _position.y, 0f);

        public static bool GetMouseButton(int button) => button == 0 && _pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;

        public static bool GetKey(KeyCode key) => _keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        internal static void Enqueue(Event e) => _queue.Enqueue(e);

        // Takes this frame's input from the queue: at most one press and one release, and not both.
        internal static void NextFrame()
        {
            _down = false;
            _up = false;
            _moved = false;
            _keysUp.Clear();
            foreach (KeyCode k in _keysDown)
            {
                _keysUp.Add(k);
                _keysHeld.Remove(k);
            }
            _keysDown.Clear();
            bool pointerChanged = false;
            while (_queue.Count > 0)
            {
                Event e = _queue.Peek();
                if (e.Kind == Kind.Key)
                {
                    if (_keysDown.Contains(e.Key) || _keysUp.Contains(e.Key))
                    {
                        break;
                    }
                    _keysDown.Add(e.Key);
                    _keysHeld.Add(e.Key);
                }
                else if (e.Kind == Kind.Down)
                {
                    if (pointerChanged || _pressed)
                    {
                        break;
                    }
                    _pressed = true;
                    _down = true;
                    pointerChanged = true;
                    _position = e.Position;
                }
                else if (e.Kind == Kind.Move)
                {
                    if (_down || _up || _moved)
                    {
                        break;
                    }
                    _position = e.Position;
                    _moved = true;
                }
                else
                {
                    if (pointerChanged || _moved || !_pressed)
                    {
                        if (!_pressed)
                        {
                            _queue.Dequeue();
                            continue;
                        }
                        break;
                    }
                    _pressed = false;
                    _up = true;
                    pointerChanged = true;
                }
                _queue.Dequeue();
            }
        }
    }
}
