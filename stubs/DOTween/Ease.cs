// Small replacement of DOTween (DG.Tweening) written for this project: ease types and their formulas.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    // Robert Penner's easing equations; time and duration in seconds (the elastic period is in seconds).
    internal static class EaseMath
    {
        const double Pi = Math.PI;

        internal static float Evaluate(Ease ease, float time, float duration, float overshoot, float period)
        {
            if (duration <= 0f) return 1f;
            double t = time / duration;
            switch (ease)
            {
                case Ease.Linear: return (float)t;
                case Ease.InSine: return (float)(1 - Math.Cos(t * Pi / 2));
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Pi * t) - 1));
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0 ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    if (t <= 0) return 0f;
                    if (t >= 1) return 1f;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
                case Ease.InOutCirc:
                    return (float)(t < 0.5 ? (1 - Math.Sqrt(Math.Max(0, 1 - 4 * t * t))) / 2
                        : (Math.Sqrt(Math.Max(0, 1 - (2 * t - 2) * (2 * t - 2))) + 1) / 2);
                case Ease.InElastic: return Elastic(ease, time, duration, overshoot, period);
                case Ease.OutElastic: return Elastic(ease, time, duration, overshoot, period);
                case Ease.InOutElastic: return Elastic(ease, time, duration, overshoot, period);
                case Ease.InBack: return (float)(t * t * ((overshoot + 1) * t - overshoot));
                case Ease.OutBack:
                    {
                        double u = t - 1;
                        return (float)(u * u * ((overshoot + 1) * u + overshoot) + 1);
                    }
                case Ease.InOutBack:
                    {
                        double s = overshoot * 1.525, u = 2 * t;
                        if (u < 1) return (float)(0.5 * (u * u * ((s + 1) * u - s)));
                        u -= 2;
                        return (float)(0.5 * (u * u * ((s + 1) * u + s) + 2));
                    }
                case Ease.InBounce: return 1f - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5 ? (1f - Bounce(1 - 2 * t)) / 2f : (1f + Bounce(2 * t - 1)) / 2f;
                default: return Out(t, 2); // OutQuad, also for Unset
            }
        }

        static float In(double t, int n) => (float)Math.Pow(t, n);
        static float Out(double t, int n) => (float)(1 - Math.Pow(1 - t, n));
        static float InOut(double t, int n) => (float)(t < 0.5 ? Math.Pow(2, n - 1) * Math.Pow(t, n) : 1 - Math.Pow(2 - 2 * t, n) / 2);

        static float Bounce(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return (float)(n * t * t);
            if (t < 2 / d) { t -= 1.5 / d; return (float)(n * t * t + 0.75); }
            if (t < 2.5 / d) { t -= 2.25 / d; return (float)(n * t * t + 0.9375); }
            t -= 2.625 / d;
            return (float)(n * t * t + 0.984375);
        }

        // Amplitude below 1 is raised to 1; a period of 0 means 0.3 of the duration (0.45 for InOut).
        static float Elastic(Ease ease, double time, double d, double a, double p)
        {
            if (time <= 0) return 0f;
            bool inOut = ease == Ease.InOutElastic;
            double t = time / (inOut ? d * 0.5 : d);
            if (t >= (inOut ? 2 : 1)) return 1f;
            if (p <= 0) p = d * (inOut ? 0.45 : 0.3);
            double s;
            if (a < 1) { a = 1; s = p / 4; }
            else s = p / (2 * Pi) * Math.Asin(1 / a);
            if (ease == Ease.InElastic)
            {
                t -= 1;
                return (float)-(a * Math.Pow(2, 10 * t) * Math.Sin((t * d - s) * 2 * Pi / p));
            }
            if (ease == Ease.OutElastic) return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * 2 * Pi / p) + 1);
            t -= 1;
            if (t < 0) return (float)(-0.5 * (a * Math.Pow(2, 10 * t) * Math.Sin((t * d - s) * 2 * Pi / p)));
            return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * 2 * Pi / p) * 0.5 + 1);
        }
    }
}
