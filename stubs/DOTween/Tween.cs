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

    /// <summary>
    /// LoopType has no Incremental value, which DOTween's LoopType also has.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only two of DOTween's rotate modes are here: FastBeyond360 and WorldAxisAdd are missing, so
    /// only these two paths exist in Rotate.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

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
        readonly Action startup; // reads the start values, once, when the tween starts after its delay
        readonly Action<float> apply; // sets the value for an eased progress

        internal Tween(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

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
            startup?.Invoke();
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
            apply(eased);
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
        internal Tweener(object target, float duration, Action startup, Action<float> apply) : base(target, duration, startup, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        // Each setting is ignored on a null tween and returns the tween for chaining.
        static T With<T>(T t, Action<T> set) where T : Tween
        {
            // A killed tween still takes every setting here. DOTween ignores settings on a tween
            // that is no longer active.
            if (t != null) set(t);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => With(t, x => { x.ease = ease; x.curve = null; });
        public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude) where T : Tween =>
            With(t.SetEase(ease), x => x.overshoot = overshootOrAmplitude);
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween =>
            With(t.SetEase(ease, amplitude), x => x.period = period);
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween => With(t, x => x.curve = curve);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween => With(t, x =>
        {
            if (!x.started) { x.loops = loops < 0 ? -1 : Math.Max(1, loops); x.loopType = loopType; }
        });

        public static T SetDelay<T>(this T t, float delay) where T : Tween => With(t, x => { if (!x.started) x.delayLeft = Math.Max(0f, delay); });
        public static T SetTarget<T>(this T t, object target) where T : Tween => With(t, x => x.target = target);
        public static T SetId<T>(this T t, object id) where T : Tween => With(t, x => x.id = id);
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onUpdate = action);
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onStepComplete = action);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onComplete = action);
    }
}
