// Stand-in for Unity's UnityEngine audio: clips with a length, sources timed on the game clock; prints "[sound] NAME".
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }

        // A silent clip of that name and length (in whole samples at 44100 Hz).
        internal static AudioClip Blank(string name, float seconds)
        {
            return Create(name, (int)Math.Round(seconds * 44100.0), 1, 44100, false);
        }

        public bool UnloadAudioData() => true;
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized]
        private bool _playing;
        [NonSerialized]
        private float _startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying => _playing && clip != null && (loop || Time.time - _startTime < clip.length);

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _playing = true;
            _startTime = Time.time;
            Console.Out.WriteLine("[sound] " + clip.name);
        }

        public void Stop() => _playing = false;

        private void OnEnable()
        {
            if (clip != null)
            {
                Play();
            }
        }

        private void OnDisable() => Stop();
    }
}
