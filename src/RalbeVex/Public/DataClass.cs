using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// One AY_Data category: the project layer read from a Resources text file, and the persistent
    /// layer of values the player's game has written. Either may be null.
    /// </summary>
    public class DataClass
    {
        public JSONNode projectJsonNode;
        public JSONNode persistentJsonNode;
    }
}
