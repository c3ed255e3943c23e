// Stand-in for the Unity engine: UnityEngine.Behaviour (enabled, OnEnable/OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) EngineLoop.UpdateEnabledState(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) return mb.m_EnableCalled;
                return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
            }
        }
    }
}
