namespace RalbeVex.Public
{
    /// <summary>
    /// The definitions of one pronunciation of a word.
    /// </summary>
    public class AY_QueryWordDefinition
    {
        public AY_WordDefinition[] wordDefinitions = new AY_WordDefinition[0];
    }
}
