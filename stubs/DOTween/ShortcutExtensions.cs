// Small replacement of DOTween (DG.Tweening) written for this project: the shortcut tweens on components and materials.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) => Vec3(t, () => t.position, v => t.position = v, end, duration);
        public static Tweener DOMoveY(this Transform t, float end, float duration) => Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, end, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => Vec3(t, () => t.localPosition, v => t.localPosition = v, end, duration);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float end, float duration) => Float(t, () => t.localPosition.z, z => { var p = t.localPosition; p.z = z; t.localPosition = p; }, end, duration);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => Vec3(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static Tweener DOScaleY(this Transform t, float end, float duration) => Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, end, duration);
        public static Tweener DOScaleZ(this Transform t, float end, float duration) => Float(t, () => t.localScale.z, z => { var s = t.localScale; s.z = z; t.localScale = s; }, end, duration);
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, false, end, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, true, end, duration, mode);

        // Swings around the start rotation with decaying strength; elasticity (0..1) scales the swings to the other side.
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Quaternion q0 = Quaternion.identity;
            float el = Mathf.Clamp01(elasticity);
            // Here vibrato is the number of half swings over the whole tween, whatever its
            // duration, and each swing follows a decaying sine of the eased progress. DOTween
            // instead makes about vibrato times duration swings through a set of key rotations.
            int vib = Math.Max(1, vibrato);
            return Add(t, duration, () => q0 = t.localRotation, e =>
            {
                float s = e >= 1f ? 0f : (float)Math.Sin(e * vib * Math.PI) * (1f - e);
                if (s < 0f) s *= el;
                t.localRotation = q0 * Quaternion.Euler(punch * s);
            });
        }

        // Random shake around the start scale through vibrato points, back to the start at the end.
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // Vibrato is the number of key points over the whole tween here, so a longer duration
            // only slows the same shake. DOTween makes about vibrato times duration of them.
            int count = Math.Max(2, vibrato);
            var keys = new Vector3[count + 1];
            // The shake is seeded from the incremented DOTween.shakeSeed, not from
            // UnityEngine.Random as in DOTween. Randomness here only blends alternating sides with
            // uniform noise, while DOTween turns each shake direction by a random angle of up to
            // that many degrees.
            var rnd = new System.Random(++DOTween.shakeSeed);
            float mix = Mathf.Clamp(randomness, 0f, 180f) / 180f;
            for (int i = 1; i < count; i++)
            {
                float side = i % 2 == 1 ? 1f : -1f, fade = fadeOut ? 1f - (float)i / count : 1f;
                Func<float> r = () => ((1f - mix) * side + mix * (float)(rnd.NextDouble() * 2 - 1)) * fade;
                keys[i] = new Vector3(strength.x * r(), strength.y * r(), strength.z * r());
            }
            Vector3 s0 = Vector3.zero;
            return Add(t, duration, () => s0 = t.localScale, e =>
            {
                float k = Mathf.Clamp01(e) * count;
                int i = Math.Min(count - 1, (int)k);
                t.localScale = s0 + Lerp.Of(keys[i], keys[i + 1], k - i);
            });
        }

        // Blendable: each tween adds only its own increment, so tweens running together add up.
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 by, float duration)
        {
            Vector3 done = Vector3.zero;
            return Add(t, duration, () => done = Vector3.zero, e =>
            {
                Vector3 want = by * e;
                t.localPosition = t.localPosition + (want - done);
                done = want;
            });
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 by, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 done = Vector3.zero;
            return Add(t, duration, () => done = Vector3.zero, e =>
            {
                Vector3 want = by * e;
                Quaternion step = Quaternion.Euler(want) * Quaternion.Inverse(Quaternion.Euler(done));
                t.localRotation = mode == RotateMode.LocalAxisAdd ? t.localRotation * step : step * t.localRotation;
                done = want;
            });
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) => Vec2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) => Float(t, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, end, duration);

        // UI, renderers, light, audio
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) => Float(g, () => g.alpha, a => g.alpha = a, end, duration);
        public static Tweener DOFade(this Graphic g, float end, float duration) => Float(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, duration);
        public static Tweener DOFillAmount(this Image i, float end, float duration) => Float(i, () => i.fillAmount, f => i.fillAmount = f, Mathf.Clamp01(end), duration);
        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) => Col(r, () => r.color, c => r.color = c, end, duration);
        public static Tweener DOIntensity(this Light l, float end, float duration) => Float(l, () => l.intensity, v => l.intensity = v, end, duration);
        public static Tweener DOFade(this AudioSource s, float end, float duration) => Float(s, () => s.volume, v => s.volume = v, Mathf.Clamp01(end), duration);
        public static Tweener DOFade(this Material m, float end, string property, float duration) => Float(m, () => m.GetColor(property).a, a => { var c = m.GetColor(property); c.a = a; m.SetColor(property, c); }, end, duration);

        // Kill the tweens whose target is this object; returns how many.
        public static int DOKill(this Component target, bool complete = false) => DOTween.KillWhere(target, false, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.KillWhere(target, false, complete);

        static Tweener Add(object target, float duration, Action startup, Action<float> apply) => DOTween.Add(new Tweener(target, duration, startup, apply));

        // A tween from the value read at its start to the end value.
        static Tweener From<T>(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            T start = default;
            return Add(target, duration, () => start = get(), e => set(lerp(start, end, e)));
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) => From(target, get, set, Lerp.Of, end, duration);
        internal static Tweener Col(object target, Func<Color> get, Action<Color> set, Color end, float duration) => From(target, get, set, Lerp.Of, end, duration);
        static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) => From(target, get, set, Lerp.Of, end, duration);
        static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) => From(target, get, set, Lerp.Of, end, duration);

        // Fast: each axis the short way round from the start angles; LocalAxisAdd adds the rotation in local axes.
        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 e0 = Vector3.zero, diff = Vector3.zero;
            Quaternion q0 = Quaternion.identity;
            return Add(t, duration, () =>
            {
                if (mode == RotateMode.LocalAxisAdd)
                {
                    q0 = local ? t.localRotation : t.rotation;
                    return;
                }
                e0 = local ? t.localEulerAngles : t.eulerAngles;
                diff = end - e0;
                diff = new Vector3(Short(diff.x), Short(diff.y), Short(diff.z));
            }, k =>
            {
                if (mode == RotateMode.LocalAxisAdd)
                {
                    if (local) t.localRotation = q0 * Quaternion.Euler(end * k);
                    else t.rotation = q0 * Quaternion.Euler(end * k);
                }
                else if (local) t.localEulerAngles = e0 + diff * k;
                else t.eulerAngles = e0 + diff * k;
            });
        }

        static float Short(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }
    }
}
