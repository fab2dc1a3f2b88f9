// Stand-in for Unity's UnityEngine.Video.VideoPlayer / VideoClip: no picture; a play lasts the clip's length
// on the game clock, then loopPointReached is raised.
using System;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;

        public string url;

        public Camera targetCamera { get; set; }

        public event EventHandler loopPointReached;

        private double _time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (isPlaying)
            {
                return;
            }
            Console.WriteLine("[video] play " + (clip != null ? clip.name : url));
            isPlaying = true;
            Player.Updated += Advance;
        }

        public void Stop()
        {
            isPlaying = false;
            _time = 0;
            Player.Updated -= Advance;
        }

        private void Advance(float deltaTime)
        {
            if (this == null || !enabled || !gameObject.activeInHierarchy)
            {
                Stop();
                return;
            }
            _time += deltaTime;
            double length = clip != null ? clip.length : 0;
            if (_time < length)
            {
                return;
            }
            Stop();
            loopPointReached?.Invoke(this);
        }
    }
}
