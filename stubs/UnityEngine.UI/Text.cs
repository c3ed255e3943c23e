// Stand-in for the Unity engine: UnityEngine.UI.Text (no font rendering; preferred sizes are estimated).
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        // A null text is kept as ""; a change marks the mesh for rebuilding.
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string t = value ?? "";
                if (t == m_Text) return;
                m_Text = t;
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value) return;
                m_FontSize = value;
                SetVerticesDirty();
            }
        }

        // Without font metrics a glyph is taken as half the font size wide; lines do not wrap.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n'))
                    longest = Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        // One font size per line.
        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0) return 0f;
                return m_Text.Split('\n').Length * (float)m_FontSize;
            }
        }
    }
}
