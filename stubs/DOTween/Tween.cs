// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, advanced on the game clock by the frames.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        public object id;

        public object target;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isPlaying = true;
        internal bool active = true;
        internal bool isSequenced;
        internal bool startupDone;
        internal bool isComplete;
        internal TweenCallback onComplete;

        private float _elapsed;

        // Length of the tween inside a sequence (its loops; an endless one counts once there).
        internal float LoopedDuration => duration * (loops < 0 ? 1 : loops);

        // A Unity object target that was destroyed.
        internal virtual bool AnyTargetGone() => target != null && target as UnityEngine.Object == null;

        internal void Advance(float deltaTime)
        {
            _elapsed += deltaTime;
            Goto(_elapsed, loops < 0);
        }

        internal void Goto(float elapsed, bool endless)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            float total = endless ? float.PositiveInfinity : LoopedDuration;
            bool completed = elapsed >= total;
            int loop;
            float position;
            if (completed)
            {
                loop = Math.Max(0, (endless ? 1 : Math.Max(loops, 1)) - 1);
                position = duration;
            }
            else if (duration > 0f)
            {
                loop = (int)(elapsed / duration);
                position = elapsed - loop * duration;
            }
            else
            {
                loop = 0;
                position = 0f;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = duration - position;
            }
            ApplyAt(position, loop);
            if (completed && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
        }

        internal void Complete()
        {
            if (active && !isComplete && loops >= 0)
            {
                Goto(LoopedDuration, false);
            }
        }

        internal float Eased(float position)
        {
            float t = duration > 0f ? position / duration : 1f;
            return easeType == Ease.Linear ? t : -t * (t - 2f);
        }

        internal virtual void MarkKilled() => active = false;

        protected abstract void Startup();

        internal abstract void ApplyAt(float position, int loop);

        // Back to the start values, without callbacks (a sequence restarting a loop).
        internal virtual void Rewind()
        {
            if (startupDone)
            {
                ApplyAt(0f, 0);
            }
            isComplete = false;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
            _apply = apply;
            TweenManager.Add(this);
        }

        protected override void Startup() => _startup();

        internal override void ApplyAt(float position, int loop) => _apply(Eased(position));
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Start;
            public Tween Tween;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _position;
        private int _loop;

        internal Sequence()
        {
            easeType = Ease.Linear;
            TweenManager.Add(this);
        }

        internal void AppendTween(Tween tween)
        {
            tween.isSequenced = true;
            tween.isPlaying = true;
            _items.Add(new Item { Start = duration, Tween = tween });
            duration += tween.LoopedDuration;
        }

        internal override bool AnyTargetGone()
        {
            foreach (Item item in _items)
            {
                if (item.Tween.AnyTargetGone())
                {
                    return true;
                }
            }
            return false;
        }

        internal override void MarkKilled()
        {
            base.MarkKilled();
            foreach (Item item in _items)
            {
                item.Tween.MarkKilled();
            }
        }

        protected override void Startup()
        {
        }

        internal override void ApplyAt(float position, int loop)
        {
            float eased = Eased(position) * duration;
            if (loop != _loop)
            {
                if (loopType == LoopType.Yoyo)
                {
                    Run(loop % 2 == 1 ? duration : 0f);
                }
                else
                {
                    Run(duration);
                    Rewind();
                }
                _loop = loop;
            }
            Run(eased);
        }

        internal override void Rewind()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                _items[i].Tween.Rewind();
            }
            _position = 0f;
            isComplete = false;
        }

        private void Run(float to)
        {
            if (to >= _position)
            {
                foreach (Item item in _items)
                {
                    if (to >= item.Start && !item.Tween.isComplete && item.Tween.active)
                    {
                        item.Tween.Goto(Math.Min(to - item.Start, item.Tween.LoopedDuration), false);
                    }
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    Item item = _items[i];
                    if (item.Start < _position && item.Tween.startupDone && item.Tween.active)
                    {
                        float local = Math.Max(0f, Math.Min(to - item.Start, item.Tween.LoopedDuration));
                        item.Tween.ApplyAt(Math.Min(local, item.Tween.duration), 0);
                        item.Tween.isComplete = local >= item.Tween.LoopedDuration;
                    }
                }
            }
            _position = to;
        }
    }
}
