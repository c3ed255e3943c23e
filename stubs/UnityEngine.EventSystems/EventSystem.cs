// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem with the pointer part of its
// input module. Nothing is raycast: the caller names the object under the pointer, and each event
// goes to the nearest object from there up that handles it, as the engine delivers it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // Enabled event systems, the current one first.
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        private GameObject m_PressedHandler;
        private GameObject m_ClickHandler;

        public static EventSystem current
        {
            get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; }
            set
            {
                if (s_Enabled.Remove(value))
                {
                    s_Enabled.Insert(0, value);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// The pointer goes down over `target`: it is pressed on the nearest handler of the press.
        /// </summary>
        public void PointerDown(GameObject target)
        {
            Input.SetMouseButton(true);
            PointerEventData data = NewPointerData();
            m_PressedHandler = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            m_ClickHandler = FindHandler<IPointerClickHandler>(target);
        }

        /// <summary>
        /// The pressed pointer moves onto `target`.
        /// </summary>
        public void PointerEnter(GameObject target)
        {
            PointerEventData data = NewPointerData();
            Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
        }

        /// <summary>
        /// The pointer is lifted over `target`: the pressed object hears of it, and it is clicked
        /// when it was pressed and lifted over the same handler of the click.
        /// </summary>
        public void PointerUp(GameObject target)
        {
            Input.SetMouseButton(false);
            PointerEventData data = NewPointerData();
            if (m_PressedHandler != null)
            {
                Execute<IPointerUpHandler>(m_PressedHandler, h => h.OnPointerUp(data));
            }
            if (m_ClickHandler != null && m_ClickHandler == FindHandler<IPointerClickHandler>(target))
            {
                Execute<IPointerClickHandler>(m_ClickHandler, h => h.OnPointerClick(data));
            }
            m_PressedHandler = m_ClickHandler = null;
        }

        private PointerEventData NewPointerData()
        {
            return new PointerEventData(this) { button = PointerEventData.InputButton.Left };
        }

        private static GameObject FindHandler<T>(GameObject target) where T : IEventSystemHandler
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        // Every enabled handler on the nearest object that has one; returns that object.
        private static GameObject Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            GameObject handler = FindHandler<T>(target);
            if (handler != null && handler.activeInHierarchy)
            {
                foreach (Component c in handler.GetComponents<Component>())
                {
                    if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                    {
                        // A handler's exception is logged and the others still run, as in the engine.
                        try
                        {
                            call((T)(object)c);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
            return handler;
        }
    }
}
