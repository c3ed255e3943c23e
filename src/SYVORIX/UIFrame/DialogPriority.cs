namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Queue order for AY_ViewManager.AddDialog: a smaller value is shown earlier.
    /// </summary>
    public enum DialogPriority
    {
        First = 1,
        Second = 2,
        Third = 3,
        Four = 4
    }
}
