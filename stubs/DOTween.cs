// Stand-in for DOTween (DG.Tweening): tweens, sequences and delayed calls, advanced by the engine stand-in each
// frame on scaled time, or on unscaled time after SetUpdate(true).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InBack,
        OutBack,
        OutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled;
        internal bool started;
        internal bool killed;
        internal TweenCallback onComplete;

        internal float Total => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal virtual void Begin()
        {
        }

        /// <summary>Puts the target where it is at this many seconds after the delay, inside one loop.</summary>
        internal abstract void Apply(float time, int loop);

        /// <summary>Moves to elapsed; true when done.</summary>
        internal bool Seek(float time)
        {
            elapsed = time;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            float local = elapsed - delay;
            if (duration <= 0)
            {
                Apply(0, 0);
                return true;
            }
            int loop = (int)Math.Floor(local / duration + 1e-6);
            if (loops >= 0 && loop >= loops)
            {
                Apply(duration, loops - 1);
                return true;
            }
            Apply(Math.Max(0, local - loop * duration), loop);
            return false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        internal Vector3 from;
        internal Vector3 to;
        internal bool fromSet;
        internal Func<float, Vector3> shake;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.to = to;
            this.duration = duration;
        }

        internal void MakeFrom()
        {
            Vector3 current = getter();
            from = to;
            to = current;
            fromSet = true;
            setter(from);
        }

        internal override void Begin()
        {
            if (!fromSet)
            {
                from = getter();
            }
        }

        internal override void Apply(float time, int loop)
        {
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }
            Vector3 v = Vector3.Lerp(from, to, Evaluate(ease, t));
            if (shake != null)
            {
                v = t >= 1 ? from : from + shake(t);
            }
            setter(v);
        }
    }

    public class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
        readonly HashSet<Tween> completed = new HashSet<Tween>();
        int currentLoop = -1;

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            items.Add((t, duration));
            duration += t.Total;
            return this;
        }

        /// <summary>
        /// The sequence's own time reaches its tweens unchanged, so its ease and a Yoyo loop type
        /// have no effect here and each loop replays forward. DOTween eases a Sequence's whole
        /// timeline and plays its Yoyo loops backward.
        /// </summary>
        internal override void Apply(float time, int loop)
        {
            if (loop != currentLoop)
            {
                currentLoop = loop;
                completed.Clear();
            }
            foreach (var (tween, at) in items)
            {
                if (time >= at)
                {
                    tween.Seek(Math.Min(time - at, tween.Total));
                    if (time - at >= tween.Total && completed.Add(tween))
                    {
                        tween.onComplete?.Invoke();
                    }
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static int Kill(object target, bool complete = false)
        {
            List<Tween> found = active.Where(t => t.target == target).ToList();
            foreach (Tween t in found)
            {
                t.Kill(complete);
            }
            return found.Count;
        }

        /// <summary>
        /// Only the list is emptied, and the dropped tweens keep killed false and get no
        /// OnComplete, so a later Kill(true) on one still seeks it to its end and calls OnComplete.
        /// In DOTween, a tween killed by KillAll is dead, and Kill on it does nothing.
        /// </summary>
        public static void KillAll() => active.Clear();

        internal static void Step(float scaled, float unscaled)
        {
            foreach (Tween t in active.ToList())
            {
                if (t.killed || !active.Contains(t))
                {
                    continue;
                }
                bool done;
                try
                {
                    done = t.Seek(t.elapsed + (t.unscaled ? unscaled : scaled));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (done)
                {
                    active.Remove(t);
                    t.killed = true;
                    try
                    {
                        t.onComplete?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = DOTween.Add(new Tweener(null, () => Vector3.zero, v => { }, Vector3.zero, 0));
            t.delay = delay;
            t.unscaled = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        /// <summary>Stops the tween without its OnComplete; a null tween is left alone.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            t.killed = true;
            DOTween.active.Remove(t);
            if (complete)
            {
                t.Seek(t.Total);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float d) =>
            DOTween.Add(new Tweener(target, get, set, to, d));

        static Tweener MakeFloat(object target, Func<float> get, Action<float> set, float to, float d) =>
            Make(target, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(to, 0, 0), d);

        public static Tweener DOScale(this Transform t, Vector3 to, float d) =>
            Make(t, () => t.localScale, v => t.localScale = v, to, d);

        public static Tweener DOMove(this Transform t, Vector3 to, float d) =>
            Make(t, () => t.position, v => t.position = v, to, d);

        public static Tweener DOLocalMoveY(this Transform t, float to, float d) =>
            MakeFloat(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), to, d);

        /// <summary>
        /// Euler angles are lerped one component at a time, so a turn from 10 to 350 degrees goes
        /// 340 degrees the long way. DOTween's default RotateMode.Fast takes the shortest way.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float d) =>
            Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, to, d);

        /// <summary>Random offsets up to strength, shrinking over the duration; ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // vibrato, randomness, snapping and fadeOut are ignored here. Each frame takes a fresh
            // random x and y offset of up to strength, which shrinks linearly to zero. DOTween
            // uses vibrato as the number of shakes and keeps full strength when fadeOut is false.
            Tweener tw = Make(t, () => t.position, v => t.position = v, t.position, duration);
            tw.shake = k => new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * (strength * (1 - k));
            return tw;
        }

        public static Tweener DOFade(this CanvasGroup g, float to, float d) =>
            MakeFloat(g, () => g.alpha, a => g.alpha = a, to, d);

        public static Tweener DOFade(this Graphic g, float to, float d) =>
            MakeFloat(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), to, d);

        public static Tweener DOFade(this TMP_Text g, float to, float d) =>
            MakeFloat(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), to, d);

        public static Tweener DOAnchorPosY(this RectTransform t, float to, float d) =>
            MakeFloat(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), to, d);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 to, float d) =>
            Make(t, () => t.sizeDelta, v => t.sizeDelta = v, to, d);

        public static Tweener DOFieldOfView(this Camera c, float to, float d) =>
            MakeFloat(c, () => c.fieldOfView, f => c.fieldOfView = f, to, d);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
