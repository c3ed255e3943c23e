namespace RalbeVex.Public
{
    /// <summary>
    /// Stored as an int in notify_datas: 0 sends the message as written, 1 fills {0} with the
    /// current level's answer, 2 uses the flash-sale text ({0} hours, {1} "hour"/"hours").
    /// </summary>
    public enum NotifyMessageFormat
    {
        None,
        LevelAnswer,
        FlashSaleLeftTime
    }
}
