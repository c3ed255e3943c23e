/// <summary>
/// taskrecorder keys written by the task and daily reward flow.
/// </summary>
public static class TaskConstants
{
    /// <summary>
    /// The same key GameApp writes when a multiplied daily bonus arrives by notification.
    /// </summary>
    public const string lastDailyRewardMultipleDate = "LastDailyRewardMultipleDate";
}
