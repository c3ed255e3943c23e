namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Transition played by AY_TransitionEffect.Transit. SlideNone moves nothing but still takes
    /// its time.
    /// </summary>
    public enum AY_EffectType
    {
        None,
        SlideToLeft,
        SlideToRight,
        FadeIn,
        FadeOut,
        SlideNone
    }
}
