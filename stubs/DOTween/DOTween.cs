// Stand-in for DOTween (DG.Tweening): the DOTween class (To, Kill) and the list of playing tweens.
// The runner is made lazily and made again if it was destroyed (EngineLoop.Reset destroys it; the
// tweens of the old run are dropped then).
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

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, (a, b, p) => new Vector2(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p)), null);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, LerpVector3), null);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(getter, setter, endValue, duration, (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p)), null);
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

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (s_Runner == null)
            {
                s_Tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<DOTweenComponent>();
            }
            tween.target = target;
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                // Safe mode: a tween whose target throws (a null target, say) is killed with a warning.
                try
                {
                    tween.Update(deltaTime);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("DOTween safe mode: a tween's target threw, the tween is killed: " + e.Message);
                    tween.active = false;
                }
            }
            s_Tweens.RemoveAll(t => !t.active);
        }
    }
}
