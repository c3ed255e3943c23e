// Stand-in for TextMesh Pro (TMPro): TMP_Text, the base of both text components, a MaskableGraphic
// as in the real package. No font is rendered; the preferred width is estimated.
using System;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = string.Empty;
        // TextMesh Pro's default font size.
        private float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_text == newText)
                {
                    return;
                }
                m_text = newText;
                SetVerticesDirty();
            }
        }

        public void SetText(string text)
        {
            this.text = text;
        }

        // A glyph is taken as half the font size wide; lines do not wrap, the longest one counts.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * m_fontSize * 0.5f;
            }
        }
    }
}
