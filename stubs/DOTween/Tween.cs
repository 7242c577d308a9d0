// Stand-in for DOTween's DG.Tweening core (not the real library): Tween, Tweener, Sequence, eases, loops and
// the tween manager that UnityEngine.PlayerLoop advances once a frame. Tweens are created paused; Play() starts
// them. Start values are captured when a tween really starts (after its delay), as DOTween does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these nine DOTween eases exist in this stub; DOTween also has others, such as InSine,
    /// OutCubic and OutElastic.
    /// </summary>
    public enum Ease { Linear = 1, InQuad = 5, OutQuad = 6, InOutQuad = 7, InCubic = 8, InOutCubic = 10, InQuart = 11, InBack = 26, OutBack = 27 }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStart, onUpdate, onComplete;

        /// <summary>
        /// In this stub, playing starts false and TweenManager.Step skips the tween until it is
        /// set; DOTween by default plays each new tween on its own.
        /// </summary>
        internal bool playing, killed, started, completed;
        internal Sequence parent;
        internal const float Eps = 1e-4f;
        internal float position;      // seconds since Play, delay included
        internal float startedDelay;

        internal bool Infinite { get { return loops < 0; } }
        internal float FullLength { get { return Infinite ? float.PositiveInfinity : duration * Math.Max(loops, 1); } }

        // captures start values
        internal abstract void Startup();
        // sets the tweened value for time e (seconds since the start, delay excluded)
        internal abstract void Evaluate(float e);

        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        // moves to 'pos' seconds since Play; returns true when the tween has completed
        internal bool Goto(float pos)
        {
            position = pos;
            if (!started)
            {
                if (position < delay - Eps) return false;
                Begin();
            }
            float e = Math.Max(0f, position - startedDelay);
            if (!Infinite && e >= FullLength - Eps)
            {
                Finish(FullLength);
                return true;
            }
            Evaluate(e);
            TweenManager.Call(onUpdate, this, "OnUpdate");
            return false;
        }

        // DOTween's Complete: to the end (for infinite loops the end of the current loop), OnComplete, killed
        internal void CompleteNow()
        {
            if (killed || completed) return;
            if (!started) Begin();
            float end = FullLength;
            if (Infinite)
            {
                float e = Math.Max(0f, position - startedDelay);
                end = duration <= 0f ? 0f : ((float)Math.Floor(e / duration) + 1f) * duration - 1e-5f;
            }
            CompleteChildren();
            Finish(end);
            killed = true;
        }

        // the start step: start values captured, OnStart
        void Begin()
        {
            started = true;
            startedDelay = delay;
            Startup();
            TweenManager.Call(onStart, this, "OnStart");
        }

        // the finish step: the value at 'end', OnUpdate, completed, OnComplete
        void Finish(float end)
        {
            Evaluate(end);
            TweenManager.Call(onUpdate, this, "OnUpdate");
            completed = true;
            TweenManager.Call(onComplete, this, "OnComplete");
        }

        internal virtual void CompleteChildren() { }

        // eased progress and loop index for time e
        internal void Progress(float e, out float t, out int loop)
        {
            if (duration <= 0f)
            {
                loop = Math.Max(loops, 1) - 1;
                t = 1f;
            }
            else
            {
                loop = (int)Math.Floor(e / duration);
                float local = e - loop * duration;
                if (!Infinite && loop >= loops) { loop = loops - 1; local = duration; }
                t = local / duration;
            }
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            t = Eases.Apply(ease, t);
        }
    }

    // A tween of one value between a start and an end.
    public class Tweener : Tween
    {
        internal Action startup;           // captures start values
        internal Action<float, int> apply; // eased progress, loop index
        internal Action from;              // makes it a FROM tween

        internal override void Startup() { startup?.Invoke(); }

        internal override void Evaluate(float e)
        {
            Progress(e, out float t, out int loop);
            apply(t, loopType == LoopType.Incremental ? loop : 0);
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        public Sequence() { ease = Ease.Linear; }

        internal void Add(Tween t)
        {
            TweenManager.Remove(t);
            t.parent = this;
            items.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.delay + (t.Infinite ? t.duration : t.FullLength);
        }

        internal override void Startup() { }

        int currentLoop;

        // children run one after another; a looping sequence (Restart) replays them from their start values
        internal override void Evaluate(float e)
        {
            int loop = 0;
            float local = e;
            if (duration > 0f)
            {
                loop = (int)Math.Floor(e / duration);
                if (!Infinite && loop >= Math.Max(loops, 1)) loop = Math.Max(loops, 1) - 1;
                local = Math.Min(e - loop * duration, duration);
            }
            if (loop != currentLoop)
            {
                currentLoop = loop;
                foreach (var item in items) item.Value.completed = false;
            }
            foreach (var item in items.ToArray())
            {
                Tween child = item.Value;
                if (child.completed || child.killed || local < item.Key - Eps) continue;
                child.Goto(Math.Max(0f, Math.Min(local - item.Key, child.delay + child.FullLength)));
            }
        }

        internal override void CompleteChildren()
        {
            foreach (var item in items) item.Value.CompleteNow();
        }

        internal bool ChildTargetGone()
        {
            foreach (var item in items)
            {
                if (item.Value.completed) continue;
                if (item.Value.TargetGone()) return true;
                if (item.Value is Sequence s && s.ChildTargetGone()) return true;
            }
            return false;
        }
    }

    internal static class Eases
    {
        const float S = 1.70158f;

        internal static float Apply(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((S + 1f) * u + S) + 1f; }
                default: return -t * (t - 2f);
            }
        }
    }

    // Every tween that isn't inside a Sequence; PlayerLoop.Step advances the playing ones.
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t) { tweens.Add(t); }
        internal static void Remove(Tween t) { tweens.Remove(t); }
        internal static void Clear() { tweens.Clear(); }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (!t.playing) continue;
                if (t.TargetGone() || (t is Sequence s && s.ChildTargetGone())) { t.killed = true; continue; }
                try
                {
                    if (t.Goto(t.position + dt)) t.killed = true;
                }
                catch (Exception ex)
                {
                    t.killed = true;
                    PlayerLoop.ReportException(ex, "tween on " + (t.target ?? "(no target)"));
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Call(TweenCallback callback, Tween t, string what)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                PlayerLoop.ReportException(ex, "tween " + what + " callback");
            }
        }

        internal static bool Matches(Tween t, Component c)
        {
            object target = t.target;
            return target != null && (ReferenceEquals(target, c) || ReferenceEquals(target, c.transform) || ReferenceEquals(target, c.gameObject));
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>
        /// Only the int overload of DOTween.To exists in this stub; DOTween also has overloads for
        /// float, Vector3, Color and other types.
        /// </summary>
        public static Tweener To(Core.DOGetter<int> getter, Core.DOSetter<int> setter, int endValue, float duration)
        {
            return Tweens.Make<int>(null, () => getter(), v => setter(v), endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));
        }
    }

    // Builds tweeners of one value.
    internal static class Tweens
    {
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> addRelative = null)
        {
            var tw = new Tweener { target = target, duration = duration };
            T start = default(T), end = endValue;
            bool fixedStart = false;
            tw.startup = () =>
            {
                if (fixedStart) return;
                start = get();
                if (addRelative != null) end = addRelative(start, endValue);
            };
            tw.apply = (t, loop) => set(lerp(start, end, loop + t));
            tw.from = () =>
            {
                T current = get();
                start = addRelative != null ? addRelative(current, endValue) : endValue;
                end = current;
                fixedStart = true;
                set(start);
            };
            TweenManager.Add(tw);
            return tw;
        }

        internal static Tweener Custom(object target, float duration, Action startup, Action<float, int> apply)
        {
            var tw = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            TweenManager.Add(tw);
            return tw;
        }
    }
}
