namespace RalbeVex.Public
{
    /// <summary>
    /// Where a mail came from; each source has its own list in AY_MailDatas.
    /// </summary>
    public enum MailSource
    {
        Local,
        Remote,
        MonthCard,
        FBInvite
    }
}
