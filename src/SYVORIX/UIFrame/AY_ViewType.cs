namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The layer a view is shown on; also the prefix of its cache key ("Dialog-ShopDialog").
    /// </summary>
    public enum AY_ViewType
    {
        Screen,
        Dialog,
        Hud,
        Loading,
        Message
    }
}
