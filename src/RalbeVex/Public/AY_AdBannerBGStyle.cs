namespace RalbeVex.Public
{
    /// <summary>
    /// Background style behind the ad banner, chosen per view.
    /// </summary>
    public enum AY_AdBannerBGStyle
    {
    }
}
