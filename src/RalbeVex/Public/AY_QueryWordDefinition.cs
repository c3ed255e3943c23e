namespace RalbeVex.Public
{
    /// <summary>
    /// The definitions of one pronunciation of a word (the phonetic text may be empty).
    /// </summary>
    public class AY_QueryWordDefinition
    {
        public string phonetic;
        public AY_WordDefinition[] wordDefinitions = new AY_WordDefinition[0];
    }
}
