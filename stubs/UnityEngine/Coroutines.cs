// Stand-in for the Unity engine: Coroutine and the yield instructions (run by EngineLoop).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Other, Custom }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal Wait m_Wait;
        internal float m_ResumeAt;
        internal float m_Delay;
        internal int m_YieldFrame;
        internal int m_WaitPhase;
        internal CustomYieldInstruction m_Custom;
        internal List<Coroutine> m_Waiters = new List<Coroutine>();
        internal int m_Serial = EngineLoop.started++;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }
    }

    // Scaled time (Time.time).
    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    // A yield that holds the coroutine while keepWaiting is true (checked each frame).
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // Unscaled time (Time.realtimeSinceStartup), counted from the frame the coroutine first waits on it.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Seconds;
        float m_End = -1f;

        public WaitForSecondsRealtime(float seconds) { m_Seconds = seconds; }

        public override bool keepWaiting
        {
            get
            {
                if (m_End < 0f) m_End = Time.realtimeSinceStartup + m_Seconds;
                return Time.realtimeSinceStartup < m_End;
            }
        }
    }
}
