// Stand-in for DOTween: the easing curves, computed from their formulas.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        /// <summary>Back eases overshoot by this much, as in DOTween.</summary>
        private const float Overshoot = 1.70158f;

        /// <summary>
        /// The eased fraction for a time fraction in [0, 1]: 0 at 0 and exactly 1 at 1, in between
        /// possibly outside [0, 1] (Back).
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            double x = t;
            double u = 1.0 - x;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return (float)(1.0 - Math.Cos(x * Math.PI / 2.0));
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1.0) / 2.0);
                case Ease.OutQuad:
                    return (float)(1.0 - u * u);
                case Ease.InCubic:
                    return (float)(x * x * x);
                case Ease.OutCubic:
                    return (float)(1.0 - u * u * u);
                case Ease.InQuart:
                    return (float)(x * x * x * x);
                case Ease.OutQuint:
                    return (float)(1.0 - Math.Pow(u, 5));
                case Ease.InOutQuint:
                    return (float)(x < 0.5 ? 16.0 * Math.Pow(x, 5) : 1.0 - Math.Pow(2.0 * u, 5) / 2.0);
                case Ease.InExpo:
                    return (float)Math.Pow(2.0, 10.0 * x - 10.0);
                case Ease.OutExpo:
                    return (float)(1.0 - Math.Pow(2.0, -10.0 * x));
                case Ease.InCirc:
                    return (float)(1.0 - Math.Sqrt(1.0 - x * x));
                case Ease.InOutCirc:
                    return (float)(x < 0.5
                        ? (1.0 - Math.Sqrt(1.0 - 4.0 * x * x)) / 2.0
                        : (Math.Sqrt(1.0 - 4.0 * u * u) + 1.0) / 2.0);
                case Ease.InBack:
                    return (float)((Overshoot + 1.0) * x * x * x - Overshoot * x * x);
                case Ease.OutBack:
                    return (float)(1.0 - (Overshoot + 1.0) * u * u * u + Overshoot * u * u);
                // An ease value with no case here comes out linear in this stub, whereas DOTween's
                // own evaluator falls back to OutQuad.
                default:
                    return t;
            }
        }
    }
}
