// Stand-in for the game's fork of SimpleJSON: JSONClass, a JSON object. Keys keep the order they
// were first added in (callers sign and match "first entry wins" in child order).
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private List<string> m_Keys = new List<string>();
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                if (key != null && m_Dict.TryGetValue(key, out node))
                {
                    return node;
                }
                return new JSONLazyCreator(this, key);
            }
            set { Add(key, value); }
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= m_Keys.Count)
                {
                    return null;
                }
                return m_Dict[m_Keys[index]];
            }
            set
            {
                if (index < 0 || index >= m_Keys.Count)
                {
                    return;
                }
                m_Dict[m_Keys[index]] = value ?? new JSONNull();
            }
        }

        public override int Count { get { return m_Keys.Count; } }

        // A key already present keeps its place and takes the new value.
        public override void Add(string key, JSONNode item)
        {
            if (key == null)
            {
                key = "";
            }
            if (!m_Dict.ContainsKey(key))
            {
                m_Keys.Add(key);
            }
            m_Dict[key] = item ?? new JSONNull();
        }

        public override JSONNode Remove(string key)
        {
            JSONNode node;
            if (key == null || !m_Dict.TryGetValue(key, out node))
            {
                return null;
            }
            m_Dict.Remove(key);
            m_Keys.Remove(key);
            return node;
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
