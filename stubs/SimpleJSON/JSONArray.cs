// Stand-in for the game's fork of SimpleJSON: JSONArray, a JSON array. Reading past the end gives
// a JSONLazyCreator; writing past the end appends.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Keeps the items in a list; a null item is stored as a JSONNull, Add ignores its key, and
    /// Childs hands out a copy. Write puts each item on its own line one level deeper when a
    /// newline is given, and an empty array writes as [].
    /// </summary>
    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= m_List.Count)
                {
                    return new JSONLazyCreator(this, null);
                }
                return m_List[index];
            }
            set
            {
                if (index < 0 || index >= m_List.Count)
                {
                    Add(value);
                }
                else
                {
                    m_List[index] = value ?? new JSONNull();
                }
            }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string key, JSONNode item)
        {
            m_List.Add(item ?? new JSONNull());
        }

        public override IEnumerable<JSONNode> Childs
        {
            get { return new List<JSONNode>(m_List); }
        }

        // foreach over the array walks a copy, so the loop may change the array.
        public IEnumerator<JSONNode> GetEnumerator()
        {
            return new List<JSONNode>(m_List).GetEnumerator();
        }

        internal override void Write(StringBuilder sb, string indent, string newline, int depth, bool sortKeys)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteIndent(sb, indent, newline, depth + 1);
                m_List[i].Write(sb, indent, newline, depth + 1, sortKeys);
            }
            if (m_List.Count > 0)
            {
                WriteIndent(sb, indent, newline, depth);
            }
            sb.Append(']');
        }
    }
}
