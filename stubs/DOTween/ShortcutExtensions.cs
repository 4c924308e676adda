// Replacement of DOTween (DG.Tweening): DOScale and DOMove tween a Transform over their duration in the host's frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }
    }

    // Starts on the next frame from the value then, eases out (DOTween's default Ease.OutQuad) in scaled time,
    // ends exactly at the end value; stops when its target is destroyed.
    public class Tweener
    {
        readonly Transform target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        Vector3 startValue;
        float elapsed;
        bool started;

        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            Host.Frame += Tick;
        }

        void Tick()
        {
            if (target == null) { Host.Frame -= Tick; return; }
            if (!started) { startValue = getter(); started = true; }
            elapsed += Time.deltaTime;
            float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
            if (t >= 1f)
            {
                Host.Frame -= Tick;
                setter(endValue);
                return;
            }
            setter(startValue + (endValue - startValue) * (t * (2f - t)));
        }
    }
}
