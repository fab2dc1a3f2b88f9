// Stand-in for Unity's UnityEngine.Animator: states named after the clips its data gives, timed on the game clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] _clips = new AnimationClip[0];

        public AnimationClip[] animationClips => (AnimationClip[])_clips.Clone();
    }

    public struct AnimatorStateInfo
    {
        internal string _name;
        internal float _normalizedTime;
        internal float _length;
        internal float _speed;

        public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
        public float normalizedTime => _normalizedTime;
        public float length => _length;
        public float speed => _speed;
        public int fullPathHash => Animator.StringToHash("Base Layer." + _name);
        public int shortNameHash => Animator.StringToHash(_name);
    }

    public sealed class Animator : Behaviour
    {
        // The clips its data file gives: state name -> length in seconds; the first one is the default state.
        [SerializeField]
        private Dictionary<string, float> clips = new Dictionary<string, float>();

        [NonSerialized]
        private string _state;
        [NonSerialized]
        private float _elapsed;
        [NonSerialized]
        private RuntimeAnimatorController _controller;
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (_controller == null && clips.Count > 0)
                {
                    List<AnimationClip> list = new List<AnimationClip>();
                    foreach (KeyValuePair<string, float> c in clips)
                    {
                        list.Add(new AnimationClip { name = c.Key, length = c.Value });
                    }
                    _controller = new RuntimeAnimatorController { name = name, _clips = list.ToArray() };
                }
                return _controller;
            }
            set { _controller = value; }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name)
                {
                    h = (h ^ ch) * 16777619;
                }
                return h;
            }
        }

        private string State
        {
            get
            {
                if (_state == null)
                {
                    foreach (string first in clips.Keys)
                    {
                        _state = first;
                        break;
                    }
                }
                return _state ?? string.Empty;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            string n = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            if (!clips.ContainsKey(n))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            _state = n;
            float length = clips[n];
            _elapsed = float.IsNaN(normalizedTime) || normalizedTime == float.NegativeInfinity ? 0f : Math.Max(0f, normalizedTime) * length;
        }

        public void Play(int stateNameHash)
        {
            Play(stateNameHash, -1, 0f);
        }

        public void Play(int stateNameHash, int layer)
        {
            Play(stateNameHash, layer, 0f);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            foreach (string n in clips.Keys)
            {
                if (StringToHash(n) == stateNameHash || StringToHash("Base Layer." + n) == stateNameHash)
                {
                    Play(n, layer, normalizedTime);
                    return;
                }
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        /// <summary>A trigger with the name of a state goes to that state.</summary>
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            if (clips.ContainsKey(name))
            {
                Play(name);
            }
        }

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => Get(name, false);

        private T Get<T>(string name, T fallback)
        {
            object v;
            return _parameters.TryGetValue(name, out v) && v is T t ? t : fallback;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s = State;
            float length;
            clips.TryGetValue(s, out length);
            return new AnimatorStateInfo
            {
                _name = s,
                _length = length,
                _normalizedTime = length > 0f ? _elapsed / length : 0f,
                _speed = speed
            };
        }

        public void Update(float deltaTime)
        {
            _elapsed += deltaTime * speed;
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }
    }
}
