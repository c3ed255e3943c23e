namespace RalbeVex.Private
{
    /// <summary>
    /// Ad kinds a provider supports, combined as flags: 7 is all three.
    /// </summary>
    [System.Flags]
    public enum AdType
    {
        BANNER = 1,
        INTERSTITIAL = 2,
        REWARD_VIDEO = 4
    }
}
