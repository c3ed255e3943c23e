// Stand-in for DOTween (DG.Tweening): the easing equations (Robert Penner's) for the eases the game
// uses, and AnimationCurve eases evaluated over the curve's own time span as DOTween does.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class EaseFunctions
    {
        // t runs 0..1; the result is the eased position (0 at start, 1 at end; a curve may overshoot).
        public static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null)
            {
                float length = curve.length > 0 ? curve.keys[curve.length - 1].time : 1f;
                return curve.Evaluate(t * length);
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.InOutCubic:
                    if (t < 0.5f)
                    {
                        return 4f * t * t * t;
                    }
                    float f = -2f * t + 2f;
                    return 1f - f * f * f / 2f;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
