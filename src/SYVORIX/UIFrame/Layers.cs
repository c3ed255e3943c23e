namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Base sorting orders for LayerManager.PopupToLayer, which adds tag * 10 + 1. The tutorial
    /// overlay dialog (Overlay, tag 1) sorts above the screen, the elements a tutorial lights
    /// (ScreenTutorial, tags 0 to 2) above that overlay but below the board's 120/130, and
    /// effects above all of them.
    /// </summary>
    public enum Layers
    {
        Overlay = 40,
        ScreenTutorial = 70,
        Effect = 200
    }
}
