/*
 * Easing for transitions: InSine starts slow, OutSine ends slow.
 */
namespace SYVORIX.UIFrame
{
    public enum AY_EffectEase
    {
        Linear,
        InSine,
        OutSine
    }
}
