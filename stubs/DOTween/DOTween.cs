// Stand-in for DOTween (DG.Tweening): the DOTween class (To, Kill, PlayingTweens) and the list of playing tweens.
// The first tween makes the runner that steps them all each frame.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static DOTweenComponent s_Runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p), null);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, p) => (int)System.Math.Round(a + (b - a) * p)), null);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped), null);
        }

        // A virtual tween: calls setter with values from fromValue to endValue.
        public static Tweener To(DOSetter<float> setter, float fromValue, float endValue, float duration)
        {
            return To(() => fromValue, setter, endValue, duration);
        }

        // Kills the tweens whose id or target is targetOrId; with complete they first jump to their
        // end and call OnComplete. Returns how many were killed.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.active && (Equals(targetOrId, tween.id) || ReferenceEquals(targetOrId, tween.target)))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            s_Tweens.RemoveAll(t => !t.active);
            return count;
        }

        // The tweens playing now, or null when none is.
        public static List<Tween> PlayingTweens()
        {
            List<Tween> playing = s_Tweens.FindAll(t => t.active);
            return playing.Count > 0 ? playing : null;
        }

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (ReferenceEquals(s_Runner, null))
            {
                s_Runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            tween.target = target;
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                // A tween whose target throws (a destroyed one, say) ends with a warning; the others go on.
                try
                {
                    tween.Update(deltaTime);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("A tween's target failed, so the tween ends: " + e.Message);
                    tween.active = false;
                }
            }
            s_Tweens.RemoveAll(t => !t.active);
        }
    }
}
