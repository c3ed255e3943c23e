namespace RalbeVex.Public
{
    /// <summary>
    /// The outcome of an AY_Dictionary query.
    /// </summary>
    public enum AY_QueryWordStatus
    {
        QuerySucceed,
        /// <summary>The dictionary has no such word.</summary>
        QueryWordEmpty,
        /// <summary>The dictionary could not be read.</summary>
        QueryFailed
    }
}
