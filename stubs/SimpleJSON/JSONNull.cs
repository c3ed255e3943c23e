// Stand-in for the game's fork of SimpleJSON: a JSON null (parsed `null`, or a null string
// assigned). It equals null like a missing key, reads as "", and is written as null.

namespace SimpleJSON
{
    public class JSONNull : JSONNode
    {
        internal override bool IsNull { get { return true; } }
    }
}
