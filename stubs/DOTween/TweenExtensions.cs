// Stand-in for DOTween (DG.Tweening): Kill and Loops on a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // With complete the tween first jumps to its end and calls OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }

        // The loops it plays; -1 for ever.
        public static int Loops(this Tween t)
        {
            return t.loops;
        }
    }
}
