// Stand-in for DOTween's core (DG.Tweening): tweens advanced once a frame on scaled time, with eases and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, InCubic, OutQuad, OutBack, OutBounce, OutCirc, OutElastic }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Func<float, float> curve = Curves.OutQuad;
        internal TweenCallback onComplete;
        internal bool playing = true;

        // Sets the value at eased progress t (0 = start, 1 = end).
        internal abstract void Apply(float t);

        // From(): the end value becomes the start, applied at once, and the current value the end.
        internal abstract void Flip();

        internal void Advance(float deltaTime)
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (target != null && unityTarget == null) { Stop(); return; }   // the target was destroyed
            elapsed += deltaTime;
            if (elapsed >= duration) Complete();
            else Apply(curve(elapsed / duration));
        }

        internal void Complete()
        {
            Apply(1f);
            Stop();
            if (onComplete != null) onComplete();
        }

        internal void Stop()
        {
            playing = false;
            Tweens.all.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    sealed class ValueTweener<T> : Tweener
    {
        T from;
        T to;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;

        internal ValueTweener(T from, T to, DOSetter<T> setter, Func<T, T, float, T> lerp)
        {
            this.from = from;
            this.to = to;
            this.setter = setter;
            this.lerp = lerp;
        }

        internal override void Apply(float t) { setter(lerp(from, to, t)); }

        internal override void Flip()
        {
            T start = to;
            to = from;
            from = start;
            Apply(0f);
        }
    }

    // The running tweens, advanced after each frame's Update; Engine.Clear drops them.
    static class Tweens
    {
        internal static readonly List<Tween> all = new List<Tween>();

        static Tweens()
        {
            Engine.onLateUpdate += () =>
            {
                foreach (Tween tween in all.ToArray())
                    if (tween.playing) tween.Advance(Time.deltaTime);
            };
            Engine.onClear += () =>
            {
                foreach (Tween tween in all) tween.playing = false;
                all.Clear();
            };
        }

        internal static Tweener Start<T>(object target, T from, T to, float duration, DOSetter<T> setter, Func<T, T, float, T> lerp)
        {
            Tweener tween = new ValueTweener<T>(from, to, setter, lerp);
            tween.target = target;
            tween.duration = duration;
            all.Add(tween);
            return tween;
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in all.ToArray())
            {
                if (!tween.playing || !ReferenceEquals(tween.target, target)) continue;
                count++;
                if (complete) tween.Complete();
                else tween.Stop();
            }
            return count;
        }

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        // Euler angles to turn to from `from` the short way round on each axis.
        internal static Vector3 Nearest(Vector3 from, Vector3 to)
        {
            return from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
        }
    }

    // Easing curves: progress 0..1 to eased progress (0 at 0, 1 at 1).
    static class Curves
    {
        internal static float Linear(float t) { return t; }
        internal static float InCubic(float t) { return t * t * t; }
        internal static float OutQuad(float t) { return 1f - (1f - t) * (1f - t); }
        internal static float OutCubic(float t) { return 1f - (1f - t) * (1f - t) * (1f - t); }
        internal static float OutExpo(float t) { return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t); }
        internal static float OutCirc(float t) { return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f)); }

        internal static float OutBack(float t)
        {
            const float s = 1.70158f;
            t -= 1f;
            return t * t * ((s + 1f) * t + s) + 1f;
        }

        internal static float OutElastic(float t)
        {
            if (t <= 0f || t >= 1f) return t;
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
        }

        internal static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        internal static Func<float, float> Of(Ease ease)
        {
            switch (ease)
            {
                case Ease.Linear: return Linear;
                case Ease.InCubic: return InCubic;
                case Ease.OutBack: return OutBack;
                case Ease.OutBounce: return OutBounce;
                case Ease.OutCirc: return OutCirc;
                case Ease.OutElastic: return OutElastic;
                default: return OutQuad;
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            // The getter is read once, here, as the tween is made, and that value becomes the
            // start; DOTween reads it when the tween first starts playing, so in this stub a
            // change made to the value before the first advance is overwritten by the old start
            // value.
            return Tweens.Start(null, getter(), endValue, duration, setter, Tweens.Lerp);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweens.Start(null, getter(), endValue, duration, setter, Tweens.Lerp);
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.playing; }

        public static void Kill(this Tween t)
        {
            if (t.playing) t.Stop();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.curve = Curves.Of(ease);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.Flip();
            return t;
        }
    }
}
