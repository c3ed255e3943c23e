// Stand-in for the Unity engine: UnityEngine.UI.InputField (holds its text; there is no keyboard).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private Graphic m_Placeholder;

        public string text
        {
            get { return m_Text; }
            // Any string is stored here, with no character limit or content-type check, unlike
            // Unity's field.
            set
            {
                if (value == null) value = "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>
        /// Nothing in this stub raises onEndEdit, as there is no editing to end; Unity's field
        /// raises it when editing finishes.
        /// </summary>
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        // Would focus the field and open the keyboard; the stand-in has neither.
        public void ActivateInputField()
        {
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }
    }
}
