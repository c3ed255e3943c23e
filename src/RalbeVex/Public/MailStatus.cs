namespace RalbeVex.Public
{
    /// <summary>
    /// Unread is 0, so a mail loaded without a status is unread.
    /// </summary>
    public enum MailStatus
    {
        Unread,
        Readed
    }
}
