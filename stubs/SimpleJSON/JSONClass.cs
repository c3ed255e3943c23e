// Stand-in for the game's fork of SimpleJSON: JSONClass, a JSON object. Keys keep the order they
// were first added in (callers sign and match "first entry wins" in child order).
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private List<string> m_Keys = new List<string>();
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (aKey != null && m_Dict.TryGetValue(aKey, out node))
                {
                    return node;
                }
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count)
                {
                    return null;
                }
                return m_Dict[m_Keys[aIndex]];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count)
                {
                    return;
                }
                m_Dict[m_Keys[aIndex]] = value ?? new JSONNull();
            }
        }

        public override int Count { get { return m_Keys.Count; } }

        // A key already present keeps its place and takes the new value.
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
            {
                aKey = "";
            }
            if (!m_Dict.ContainsKey(aKey))
            {
                m_Keys.Add(aKey);
            }
            m_Dict[aKey] = aItem ?? new JSONNull();
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode node;
            if (aKey == null || !m_Dict.TryGetValue(aKey, out node))
            {
                return null;
            }
            m_Dict.Remove(aKey);
            m_Keys.Remove(aKey);
            return node;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Keys.Count)
            {
                return null;
            }
            return Remove(m_Keys[aIndex]);
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            foreach (string key in m_Keys)
            {
                if (ReferenceEquals(m_Dict[key], aNode))
                {
                    return Remove(key);
                }
            }
            return null;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                List<JSONNode> nodes = new List<JSONNode>();
                foreach (string key in m_Keys)
                {
                    nodes.Add(m_Dict[key]);
                }
                return nodes;
            }
        }

        public override IEnumerable<string> Keys
        {
            get { return new List<string>(m_Keys); }
        }

        public override IEnumerator GetEnumerator()
        {
            foreach (string key in new List<string>(m_Keys))
            {
                yield return new KeyValuePair<string, JSONNode>(key, m_Dict[key]);
            }
        }

        internal override void Write(StringBuilder sb, string indent, string newline, int depth, bool sortKeys)
        {
            List<string> keys = m_Keys;
            if (sortKeys)
            {
                keys = new List<string>(m_Keys);
                keys.Sort(string.CompareOrdinal);
            }
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteIndent(sb, indent, newline, depth + 1);
                WriteString(sb, keys[i]);
                sb.Append(newline == null ? ":" : " : ");
                m_Dict[keys[i]].Write(sb, indent, newline, depth + 1, sortKeys);
            }
            if (keys.Count > 0)
            {
                WriteIndent(sb, indent, newline, depth);
            }
            sb.Append('}');
        }
    }
}
