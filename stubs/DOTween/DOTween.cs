// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases, loops and callbacks, advanced once per frame by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InOutBack }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started, complete, killed;

        internal virtual bool Dead => false;
        internal virtual void Startup() { }
        internal abstract void Render(float position);
        internal float FullDuration => loops < 0 ? duration : duration * loops;

        /// <summary>Moves the tween to a total elapsed time (loops included) and calls onComplete on reaching its end.</summary>
        internal void Goto(float to)
        {
            if (killed || complete) return;
            if (Dead) { killed = true; return; }
            if (!started) { started = true; Startup(); }
            elapsed = to;
            complete = loops >= 0 && to >= FullDuration - 1e-4f;
            int n = complete ? loops - 1 : duration > 0 ? (int)(to / duration) : 0;
            float pos = complete ? duration : Math.Max(to - n * duration, 0);
            if (loopType == LoopType.Yoyo && n % 2 == 1) pos = duration - pos;
            Render(pos);
            if (complete) onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal UnityEngine.Object target;
        internal Func<Action<float>> setup;
        Action<float> apply;

        internal override bool Dead => target == null;
        internal override void Startup() => apply = setup();
        internal override void Render(float position) => apply(EaseManager.Evaluate(ease, position, duration));
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> items = new List<Item>();

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(new Item { at = duration, tween = t });
            duration += t.FullDuration;
            return this;
        }
        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        /// <summary>
        /// This stub ignores the sequence's own ease and hands raw time to its items, unlike
        /// DOTween, which eases a sequence's whole timeline when SetEase is applied to it.
        /// </summary>
        internal override void Render(float position)
        {
            foreach (var i in items)
            {
                if (i.done || i.at > position) continue;
                if (i.callback != null) { i.done = true; i.callback(); continue; }
                i.tween.Goto(position - i.at);
                if (i.tween.killed) { killed = true; return; }
                i.done = i.tween.complete;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (!hooked) { hooked = true; Engine.AfterUpdate += Update; }
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!tweens.Contains(t)) continue;
                try { t.Goto(t.elapsed + Time.deltaTime); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
                if (t.killed || t.complete) tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && t.loops >= 0) t.Goto(t.FullDuration);
            t.killed = true;
            DOTween.tweens.Remove(t);
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float Overshoot = 1.70158f * 1.525f;

        public static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0) return 1;
            float t = time / duration;
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((Overshoot + 1) * t - Overshoot));
                    t -= 2;
                    return 0.5f * (t * t * ((Overshoot + 1) * t + Overshoot) + 2);
                default: return t;
            }
        }
    }
}
