namespace RalbeVex.Public
{
    /// <summary>
    /// One sense of a word: its part of speech and what it means.
    /// </summary>
    public class AY_WordDefinition
    {
        public string partOfSpeech;
        public string wordDefinition;
    }
}
