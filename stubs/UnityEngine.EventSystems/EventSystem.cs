// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem (which one is current; no input processing).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static List<EventSystem> m_EventSystems = new List<EventSystem>();

        // The first enabled EventSystem; setting an enabled one moves it to the front.
        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }
    }
}
