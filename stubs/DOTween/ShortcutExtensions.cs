// Stand-in for DOTween's ShortcutExtensions on Transform (the shortcuts the game uses).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration,
                () => start = target.position,
                e => target.position = start + (endValue - start) * e);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration,
                () =>
                {
                    start = target.eulerAngles;
                    change = endValue - start;
                    change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
                },
                e => target.rotation = Quaternion.Euler(start + change * e));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration,
                () => start = target.rotation,
                e => target.rotation = Quaternion.Slerp(start, endValue, e));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration,
                () => start = target.localRotation,
                e => target.localRotation = Quaternion.Slerp(start, endValue, e));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration,
                () => start = target.localScale,
                e => target.localScale = start + (endValue - start) * e);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Blendable tweens add the change of their own value each frame, so several can act on one transform.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return By(target, byValue, duration, d => target.position += d);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return By(target, byValue, duration, d => target.localPosition += d);
        }

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            return By(target, byValue, duration, d => target.localScale += d);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return By(target, byValue, duration, d => target.localRotation = target.localRotation * Quaternion.Euler(d));
        }

        private static Tweener By(Transform target, Vector3 byValue, float duration, Action<Vector3> add)
        {
            Vector3 done = Vector3.zero;
            return new Tweener(target, duration,
                () => done = Vector3.zero,
                e =>
                {
                    add(byValue * e - done);
                    done = byValue * e;
                });
        }

        // Fast: each angle takes the short way round (at most 180 degrees).
        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }
    }
}
