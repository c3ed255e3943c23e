namespace RalbeVex.Public
{
    /// <summary>
    /// How a view wants the ad banner: hidden, shown, or shown only if it is already up.
    /// </summary>
    public enum ADBannerMode
    {
        hide,
        show,
        alreadyShownAndShow
    }
}
