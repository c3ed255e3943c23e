namespace RalbeVex.Public
{
    /// <summary>
    /// Background style behind the ad banner, chosen per view. No styles are named yet, so every
    /// view uses the default.
    /// </summary>
    public enum AY_AdBannerBGStyle
    {
    }
}
