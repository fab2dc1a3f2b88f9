// Stand-in for Unity's UnityEngine audio: clips with a length, sources timed on the game clock; prints "[sound] NAME".
using System;

namespace UnityEngine
{

    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        /// <summary>A silent clip of that name and length.</summary>
        internal static AudioClip Blank(string name, float seconds)
        {
            return Create(name, (int)Math.Round(seconds * 44100.0), 1, 44100, false);
        }

        public bool LoadAudioData()
        {
            return true;
        }

        public bool UnloadAudioData()
        {
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip _clip;
        [NonSerialized]
        private bool _playing;
        [NonSerialized]
        private bool _paused;
        [NonSerialized]
        private float _startTime;
        [NonSerialized]
        private float _pausedAt;
        [NonSerialized]
        private float _oneShotEnd;

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        private float Elapsed => (_paused ? _pausedAt : Time.time) - _startTime;

        private float Duration => _clip == null ? 0f : _clip.length / Math.Max(Math.Abs(pitch), 0.01f);

        public bool isPlaying
        {
            get
            {
                bool main = _playing && !_paused && _clip != null && (loop || Elapsed < Duration);
                return main || Time.time < _oneShotEnd;
            }
        }

        public float time
        {
            get
            {
                if (!_playing || _clip == null || Duration <= 0f)
                {
                    return 0f;
                }
                float e = Elapsed * Math.Abs(pitch);
                return loop ? e % _clip.length : Math.Min(e, _clip.length);
            }
            set { _startTime = (_paused ? _pausedAt : Time.time) - value / Math.Max(Math.Abs(pitch), 0.01f); }
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        public void Play()
        {
            if (_clip == null || !CanPlay())
            {
                return;
            }
            _playing = true;
            _paused = false;
            _startTime = Time.time;
            Console.Out.WriteLine("[sound] " + _clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay())
            {
                return;
            }
            _oneShotEnd = Math.Max(_oneShotEnd, Time.time + clip.length);
            Console.Out.WriteLine("[sound] " + clip.name);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _paused = true;
                _pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startTime += Time.time - _pausedAt;
            }
        }

        private void OnEnable()
        {
            if (playOnAwake && _clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
