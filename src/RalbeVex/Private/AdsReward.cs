namespace RalbeVex.Private
{
    /// <summary>
    /// Reward details a provider may attach to a finished rewarded video. The only provider passes
    /// none.
    /// </summary>
    public class AdsReward
    {
    }
}
