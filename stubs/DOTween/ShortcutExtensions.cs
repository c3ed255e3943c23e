// Stand-in for DOTween (DG.Tweening) and its UI module: the shortcuts on Transform, CanvasGroup,
// Graphic, Image and Material, and DOKill. Each tween's target is the object it was called on, so
// DOKill and DOTween.Kill(target) find it, and it dies with that object.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOLocalMove, DOLocalMoveX and DOLocalMoveY also take an optional snapping
        /// argument. These stubs have none, so they never round to whole values.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration), target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Turns each Euler angle the short way round to endValue.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DORotate also takes a RotateMode argument. This stub has none and always
            // takes the short way described above.
            TweenerCore<Vector3> tween = new TweenerCore<Vector3>(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration,
                (a, b, p) => new Vector3(a.x + DeltaAngle(a.x, b.x) * p, a.y + DeltaAngle(a.y, b.y) * p, a.z + DeltaAngle(a.z, b.z) * p));
            return DOTween.Add(tween, target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration), target);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ((Graphic)target).DOFade(endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return On(DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration), target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener On(Tweener tween, object target)
        {
            tween.target = target;
            return tween;
        }

        private static float DeltaAngle(float current, float target)
        {
            float delta = (target - current) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
