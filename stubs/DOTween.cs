// Stand-in for the DOTween package (DG.Tweening): the Transform shortcuts the game uses, run linearly by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed, done;
        internal Action<float, float> apply;
    }

    public static class Tweens
    {
        static readonly List<Tween> live = new List<Tween>();

        internal static Tween Add(Transform target, float duration, Action<float, float> apply)
        {
            var t = new Tween { target = target, duration = duration, apply = apply };
            live.Add(t);
            return t;
        }

        static void Advance(Tween t, float to) { to = Mathf.Clamp(to, 0f, 1f); t.apply(t.done, to); t.done = to; }

        internal static void Step(float dt)
        {
            foreach (var t in live.ToArray())
            {
                if (!live.Contains(t)) continue;
                if (t.target == null) { live.Remove(t); continue; }
                t.elapsed += dt;
                // Progress here is elapsed over duration with no easing, unlike DOTween, whose
                // tweens use OutQuad easing unless another ease is set.
                Advance(t, t.duration > 0f ? t.elapsed / t.duration : 1f);
                if (t.done >= 1f) live.Remove(t);
            }
        }

        internal static int Kill(Transform target, bool complete)
        {
            var hit = live.FindAll(t => t.target == target);
            foreach (var t in hit) { live.Remove(t); if (complete) Advance(t, 1f); }
            return hit.Count;
        }

        internal static void Clear() => live.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveY(this Transform t, float endY, float duration)
        {
            float from = t.position.y;
            return Tweens.Add(t, duration, (a, b) => { var p = t.position; t.position = new Vector3(p.x, Mathf.Lerp(from, endY, b), p.z); });
        }

        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = t.localScale;
            return Tweens.Add(t, duration, (a, b) => t.localScale = Vector3.Lerp(from, end, b));
        }

        public static Tween DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tween DORotate(this Transform t, Vector3 endEuler, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion fromRot = t.rotation;
            Vector3 fromEuler = t.eulerAngles;
            switch (mode)
            {
                case RotateMode.FastBeyond360:
                    return Tweens.Add(t, duration, (a, b) => t.rotation = Quaternion.Euler(Vector3.Lerp(fromEuler, endEuler, b)));
                case RotateMode.WorldAxisAdd:
                    return Tweens.Add(t, duration, (a, b) => t.rotation = Quaternion.Euler(endEuler * (b - a)) * t.rotation);
                case RotateMode.LocalAxisAdd:
                    return Tweens.Add(t, duration, (a, b) => t.localRotation = t.localRotation * Quaternion.Euler(endEuler * (b - a)));
                default:
                    Quaternion to = Quaternion.Euler(endEuler);
                    return Tweens.Add(t, duration, (a, b) => t.rotation = Quaternion.Slerp(fromRot, to, b));
            }
        }

        public static int DOKill(this Transform t, bool complete = false) => Tweens.Kill(t, complete);
    }
}
