// Stand-in for DOTween (DG.Tweening): the Ease and LoopType enums, with the members the game uses
// (OutQuad is DOTween's default ease).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        InOutCubic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }
}
