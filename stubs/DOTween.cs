/*
 * Small working replacement of the DOTween tween library, with only what src/ calls. Tweens move
 * their targets once a frame (Engine.Frame calls Tick), take their start value when they start,
 * and stop when their target is destroyed. Sequences place tweens and callbacks on one timeline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist here, where DOTween has many more; a tween with no ease set uses
    /// OutQuad, which is also DOTween's default.
    /// </summary>
    public enum Ease { OutQuad, OutBack, InBack, InOutBack }
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, elapsed;
        internal bool started;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        bool relative;
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly UnityEngine.Object target;
        Vector3 from, to;

        internal Tween() { }

        internal Tween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, UnityEngine.Object target)
        {
            this.getter = getter;
            this.setter = setter;
            to = endValue;
            this.duration = duration;
            this.target = target;
            DOTween.active.Add(this);
        }

        public Tween SetRelative()
        {
            relative = true;
            return this;
        }

        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// Gives the length of one loop, whereas DOTween's Duration counts all loops unless told
        /// otherwise.
        /// </summary>
        public float Duration() => duration;

        // True once the object it moves is destroyed.
        internal virtual bool Dead => target is object && target == null;

        internal virtual void Begin()
        {
            from = getter();
            if (relative) { to = from + to; }
        }

        // t runs from 0 to 1 over one loop.
        internal virtual void Goto(float t) => setter(Vector3.LerpUnclamped(from, to, Eval(t)));

        float Eval(float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) { return 0.5f * t * t * ((s2 + 1) * t - s2); }
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        // Moves on by dt; false once the tween has finished or is killed.
        internal bool Advance(float dt)
        {
            if (Dead) { return false; }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            float total = loops < 0 ? float.PositiveInfinity : duration * loops;
            int loop = Math.Min((int)(elapsed / duration), loops < 0 ? int.MaxValue : loops - 1);
            float t = Math.Min(1, elapsed / duration - loop);
            Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            return elapsed < total;
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> tweens = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float lastAppended;
        int fired;

        public Sequence Append(Tween t)
        {
            lastAppended = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t) => Insert(lastAppended, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            tweens.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add((duration, callback));
            return this;
        }

        public Sequence Play() => this;

        internal override bool Dead => tweens.Exists(t => t.tween.Dead);

        internal override void Begin() { }

        internal override void Goto(float t)
        {
            float now = t * duration;
            foreach ((float at, Tween tween) in tweens)
            {
                if (now < at && !tween.started) { continue; }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Begin();
                }
                tween.Goto(Math.Clamp((now - at) / tween.duration, 0, 1));
            }
            while (fired < callbacks.Count && now >= callbacks[fired].at) { callbacks[fired++].callback(); }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        /// <summary>
        /// Ignores all of its arguments, whereas DOTween's Init applies them as its settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Tween To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => new Tween(getter, setter, endValue, duration, null);

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            active.Add(s);
            return s;
        }

        internal static void Tick(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (!t.Advance(dt)) { active.Remove(t); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration) => new Tween(() => t.position, v => t.position = v, endValue, duration, t);
        public static Tween DOMoveX(this Transform t, float endValue, float duration) => new Tween(() => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(endValue, 0, 0), duration, t);
        public static Tween DOMoveY(this Transform t, float endValue, float duration) => new Tween(() => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), new Vector3(0, endValue, 0), duration, t);
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration) => new Tween(() => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, t);
        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) => new Tween(() => t.localScale, v => t.localScale = v, endValue, duration, t);
        public static Tween DOScaleY(this Transform t, float endValue, float duration) => new Tween(() => t.localScale, v => t.localScale = new Vector3(t.localScale.x, v.y, t.localScale.z), new Vector3(0, endValue, 0), duration, t);
    }
}
