// Stand-in for DOTween's DOTween class and its tween manager, driven by UnityEngine.Player.Updated.
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static TweenManager()
        {
            UnityEngine.Player.Updated += Update;
        }

        internal static void Add(Tween tween) => _tweens.Add(tween);

        internal static int Kill(object targetOrId, bool complete)
        {
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.active || tween.isSequenced || targetOrId == null)
                {
                    continue;
                }
                if (targetOrId.Equals(tween.id) || targetOrId.Equals(tween.target))
                {
                    KillTween(tween, complete);
                    count++;
                }
            }
            return count;
        }

        internal static void KillTween(Tween tween, bool complete)
        {
            if (!tween.active || tween.isSequenced)
            {
                return;
            }
            if (complete)
            {
                tween.Complete();
            }
            tween.MarkKilled();
            _tweens.Remove(tween);
        }

        private static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.active || tween.isSequenced)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                if (tween.AnyTargetGone())
                {
                    tween.MarkKilled();
                    _tweens.Remove(tween);
                    continue;
                }
                if (!tween.isPlaying)
                {
                    continue;
                }
                tween.Advance(deltaTime);
                if (tween.isComplete)
                {
                    tween.MarkKilled();
                    _tweens.Remove(tween);
                }
            }
        }
    }
}
