// Stand-in for DOTween's DG.Tweening extension methods (not the real library): Play/Complete, the tween
// settings (SetDelay, SetEase, SetLoops, From, callbacks, Sequence.Append/AppendInterval), the Transform
// shortcuts (DOScale, DOMove*, DOLocalMove*, DORotate, DOLocalRotate, DOPunch*, DOJump, DOPath, DOKill,
// DOComplete) and the UI/Sprite modules (DOFade, DOFillAmount, DOAnchorPos).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && t.parent == null) t.playing = true;
            return t;
        }

        public static void Complete(this Tween t)
        {
            if (t != null && t.parent == null) t.CompleteNow();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null && !t.killed && t.parent == null && t != s) s.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        // jump to the end value now and tween back to the current value
        public static Tweener From(this Tweener t)
        {
            if (!t.started) t.from?.Invoke();
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started) t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Vector3.LerpUnclamped(a, b, t); }
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        /// <summary>
        /// The snapping argument is ignored here, whereas DOTween rounds the tweened values to
        /// whole numbers when it is true. The same holds for every snapping parameter in this file.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        // DOMoveX/Y and DOLocalMoveX/Y: one axis (x, or y if 'y') of the position (the local one if 'local')
        static Tweener MoveAxis(Transform target, bool local, bool y, float endValue, float duration)
        {
            Func<Vector3> get = () => local ? target.localPosition : target.position;
            return Tweens.Make(target, () => y ? get().y : get().x, v =>
            {
                Vector3 p = get();
                if (y) p.y = v; else p.x = v;
                if (local) target.localPosition = p; else target.position = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, false, false, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, false, true, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, true, false, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, true, true, endValue, duration);
        }

        // Fast: to the given angles the short way; the other modes add the vector to the current angles
        static Func<Vector3, Vector3, Vector3> RotationEnd(RotateMode mode)
        {
            if (mode == RotateMode.Fast)
                return (s, e) => new Vector3(s.x + DeltaAngle(s.x, e.x), s.y + DeltaAngle(s.y, e.y), s.z + DeltaAngle(s.z, e.z));
            return (s, by) => s + by;
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.Make(target, () => target.WorldEulerRaw, v => target.eulerAngles = v, endValue, duration, Lerp, RotationEnd(mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.Make(target, () => target.localEulerValue, v => target.localEulerAngles = v, endValue, duration, Lerp, RotationEnd(mode));
        }

        // oscillates around the start value and settles back on it
        static float Punch(float t, int vibrato, float elasticity)
        {
            if (t >= 1f) return 0f;
            float s = (float)Math.Sin(t * Math.PI * Math.Max(vibrato, 1));
            if (s < 0f) s *= elasticity;
            return s * (1f - t);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            return Tweens.Custom(target, duration, () => start = target.localScale,
                (t, loop) => target.localScale = start + punch * Punch(t, vibrato, elasticity));
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return Tweens.Custom(target, duration, () => start = target.localPosition,
                (t, loop) => target.localPosition = start + punch * Punch(t, vibrato, elasticity));
        }

        static Sequence Jump(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var seq = DOTween.Sequence();
            seq.target = target;
            int jumps = Math.Max(numJumps, 1);
            Vector3 start = Vector3.zero;
            Tweener move = Tweens.Custom(target, duration, () => start = get(), (t, loop) =>
            {
                Vector3 p = Lerp(start, endValue, t);
                float q = t >= 1f ? 1f : t * jumps - (float)Math.Floor(t * jumps);
                p.y += jumpPower * 4f * q * (1f - q);
                set(p);
            });
            move.ease = Ease.Linear;
            seq.Add(move);
            return seq;
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration);
        }

        // straight lines from the current position through the waypoints, at an even speed
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so a CatmullRom path
            // still runs as straight segments here. DOTween, by contrast, curves through the
            // waypoints.
            var points = new List<Vector3>();
            var lengths = new List<float>();
            return Tweens.Custom(target, duration, () =>
            {
                points.Clear();
                lengths.Clear();
                points.Add(target.position);
                points.AddRange(path);
                float total = 0f;
                lengths.Add(0f);
                for (int i = 1; i < points.Count; i++) lengths.Add(total += Vector3.Distance(points[i - 1], points[i]));
            }, (t, loop) =>
            {
                float total = lengths[lengths.Count - 1];
                if (points.Count == 1 || total <= 0f) { target.position = points[points.Count - 1]; return; }
                float d = t * total;
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < d) i++;
                float seg = lengths[i] - lengths[i - 1];
                target.position = Lerp(points[i - 1], points[i], seg <= 0f ? 1f : (d - lengths[i - 1]) / seg);
            });
        }

        // kills every tween whose target is this component or its transform/gameObject
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray())
            {
                if (t.killed || !TweenManager.Matches(t, target)) continue;
                if (complete) t.CompleteNow();
                t.killed = true;
                n++;
            }
            TweenManager.tweens.RemoveAll(t => t.killed);
            return n;
        }

        /// <summary>
        /// withCallbacks is ignored here. DOTween uses it for Sequences, to decide whether their
        /// internal callbacks fire on completion.
        /// </summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray())
            {
                if (t.killed || !TweenManager.Matches(t, target)) continue;
                t.CompleteNow();
                n++;
            }
            TweenManager.tweens.RemoveAll(t => t.killed);
            return n;
        }
    }

    public static class DOTweenModuleUI
    {
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, t) => new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t)));
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Make(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, Vector3.LerpUnclamped);
        }

        // DOFade's one body: the alpha of a color
        internal static Tweener Fade(Component target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return Tweens.Make(target, () => get().a, v => { var c = get(); c.a = v; set(c); }, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return Tweens.Make(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTweenModuleUI.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
