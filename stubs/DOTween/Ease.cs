// Stands in for DOTween's Ease and its EaseManager (DG.Tweening): the easing formulas the game uses, on 0..1.

namespace DG.Tweening
{
    public enum Ease
    {
        Linear, OutQuad, InOutQuart, InOutBack, Flash
    }

    public static class EaseManager
    {
        const float Overshoot = 1.70158f;

        // t: the fraction of the duration (0..1); the result is the fraction of the change.
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuart: if (t < 0.5f) return 8f * t * t * t * t; t -= 1f; return -8f * t * t * t * t + 1f;
                case Ease.InOutBack:
                    {
                        float o = Overshoot * 1.525f; t *= 2f;
                        if (t < 1f) return 0.5f * (t * t * ((o + 1f) * t - o));
                        t -= 2f; return 0.5f * (t * t * ((o + 1f) * t + o) + 2f);
                    }
                // Flash (DOTween's blinking curve) is taken as its plain curve: linear.
                case Ease.Flash: return t;
                default: return t;
            }
        }
    }
}
