// Small replacement of DOTween (DG.Tweening) written for this project: the static entry point and the tween runner.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new();
        static DOTweenRunner runner;
        internal static int shakeSeed;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            ShortcutExtensions.Float(null, () => getter(), v => setter(v), endValue, duration);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            ShortcutExtensions.Col(null, () => getter(), v => setter(v), endValue, duration);

        // Kills the tweens whose target or id is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false) => KillWhere(targetOrId, true, complete);

        internal static int KillWhere(object key, bool matchId, bool complete)
        {
            EnsureRunner();
            if (key == null) return 0;
            var hits = tweens.FindAll(t => t.active && (ReferenceEquals(t.target, key) || (matchId && t.id != null && t.id.Equals(key))));
            Exception error = null;
            foreach (var t in hits) Guard(t, () => t.Kill(complete), ref error);
            tweens.RemoveAll(t => !t.active);
            Rethrow(error);
            return hits.Count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            EnsureRunner();
            tweens.Add(tween);
            return tween;
        }

        // A runner destroyed by the host (Engine.Reset) takes its tweens with it.
        static void EnsureRunner()
        {
            if (runner != null) return;
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
            shakeSeed = 0;
            runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
        }

        internal static void Tick(DOTweenRunner from, float dt)
        {
            if (!ReferenceEquals(from, runner)) return;
            Exception error = null;
            foreach (var t in tweens.ToArray()) if (t.active) Guard(t, () => t.Update(dt), ref error);
            tweens.RemoveAll(t => !t.active);
            Rethrow(error);
        }

        // A failing tween is killed and the others go on; the first error is passed on once the update
        // is done (a tween whose target has gone is dropped silently before it can fail).
        static void Guard(Tween t, Action step, ref Exception error)
        {
            try { step(); }
            catch (Exception ex)
            {
                t.active = false;
                if (error == null) error = ex;
                else Debug.LogException(ex);
            }
        }

        static void Rethrow(Exception error)
        {
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Tick(this, Time.deltaTime);
    }

    internal static class Lerp
    {
        internal static float Of(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 Of(Vector2 a, Vector2 b, float t) => new Vector2(Of(a.x, b.x, t), Of(a.y, b.y, t));
        internal static Vector3 Of(Vector3 a, Vector3 b, float t) => new Vector3(Of(a.x, b.x, t), Of(a.y, b.y, t), Of(a.z, b.z, t));
        internal static Color Of(Color a, Color b, float t) => new Color(Of(a.r, b.r, t), Of(a.g, b.g, t), Of(a.b, b.b, t), Of(a.a, b.a, t));
    }
}
