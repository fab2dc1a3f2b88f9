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
        internal float _length;

        public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
        public float length => _length;
        public int fullPathHash => Animator.StringToHash("Base Layer." + _name);
    }

    public sealed class Animator : Behaviour
    {
        // The clips its data file gives: state name -> length in seconds; the first one is the default state.
        [SerializeField]
        private Dictionary<string, float> clips = new Dictionary<string, float>();

        [NonSerialized]
        private string _state;
        [NonSerialized]
        private RuntimeAnimatorController _controller;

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

        public void Play(string stateName)
        {
            string n = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            if (!clips.ContainsKey(n))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            _state = n;
        }

        public void Play(int stateNameHash)
        {
            foreach (string n in clips.Keys)
            {
                if (StringToHash(n) == stateNameHash || StringToHash("Base Layer." + n) == stateNameHash)
                {
                    Play(n);
                    return;
                }
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        // The state played last, else the first clip's.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_state == null)
            {
                foreach (string first in clips.Keys)
                {
                    _state = first;
                    break;
                }
            }
            string s = _state ?? string.Empty;
            float length;
            clips.TryGetValue(s, out length);
            return new AnimatorStateInfo { _name = s, _length = length };
        }
    }
}
