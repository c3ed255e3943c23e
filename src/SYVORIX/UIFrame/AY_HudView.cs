namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A view that stays over the screens (HUD layer), or the loading view (loading layer).
    /// </summary>
    public class AY_HudView : AY_UIView
    {
        // Sound the HUD plays for its own buttons.
        public string buttonClickAudio = "OnButtonClick";
    }
}
