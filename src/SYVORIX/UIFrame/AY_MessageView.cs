using System;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Shows one message on the message layer, then raises onAnimComplete with its view name so
    /// AY_ViewManager closes it and shows the next one.
    /// </summary>
    public class AY_MessageView : AY_UIView, IAY_MessageView
    {
        [Serializable]
        public class MessageEvent : UnityEvent<string> { }

        private MessageEvent m_OnAnimComplete = new MessageEvent();

        public UnityEvent<string> onAnimComplete
        {
            get { return m_OnAnimComplete; }
        }

        /// <summary>
        /// Subclasses show the text; here the message only stays for two seconds.
        /// </summary>
        public virtual void Show(string msg, string title = null, object args = null)
        {
            WaitForSecondsDo(2f, () =>
            {
                onAnimComplete.Invoke(viewName);
            });
        }
    }
}
