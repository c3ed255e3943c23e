namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A tutorial dialog that follows the player's play: CoreController calls OnClickRightWord
    /// each time a right word is found while it is open.
    /// </summary>
    public class AY_HandTutorDialogView : AY_DialogView
    {
        public virtual void OnClickRightWord() { }
    }
}
