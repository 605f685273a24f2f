// Stand-in for DOTween's Ease: the ease curves the game uses, as formulas of progress 0..1.
using System;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InOutSine, OutSine, OutCirc, OutBack, InOutBack }

    static class Easing
    {
        const float Back = 1.70158f;
        const float InOutBackS = Back * 1.525f;

        /// <summary>Maps linear progress t (0..1) to eased progress; 0 gives 0 and 1 gives 1.
        /// OutQuad is the default ease of a tween.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1 - (1 - t) * (1 - t);
                case Ease.InOutSine:
                    return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.OutSine:
                    return MathF.Sin(MathF.PI * t / 2);
                case Ease.OutCirc:
                    return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutBack:
                {
                    // Overshoots past 1 near the end, then settles.
                    float u = t - 1;
                    return 1 + u * u * ((Back + 1) * u + Back);
                }
                case Ease.InOutBack:
                {
                    // Pulls back below 0 first, overshoots past 1 at the end.
                    if (t < 0.5f)
                    {
                        float u = 2 * t;
                        return u * u * ((InOutBackS + 1) * u - InOutBackS) / 2;
                    }
                    float v = 2 * t - 2;
                    return (v * v * ((InOutBackS + 1) * v + InOutBackS) + 2) / 2;
                }
                default:
                    return t;
            }
        }
    }
}
