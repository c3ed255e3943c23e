namespace RalbeVex.Public
{
    /// <summary>
    /// The answer to an AY_Dictionary query: its status and, on success, the word's definitions
    /// grouped by pronunciation.
    /// </summary>
    public class AY_QueryWordDetail
    {
        public AY_QueryWordStatus queryWordStatus;
        public AY_QueryWordDefinition[] queryWordDefinitions = new AY_QueryWordDefinition[0];
    }
}
