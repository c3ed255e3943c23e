// Stand-in for the game's fork of SimpleJSON: JSONArray, a JSON array. Reading past the end gives
// a JSONLazyCreator; writing past the end appends.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                {
                    return new JSONLazyCreator(this, null);
                }
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                {
                    Add(value);
                }
                else
                {
                    m_List[aIndex] = value ?? new JSONNull();
                }
            }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem ?? new JSONNull());
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count)
            {
                return null;
            }
            JSONNode node = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return node;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            int index = m_List.FindIndex(n => ReferenceEquals(n, aNode));
            return index < 0 ? null : Remove(index);
        }

        public override IEnumerable<JSONNode> Childs
        {
            get { return new List<JSONNode>(m_List); }
        }

        public override IEnumerator GetEnumerator()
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
