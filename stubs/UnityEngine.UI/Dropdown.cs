// Stand-in for the Unity engine: UnityEngine.UI.Dropdown (holds options and the chosen one; no list is shown).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        int m_Value;

        public List<OptionData> options { get; private set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; private set; } = new DropdownEvent();

        // The chosen option's index; another choice is told to onValueChanged.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData(t));
        }
    }
}
