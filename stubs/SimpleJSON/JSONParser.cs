// Stand-in for the game's fork of SimpleJSON: the text reader behind JSONNode.Parse.
// Lenient mode (the default) also takes unquoted keys and values and trailing commas, as the
// game's literals use them; strict mode takes standard JSON only. Both throw FormatException on
// text they cannot read.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    internal class JSONParser
    {
        private readonly string m_Text;
        private readonly bool m_Strict;
        private int m_Pos;

        private JSONParser(string text, bool strict)
        {
            m_Text = text;
            m_Strict = strict;
        }

        public static JSONNode Parse(string text, bool strict)
        {
            JSONParser parser = new JSONParser(text ?? "", strict);
            parser.SkipSpace();
            if (parser.m_Pos >= parser.m_Text.Length)
            {
                if (strict)
                {
                    throw parser.Error("empty text");
                }
                return null;
            }
            JSONNode node = parser.ReadValue();
            parser.SkipSpace();
            if (parser.m_Pos < parser.m_Text.Length)
            {
                throw parser.Error("unexpected text after the value");
            }
            return node;
        }

        // A number (JSON grammar) or true/false: written without quotes.
        public static bool IsLiteral(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            if (s == "true" || s == "false")
            {
                return true;
            }
            int i = 0;
            if (s[i] == '-')
            {
                i++;
            }
            if (i >= s.Length || !IsDigit(s[i]))
            {
                return false;
            }
            if (s[i] == '0' && i + 1 < s.Length && IsDigit(s[i + 1]))
            {
                return false;
            }
            while (i < s.Length && IsDigit(s[i]))
            {
                i++;
            }
            if (i < s.Length && s[i] == '.')
            {
                i++;
                if (i >= s.Length || !IsDigit(s[i]))
                {
                    return false;
                }
                while (i < s.Length && IsDigit(s[i]))
                {
                    i++;
                }
            }
            if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
            {
                i++;
                if (i < s.Length && (s[i] == '+' || s[i] == '-'))
                {
                    i++;
                }
                if (i >= s.Length || !IsDigit(s[i]))
                {
                    return false;
                }
                while (i < s.Length && IsDigit(s[i]))
                {
                    i++;
                }
            }
            return i == s.Length;
        }

        private static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        private FormatException Error(string what)
        {
            return new FormatException("JSON Parse: " + what + " at position " + m_Pos);
        }

        private void SkipSpace()
        {
            while (m_Pos < m_Text.Length && char.IsWhiteSpace(m_Text[m_Pos]))
            {
                m_Pos++;
            }
        }

        private JSONNode ReadValue()
        {
            SkipSpace();
            if (m_Pos >= m_Text.Length)
            {
                throw Error("unexpected end of text");
            }
            char c = m_Text[m_Pos];
            if (c == '{')
            {
                return ReadObject();
            }
            if (c == '[')
            {
                return ReadArray();
            }
            if (c == '"')
            {
                return new JSONData(ReadString());
            }
            string token = ReadToken();
            if (token == "null")
            {
                return new JSONNull();
            }
            if (IsLiteral(token))
            {
                JSONData data = new JSONData(token);
                data.SetLiteral(token);
                return data;
            }
            if (m_Strict || token.Length == 0)
            {
                throw Error("unexpected '" + (token.Length == 0 ? c.ToString() : token) + "'");
            }
            return new JSONData(token);
        }

        private JSONNode ReadObject()
        {
            JSONClass node = new JSONClass();
            m_Pos++;
            SkipSpace();
            if (Peek() == '}')
            {
                m_Pos++;
                return node;
            }
            while (true)
            {
                SkipSpace();
                if (!m_Strict && Peek() == '}')
                {
                    m_Pos++;
                    return node;
                }
                string key;
                if (Peek() == '"')
                {
                    key = ReadString();
                }
                else if (m_Strict)
                {
                    throw Error("expected a quoted key");
                }
                else
                {
                    key = ReadToken();
                    if (key.Length == 0)
                    {
                        throw Error("expected a key");
                    }
                }
                SkipSpace();
                if (Peek() != ':')
                {
                    throw Error("expected ':'");
                }
                m_Pos++;
                node.Add(key, ReadValue());
                SkipSpace();
                char c = Peek();
                m_Pos++;
                if (c == '}')
                {
                    return node;
                }
                if (c != ',')
                {
                    m_Pos--;
                    throw Error("expected ',' or '}'");
                }
            }
        }

        private JSONNode ReadArray()
        {
            JSONArray node = new JSONArray();
            m_Pos++;
            SkipSpace();
            if (Peek() == ']')
            {
                m_Pos++;
                return node;
            }
            while (true)
            {
                SkipSpace();
                if (!m_Strict && Peek() == ']')
                {
                    m_Pos++;
                    return node;
                }
                node.Add(ReadValue());
                SkipSpace();
                char c = Peek();
                m_Pos++;
                if (c == ']')
                {
                    return node;
                }
                if (c != ',')
                {
                    m_Pos--;
                    throw Error("expected ',' or ']'");
                }
            }
        }

        private char Peek()
        {
            return m_Pos < m_Text.Length ? m_Text[m_Pos] : '\0';
        }

        // An unquoted key or value: everything up to the next , : } ] or line end, trimmed.
        private string ReadToken()
        {
            int start = m_Pos;
            while (m_Pos < m_Text.Length)
            {
                char c = m_Text[m_Pos];
                if (c == ',' || c == ':' || c == '}' || c == ']' || c == '{' || c == '[' || c == '"' || c == '\n' || c == '\r')
                {
                    break;
                }
                m_Pos++;
            }
            return m_Text.Substring(start, m_Pos - start).Trim();
        }

        private string ReadString()
        {
            StringBuilder sb = new StringBuilder();
            m_Pos++;
            while (true)
            {
                if (m_Pos >= m_Text.Length)
                {
                    throw Error("unterminated string");
                }
                char c = m_Text[m_Pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    if (m_Strict && c < ' ')
                    {
                        throw Error("control character in string");
                    }
                    sb.Append(c);
                    continue;
                }
                if (m_Pos >= m_Text.Length)
                {
                    throw Error("unterminated string");
                }
                char e = m_Text[m_Pos++];
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (m_Pos + 4 > m_Text.Length
                            || !int.TryParse(m_Text.Substring(m_Pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        {
                            throw Error("bad \\u escape");
                        }
                        sb.Append((char)code);
                        m_Pos += 4;
                        break;
                    default:
                        if (m_Strict)
                        {
                            throw Error("bad escape");
                        }
                        sb.Append(e);
                        break;
                }
            }
        }
    }
}
