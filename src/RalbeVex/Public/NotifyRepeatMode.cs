namespace RalbeVex.Public
{
    /// <summary>
    /// Stored as an int in notify_datas: 0 fires once, 1 repeats every day, 2 every 30 days.
    /// </summary>
    public enum NotifyRepeatMode
    {
        None,
        Daily,
        Monthly
    }
}
