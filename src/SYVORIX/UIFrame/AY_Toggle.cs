using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A toggle that also reports the player's clicks, with its name, after isOn has changed;
    /// setting isOn from code raises only onValueChanged.
    /// </summary>
    public class AY_Toggle : Toggle
    {
        [Serializable]
        public class ToggleClickEvent : UnityEvent<string> { }

        public ToggleClickEvent onClick = new ToggleClickEvent();

        public override void OnPointerClick(PointerEventData eventData)
        {
            bool wasOn = isOn;
            base.OnPointerClick(eventData);
            if (isOn != wasOn)
            {
                onClick.Invoke(name);
            }
        }
    }
}
