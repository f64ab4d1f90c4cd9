// Small replacement of DOTween (DG.Tweening) written for this project: tweens, their settings and callbacks.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delayLeft, elapsed;
        internal int loops = 1, doneLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f, period;
        internal AnimationCurve curve;
        internal TweenCallback onUpdate, onStepComplete, onComplete;
        internal bool active = true, started;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        // Reads the start values; called once, when the tween starts after its delay.
        internal abstract void Startup();

        // Sets the value for an eased progress; loopOffset counts the finished loops of an Incremental tween.
        internal abstract void Apply(float eased, int loopOffset);

        public bool IsActive() => active;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
        }

        // Jumps to the end and calls OnComplete; an endless tween is left as it is.
        public void Complete()
        {
            if (!active || loops < 0) return;
            if (!Begin()) return;
            Goto(duration * loops);
        }

        public float ElapsedPercentage(bool includeLoops = true)
        {
            if (duration <= 0f) return started ? 1f : 0f;
            if (includeLoops && loops > 0) return Math.Min(1f, elapsed / (duration * loops));
            if (loops > 0 && elapsed >= duration * loops) return 1f;
            return Math.Max(0f, Math.Min(1f, (elapsed - LoopAt(elapsed) * duration) / duration));
        }

        internal bool TargetGone() => target is UnityEngine.Object o && o == null;

        // Frame times summed in float fall a hair short of round values; this much counts as reached.
        const float Eps = 1e-5f;

        internal void Update(float dt)
        {
            if (!active) return;
            if (TargetGone()) { active = false; return; }
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > Eps) return;
                dt = Math.Max(0f, -delayLeft);
                delayLeft = 0f;
            }
            if (!Begin()) return;
            Goto(elapsed + dt);
        }

        bool Begin()
        {
            if (started) return true;
            if (TargetGone()) { active = false; return false; }
            started = true;
            delayLeft = 0f;
            Startup();
            return true;
        }

        bool Ended => loops > 0 && (duration <= 0f || elapsed >= duration * loops);

        int LoopAt(float time) => (int)Math.Floor(time / duration + Eps);

        void Goto(float to)
        {
            int before = doneLoops;
            if (loops > 0 && to >= duration * loops * (1f - Eps)) to = duration * loops;
            elapsed = to;
            int loop;
            float pos;
            if (duration <= 0f) { loop = Math.Max(0, loops - 1); pos = 1f; }
            else if (Ended) { loop = loops - 1; pos = 1f; }
            else
            {
                loop = LoopAt(elapsed);
                pos = Math.Max(0f, Math.Min(1f, (elapsed - loop * duration) / duration));
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = 1f - pos;
            float eased = curve != null ? curve.Evaluate(pos) : EaseMath.Evaluate(ease, pos * duration, duration, overshoot, period);
            Apply(eased, loopType == LoopType.Incremental ? loop : 0);
            onUpdate?.Invoke();
            if (duration <= 0f) doneLoops = loops > 0 ? loops : doneLoops;
            else doneLoops = Ended ? loops : LoopAt(elapsed);
            for (int i = before; i < doneLoops && active; i++) onStepComplete?.Invoke();
            if (active && Ended)
            {
                active = false;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float, int> apply;

        internal Tweener(object target, float duration, Action startup, Action<float, int> apply) : base(target, duration)
        {
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float eased, int loopOffset) => apply(eased, loopOffset);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.ease = ease; t.curve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude) where T : Tween
        {
            if (t != null) { t.ease = ease; t.curve = null; t.overshoot = overshootOrAmplitude; }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null) { t.ease = ease; t.curve = null; t.overshoot = amplitude; t.period = period; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            if (t != null) t.curve = curve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops < 0 ? -1 : Math.Max(1, loops); t.loopType = loopType; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delayLeft = Math.Max(0f, delay);
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null) t.id = id;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }
}
