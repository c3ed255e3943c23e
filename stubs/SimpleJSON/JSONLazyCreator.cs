// Stand-in for the game's fork of SimpleJSON: what a missing key or index returns. It equals null
// and reads as "" / 0 / false / no children. The first assignment through it creates the node in
// its parent (a value, or a JSONClass for a string key, a JSONArray for an index); after that it
// forwards to the created node.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Created;

        // key null: the node is appended (a missing array index).
        public JSONLazyCreator(JSONNode node, string key)
        {
            m_Node = node;
            m_Key = key;
        }

        internal override bool IsNull { get { return m_Created == null; } }

        private void Set(JSONNode node)
        {
            m_Created = node;
            if (m_Key == null)
            {
                m_Node.Add(node);
            }
            else
            {
                m_Node.Add(m_Key, node);
            }
        }

        private JSONNode Container(bool isArray)
        {
            if (m_Created == null)
            {
                Set(isArray ? (JSONNode)new JSONArray() : new JSONClass());
            }
            return m_Created;
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (m_Created != null)
                {
                    return m_Created[index];
                }
                return new JSONLazyCreator(this, null);
            }
            set { Container(true)[index] = value; }
        }

        public override JSONNode this[string key]
        {
            get
            {
                if (m_Created != null)
                {
                    return m_Created[key];
                }
                return new JSONLazyCreator(this, key);
            }
            set { Container(false)[key] = value; }
        }

        public override void Add(JSONNode item)
        {
            Container(true).Add(item);
        }

        public override void Add(string key, JSONNode item)
        {
            Container(false).Add(key, item);
        }

        public override string Value
        {
            get { return m_Created != null ? m_Created.Value : ""; }
            set
            {
                if (m_Created != null)
                {
                    m_Created.Value = value;
                }
                else
                {
                    Set(new JSONData(value));
                }
            }
        }

        internal override void SetLiteral(string text)
        {
            if (m_Created != null)
            {
                m_Created.SetLiteral(text);
            }
            else
            {
                JSONData data = new JSONData(text);
                data.SetLiteral(text);
                Set(data);
            }
        }

        public override int Count { get { return m_Created != null ? m_Created.Count : 0; } }

        public override JSONNode Remove(string key) { return m_Created != null ? m_Created.Remove(key) : null; }

        public override IEnumerable<JSONNode> Childs
        {
            get { return m_Created != null ? m_Created.Childs : new JSONNode[0]; }
        }

        public override IEnumerable<string> Keys
        {
            get { return m_Created != null ? m_Created.Keys : new string[0]; }
        }

        public override JSONArray AsArray { get { return m_Created as JSONArray; } }

        internal override void Write(StringBuilder sb, string indent, string newline, int depth, bool sortKeys)
        {
            if (m_Created != null)
            {
                m_Created.Write(sb, indent, newline, depth, sortKeys);
            }
            else
            {
                sb.Append("null");
            }
        }
    }
}
