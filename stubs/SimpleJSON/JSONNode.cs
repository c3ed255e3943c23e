// Stand-in for the game's fork of SimpleJSON (JSONNode, the base of the tree), written from the
// game's callers.
// A missing key or index reads as a JSONLazyCreator: it equals null, reads as "" / 0 / false,
// and assigning through it creates the node in its parent ("a"["b"] = x creates "a" as a class).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[int index] { get { return null; } set { } }

        public virtual JSONNode this[string key] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string key, JSONNode item) { }

        public virtual void Add(JSONNode item)
        {
            Add("", item);
        }

        public virtual JSONNode Remove(string key) { return null; }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual IEnumerable<string> Keys { get { yield break; } }

        // Writes a number or true/false; JSONData keeps it unquoted when written.
        internal virtual void SetLiteral(string text)
        {
            Value = text;
        }

        public virtual int AsInt
        {
            get
            {
                int v;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                {
                    return v;
                }
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return (int)d;
                }
                return 0;
            }
            set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    return v;
                }
                return 0f;
            }
            set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    return v;
                }
                return 0.0;
            }
            set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
        }

        // "true"/"false" in any case; otherwise a number other than 0 is true; anything else false.
        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                {
                    return v;
                }
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d != 0.0;
                }
                return false;
            }
            set { SetLiteral(value ? "true" : "false"); }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        // Compact JSON text.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, null, null, 0, false);
            return sb.ToString();
        }

        // Indented JSON text, one level of nesting per indent.
        public virtual string ToString(string indent)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, indent ?? "", "\n", 0, false);
            return sb.ToString();
        }

        // Indented JSON text with the keys of every object in ordinal order.
        public virtual string ToPrettySortString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, "  ", "\n", 0, true);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb, string indent, string newline, int depth, bool sortKeys)
        {
            sb.Append("null");
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            if (s != null)
            {
                foreach (char c in s)
                {
                    switch (c)
                    {
                        case '"': sb.Append("\\\""); break;
                        case '\\': sb.Append("\\\\"); break;
                        case '\n': sb.Append("\\n"); break;
                        case '\r': sb.Append("\\r"); break;
                        case '\t': sb.Append("\\t"); break;
                        case '\b': sb.Append("\\b"); break;
                        case '\f': sb.Append("\\f"); break;
                        default:
                            if (c < ' ')
                            {
                                sb.Append("\\u").Append(((int)c).ToString("x4"));
                            }
                            else
                            {
                                sb.Append(c);
                            }
                            break;
                    }
                }
            }
            sb.Append('"');
        }

        internal static void WriteIndent(StringBuilder sb, string indent, string newline, int depth)
        {
            if (newline == null)
            {
                return;
            }
            sb.Append(newline);
            for (int i = 0; i < depth; i++)
            {
                sb.Append(indent);
            }
        }

        /// <summary>
        /// Lenient parse, for the game's own data and literals: keys and values may be unquoted
        /// (`{ v1 : "items" }`), a trailing comma is ignored. Empty text gives null. Unbalanced
        /// brackets or quotes throw.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            return JSONParser.Parse(text, false);
        }

        /// <summary>
        /// With strict set, the text must be standard JSON (quoted keys and strings, numbers,
        /// true/false/null, nothing after the value); anything else, empty text included, throws
        /// a FormatException. The game passes true for text from outside (notification payloads,
        /// attribution, ad config, the view settings file) and catches the exception where it can
        /// occur. With strict false this is Parse(text).
        /// </summary>
        public static JSONNode Parse(string text, bool strict)
        {
            return JSONParser.Parse(text, strict);
        }

        public static implicit operator JSONNode(string s)
        {
            if (s == null)
            {
                return new JSONNull();
            }
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        // A missing key (JSONLazyCreator) and a JSON null equal null; a string compares with Value.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, null) || a.IsNull)
            {
                return b == null || (b is JSONNode && ((JSONNode)b).IsNull);
            }
            if (b is string)
            {
                return a.Value == (string)b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal virtual bool IsNull { get { return false; } }
    }
}
