// Stands in for DOTween's Ease and its EaseManager (DG.Tweening): the standard easing formulas on 0..1.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public static class EaseManager
    {
        const float Overshoot = 1.70158f;
        const float PiOver2 = (float)(Math.PI / 2);
        const float TwoPi = (float)(Math.PI * 2);

        // t: the fraction of the duration (0..1); the result is the fraction of the change.
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return ease == Ease.INTERNAL_Zero ? 0f : 1f;
            double s;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
                case Ease.InOutQuart: if (t < 0.5f) return 8f * t * t * t * t; t -= 1f; return -8f * t * t * t * t + 1f;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint: if (t < 0.5f) return 16f * t * t * t * t * t; t -= 1f; return 16f * t * t * t * t * t + 1f;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 0.5f * (2f - (float)Math.Pow(2, -20 * t + 10));
                case Ease.InCirc: return -((float)Math.Sqrt(1 - t * t) - 1f);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1 - t * t);
                case Ease.InOutCirc: return t < 0.5f ? -0.5f * ((float)Math.Sqrt(1 - 4 * t * t) - 1f) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
                case Ease.InElastic: s = 0.3 / 4; t -= 1f; return -(float)(Math.Pow(2, 10 * t) * Math.Sin((t - s) * TwoPi / 0.3));
                case Ease.OutElastic: s = 0.3 / 4; return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - s) * TwoPi / 0.3) + 1);
                case Ease.InOutElastic:
                    s = 0.45 / 4; t = t * 2f - 1f;
                    if (t < 0) return -0.5f * (float)(Math.Pow(2, 10 * t) * Math.Sin((t - s) * TwoPi / 0.45));
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - s) * TwoPi / 0.45) * 0.5 + 1);
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.InOutBack:
                    {
                        float o = Overshoot * 1.525f; t *= 2f;
                        if (t < 1f) return 0.5f * (t * t * ((o + 1f) * t - o));
                        t -= 2f; return 0.5f * (t * t * ((o + 1f) * t + o) + 2f);
                    }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
                case Ease.INTERNAL_Zero: return 0f;
                // Flash eases (DOTween's blinking curves) are taken as their plain curve: linear, in, out, in-out quad.
                case Ease.Flash: return t;
                case Ease.InFlash: return t * t;
                case Ease.OutFlash: return -t * (t - 2f);
                case Ease.InOutFlash: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
