using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// An input field that reports being selected, with the height of the on-screen keyboard, and
    /// deselected, so a dialog can move the field above the keyboard and back.
    /// </summary>
    public class AY_InputField : InputField
    {
        [Serializable]
        public class SelectEvent : UnityEvent<float> { }

        public SelectEvent onSelectDo = new SelectEvent();
        public UnityEvent onDeSelectDo = new UnityEvent();

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            onSelectDo.Invoke(0f);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            onDeSelectDo.Invoke();
        }
    }
}
