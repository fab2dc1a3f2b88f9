using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 音效与背景音乐
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>, ISingleton
    {
        private class SoundPlaying
        {
            public AudioSource Source;
            public int LoopLeft;
            public float EndTime;
            public Callback<AudioClip> Callback;
        }

        private AudioSource _music;
        private readonly Stack<AudioClip> _pushedMusic = new Stack<AudioClip>();
        private readonly List<SoundPlaying> _playing = new List<SoundPlaying>();
        private readonly List<AudioSource> _free = new List<AudioSource>();

        public void OnSingletonInit()
        {
            _music = gameObject.AddComponent<AudioSource>();
            _music.loop = true;
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="single">同一音效只保留一个，正在播放时从头再播</param>
        /// <param name="loop">播放次数，小于0为一直循环</param>
        /// <param name="callback">播放完时回调</param>
        public void PlaySound(AudioClip clip, bool single = false, int loop = 1, Callback<AudioClip> callback = null)
        {
            if (clip == null)
            {
                return;
            }
            if (single)
            {
                StopSound(clip);
            }

            AudioSource source;
            if (_free.Count > 0)
            {
                source = _free[_free.Count - 1];
                _free.RemoveAt(_free.Count - 1);
            }
            else
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            source.clip = clip;
            source.loop = loop < 0;
            source.Play();

            SoundPlaying playing = new SoundPlaying();
            playing.Source = source;
            playing.LoopLeft = loop < 0 ? -1 : Mathf.Max(loop, 1);
            playing.EndTime = Time.time + clip.length;
            playing.Callback = callback;
            _playing.Add(playing);
        }

        public void StopSound()
        {
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                Release(i);
            }
        }

        public void StopSound(AudioClip clip)
        {
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                if (_playing[i].Source.clip == clip)
                {
                    Release(i);
                }
            }
        }

        public void PlayMusic(AudioClip clip)
        {
            if (clip == null || (_music.clip == clip && _music.isPlaying))
            {
                return;
            }
            _music.clip = clip;
            _music.Play();
        }

        /// <summary>
        /// 暂存当前背景音乐并停止
        /// </summary>
        public void PushMusic()
        {
            _pushedMusic.Push(_music.clip);
            _music.Stop();
        }

        /// <summary>
        /// 恢复暂存的背景音乐
        /// </summary>
        public void PlayMusic()
        {
            if (_pushedMusic.Count == 0)
            {
                return;
            }
            AudioClip clip = _pushedMusic.Pop();
            if (clip != null)
            {
                _music.clip = clip;
                _music.Play();
            }
        }

        void Update()
        {
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                if (i >= _playing.Count)
                {
                    continue;
                }
                SoundPlaying playing = _playing[i];
                if (playing.LoopLeft < 0 || Time.time < playing.EndTime)
                {
                    continue;
                }
                playing.LoopLeft--;
                if (playing.LoopLeft > 0)
                {
                    playing.EndTime = Time.time + playing.Source.clip.length;
                    playing.Source.Play();
                    continue;
                }
                AudioClip clip = playing.Source.clip;
                Release(i);
                if (playing.Callback != null)
                {
                    playing.Callback(clip);
                }
            }
        }

        private void Release(int index)
        {
            SoundPlaying playing = _playing[index];
            _playing.RemoveAt(index);
            playing.Source.Stop();
            playing.Source.clip = null;
            playing.Source.loop = false;
            _free.Add(playing.Source);
        }
    }
}
