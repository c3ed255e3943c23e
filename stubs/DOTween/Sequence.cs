// Stand-in for DOTween (DG.Tweening): Sequence. The game only names the type.
namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal Sequence()
        {
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float p)
        {
        }
    }
}
