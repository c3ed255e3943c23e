namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A component that AY_ViewAnim can play by clip name ("enter", "exit", "swing", ...).
    /// </summary>
    public interface IAY_AnimClip
    {
        void Play(string animName);
    }
}
