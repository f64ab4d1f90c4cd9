// Small replacement of DOTween (DG.Tweening) written for this project: ease types and their formulas.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Ease has fewer values than DOTween's Ease, which also has the Expo, Circ, Bounce and Flash
    /// families. Only the eases listed here can be chosen, and any other value reaching EaseMath
    /// gets OutQuad.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack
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
                case Ease.InElastic:
                case Ease.OutElastic:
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
                default: return Out(t, 2); // OutQuad, also for Unset
            }
        }

        static float In(double t, int n) => (float)Math.Pow(t, n);
        static float Out(double t, int n) => (float)(1 - Math.Pow(1 - t, n));
        static float InOut(double t, int n) => (float)(t < 0.5 ? Math.Pow(2, n - 1) * Math.Pow(t, n) : 1 - Math.Pow(2 - 2 * t, n) / 2);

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
