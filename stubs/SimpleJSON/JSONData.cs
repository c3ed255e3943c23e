// Stand-in for the game's fork of SimpleJSON: JSONData, a value (text). Values made from a number
// or bool (new JSONData(5), AsInt = 5, an unquoted number in parsed text) are written unquoted;
// the text is kept as given, so a written tree parses back to the same values.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        private string m_Data;
        private bool m_Literal;

        public JSONData(string data)
        {
            m_Data = data;
        }

        public JSONData(int data)
        {
            SetLiteral(data.ToString(CultureInfo.InvariantCulture));
        }

        public override string Value
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
                m_Literal = false;
            }
        }

        internal override void SetLiteral(string text)
        {
            m_Data = text;
            m_Literal = true;
        }

        internal override void Write(StringBuilder sb, string indent, string newline, int depth, bool sortKeys)
        {
            if (m_Literal && JSONParser.IsLiteral(m_Data))
            {
                sb.Append(m_Data);
            }
            else
            {
                WriteString(sb, m_Data);
            }
        }
    }
}
