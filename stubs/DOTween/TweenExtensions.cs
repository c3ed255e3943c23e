// Stand-in for DOTween (DG.Tweening): Kill on a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // With complete the tween first jumps to its end and calls OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }
    }
}
