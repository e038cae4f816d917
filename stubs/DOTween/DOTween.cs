// Stand-in for DOTween (DG.Tweening): tweens and sequences that interpolate on the engine's frame loop.
// A hidden runner object (created on first use) advances every live tween by Time.deltaTime in its Update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InExpo, OutExpo, InOutExpo, InBack, OutBack }
    public enum PathType { CatmullRom }
    public enum PathMode { Ignore }

    public static class DOTween
    {
        public static void Init() { TweenRunner.Get(); }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenRunner.Add(s);
            return s;
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay, delayLeft, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal bool started, killed;
        internal Sequence owner;
        public float easeOvershootOrAmplitude = 1.70158f;

        internal abstract float Length { get; }
        internal virtual void Begin() { }
        internal abstract void Render(float from, float to);

        public void Kill() { killed = true; }

        internal bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        // Moves the tween dt seconds on (delay first); true once it has completed or been killed.
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (TargetDestroyed()) { killed = true; return true; }
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 1e-6f) return false;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            if (!started) { started = true; Begin(); }
            float before = elapsed;
            elapsed = Math.Min(elapsed + dt, Length);
            if (elapsed >= Length - 1e-5f) elapsed = Length;
            Render(before, elapsed);
            if (killed) return true;
            if (elapsed < Length) return false;
            killed = true;
            if (onComplete != null) onComplete();
            return true;
        }

        internal static float Evaluate(Ease ease, float t, float s)
        {
            const float HalfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return -t * (t - 2f);
            }
        }
    }

    // One value animated from its start (read when the tween starts) to its end; apply gets the eased progress.
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.begin = begin;
            this.apply = apply;
        }

        internal override float Length { get { return duration; } }
        internal override void Begin() { begin(); }

        internal override void Render(float from, float to)
        {
            float t = duration > 0f ? to / duration : 1f;
            apply(Evaluate(ease, t, easeOvershootOrAmplitude));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public Action callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float cursor, lastStart;

        internal override float Length
        {
            get
            {
                float end = cursor;
                foreach (Item i in items)
                    if (i.tween != null) end = Math.Max(end, i.start + i.tween.delay + i.tween.Length);
                return end;
            }
        }

        public Sequence Append(Tween t) { lastStart = cursor; Add(cursor, t); cursor = Math.Max(cursor, lastStart + t.delay + t.Length); return this; }
        public Sequence Join(Tween t) { Add(lastStart, t); cursor = Math.Max(cursor, lastStart + t.delay + t.Length); return this; }
        public Sequence AppendInterval(float interval) { cursor += interval; return this; }
        public Sequence AppendCallback(Action callback) { items.Add(new Item { start = cursor, callback = callback }); return this; }
        public float Duration() { return Length; }

        void Add(float start, Tween t)
        {
            t.owner = this;
            items.Add(new Item { start = start, tween = t });
        }

        // Callbacks fire and nested tweens advance in start order over the slice of time [from, to].
        internal override void Render(float from, float to)
        {
            bool end = to >= Length;
            foreach (Item i in items.OrderBy(x => x.start).ToArray())
            {
                if (killed) return;
                if (to < i.start && !end) break;
                if (i.callback != null)
                {
                    if (!i.fired) { i.fired = true; i.callback(); }
                }
                else if (!i.tween.killed)
                {
                    i.tween.Advance(end ? float.PositiveInfinity : to - Math.Max(from, i.start));
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        // Tweens play from creation; Play only keeps the call chain.
        public static T Play<T>(this T t) where T : Tween { return t; }

        // For `yield return` in a coroutine: waits while the tween is alive.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new TweenWait(t); }

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween tween;
            public TweenWait(Tween tween) { this.tween = tween; }
            public override bool keepWaiting { get { return !tween.killed; } }
        }
    }

    // The hidden object that runs the frame loop for every top-level tween.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static TweenRunner Get()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            return instance;
        }

        internal static void Add(Tween t) { Get().tweens.Add(t); }

        internal static int Kill(object target)
        {
            if (instance == null) return 0;
            int n = 0;
            foreach (Tween t in instance.tweens)
                if (!t.killed && t.owner == null && ReferenceEquals(t.target, target)) { t.killed = true; n++; }
            return n;
        }

        void Update()
        {
            ExceptionDispatchInfo first = null;
            foreach (Tween t in tweens.ToArray())
            {
                bool done = true;
                try { done = t.owner != null || t.Advance(Time.deltaTime); }
                catch (Exception e) { t.killed = true; if (first == null) first = ExceptionDispatchInfo.Capture(e); }
                if (done) tweens.Remove(t);
            }
            if (first != null) first.Throw();
        }
    }
}

// The game imports this namespace of DOTween's but calls nothing in it.
namespace DG.Tweening.Core.Easing
{
    public static class EaseManager { }
}

namespace DG.Tweening.Core
{
    public static class DOTweenComponent { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}
