namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Backdrop under modal dialogs: a plain colour (SolidColorOverlay), or the blurred background,
    /// with (BlurZoomOut) or without (Blur) the screen layer zooming out (BlurZoomOutOverlay).
    /// </summary>
    public enum ModalOverlayType
    {
        SolidColor,
        Blur,
        BlurZoomOut
    }
}
