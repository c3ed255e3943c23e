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

        // aKey null: the node is appended (a missing array index).
        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        internal override bool IsNull { get { return m_Created == null; } }

        private void Set(JSONNode aVal)
        {
            m_Created = aVal;
            if (m_Key == null)
            {
                m_Node.Add(aVal);
            }
            else
            {
                m_Node.Add(m_Key, aVal);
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

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (m_Created != null)
                {
                    return m_Created[aIndex];
                }
                return new JSONLazyCreator(this, null);
            }
            set { Container(true)[aIndex] = value; }
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (m_Created != null)
                {
                    return m_Created[aKey];
                }
                return new JSONLazyCreator(this, aKey);
            }
            set { Container(false)[aKey] = value; }
        }

        public override void Add(JSONNode aItem)
        {
            Container(true).Add(aItem);
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            Container(false).Add(aKey, aItem);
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

        internal override void SetLiteral(string aText)
        {
            if (m_Created != null)
            {
                m_Created.SetLiteral(aText);
            }
            else
            {
                JSONData data = new JSONData(aText);
                data.SetLiteral(aText);
                Set(data);
            }
        }

        public override int Count { get { return m_Created != null ? m_Created.Count : 0; } }

        public override JSONNode Remove(string aKey) { return m_Created != null ? m_Created.Remove(aKey) : null; }

        public override JSONNode Remove(int aIndex) { return m_Created != null ? m_Created.Remove(aIndex) : null; }

        public override JSONNode Remove(JSONNode aNode) { return m_Created != null ? m_Created.Remove(aNode) : aNode; }

        public override IEnumerable<JSONNode> Childs
        {
            get { return m_Created != null ? m_Created.Childs : new JSONNode[0]; }
        }

        public override IEnumerable<string> Keys
        {
            get { return m_Created != null ? m_Created.Keys : new string[0]; }
        }

        public override JSONArray AsArray { get { return m_Created as JSONArray; } }

        public override JSONClass AsObject { get { return m_Created as JSONClass; } }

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
