using System;
using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Plays the transition between two views and then calls back. The animation runs on the
    /// view manager, so it goes on while the views change.
    /// </summary>
    public static class AY_TransitionEffect
    {
        /// <summary>
        /// Plays args["effect"] (an AY_EffectType) for args["time"] seconds with args["easetype"]
        /// (an AY_EffectEase) or args["easecurve"] (an AnimationCurve), on `from` leaving when
        /// target is 1, on `to` entering when it is 2. Fades go between alpha 0 and 1; slides move
        /// the view by its width (SlideToLeft enters from the right and leaves to the left).
        /// Then calls onComplete(onCompleteParam).
        /// </summary>
        public static void Transit(GameObject from, GameObject to, int target, Hashtable args, Action<object> onComplete, object onCompleteParam = null)
        {
            AY_EffectType effect = args.ContainsKey("effect") ? (AY_EffectType)args["effect"] : AY_EffectType.None;
            float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 0f;
            AY_EffectEase ease = args.ContainsKey("easetype") ? (AY_EffectEase)args["easetype"] : AY_EffectEase.Linear;
            AnimationCurve curve = args["easecurve"] as AnimationCurve;
            bool entering = target == 2;
            GameObject go = entering ? to : from;

            Action<float> apply = null;
            if (effect == AY_EffectType.FadeIn || effect == AY_EffectType.FadeOut)
            {
                CanvasGroup group = go.GetComponent<CanvasGroup>();
                if (group == null)
                {
                    group = go.AddComponent<CanvasGroup>();
                }
                float fromAlpha = effect == AY_EffectType.FadeIn ? 0f : 1f;
                apply = (float t) =>
                {
                    group.alpha = Mathf.Lerp(fromAlpha, 1f - fromAlpha, t);
                };
            }
            else if (effect == AY_EffectType.SlideToLeft || effect == AY_EffectType.SlideToRight)
            {
                RectTransform rt = go.transform as RectTransform;
                Vector2 rest = rt.anchoredPosition;
                float width = rt.rect.width;
                // SlideToLeft moves leftwards: in from the right, or out to the left.
                float dir = effect == AY_EffectType.SlideToLeft ? -1f : 1f;
                Vector2 start = entering ? rest - new Vector2(dir * width, 0f) : rest;
                Vector2 end = entering ? rest : rest + new Vector2(dir * width, 0f);
                apply = (float t) =>
                {
                    rt.anchoredPosition = Vector2.Lerp(start, end, t);
                };
            }
            AY_ViewManager.main.StartCoroutine(Run(time, ease, curve, apply, () =>
            {
                onComplete(onCompleteParam);
            }));
        }

        /// <summary>
        /// Plays the AY_ViewAnim animations named by args["exitanim"] on `from` and
        /// args["enteranim"] on `to`, then calls onComplete(onCompleteParam). When sequential,
        /// the enter animation starts as the exit one ends, overlapping it by
        /// args["blendingtime"] seconds; otherwise both start together.
        /// </summary>
        public static void TransitWithViewAnim(GameObject from, GameObject to, bool sequential, Hashtable args, Action<object> onComplete, object onCompleteParam = null)
        {
            float exitTime = 0f;
            if (from != null && args.ContainsKey("exitanim"))
            {
                AY_ViewAnim exitAnim = from.GetComponent<AY_ViewAnim>();
                if (exitAnim != null)
                {
                    exitAnim.Play(args["exitanim"].ToString());
                    exitTime = exitAnim.runningInfo.timeline.duration;
                }
            }
            float enterDelay = 0f;
            if (sequential)
            {
                float blending = args.ContainsKey("blendingtime") ? Convert.ToSingle(args["blendingtime"]) : 0f;
                enterDelay = Mathf.Max(0f, exitTime - blending);
            }
            AY_ViewManager.main.StartCoroutine(RunViewAnims(to, args, enterDelay, exitTime, () =>
            {
                onComplete(onCompleteParam);
            }));
        }

        private static IEnumerator RunViewAnims(GameObject to, Hashtable args, float enterDelay, float exitTime, Action done)
        {
            if (enterDelay > 0f)
            {
                yield return new WaitForSeconds(enterDelay);
            }
            float enterTime = 0f;
            if (to != null && args.ContainsKey("enteranim"))
            {
                AY_ViewAnim enterAnim = to.GetComponent<AY_ViewAnim>();
                if (enterAnim != null)
                {
                    enterAnim.Play(args["enteranim"].ToString());
                    enterTime = enterAnim.runningInfo.timeline.duration;
                }
            }
            float rest = Mathf.Max(enterTime, exitTime - enterDelay);
            if (rest > 0f)
            {
                yield return new WaitForSeconds(rest);
            }
            done();
        }

        private static IEnumerator Run(float time, AY_EffectEase ease, AnimationCurve curve, Action<float> apply, Action done)
        {
            for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
            {
                if (apply != null)
                {
                    apply(Ease(elapsed / time, ease, curve));
                }
                yield return null;
            }
            if (apply != null)
            {
                apply(1f);
            }
            done();
        }

        private static float Ease(float t, AY_EffectEase ease, AnimationCurve curve)
        {
            if (curve != null && curve.length > 0)
            {
                return curve.Evaluate(t);
            }
            switch (ease)
            {
                case AY_EffectEase.InSine:
                    return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
                case AY_EffectEase.OutSine:
                    return Mathf.Sin(t * Mathf.PI * 0.5f);
                default:
                    return t;
            }
        }
    }
}
