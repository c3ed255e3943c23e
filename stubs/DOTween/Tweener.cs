// Stand-in for DOTween (DG.Tweening): Tweener, a tween of one value from its start to an end value.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        // Swaps the ends: the target jumps to the given end value now and tweens back to its
        // current value.
        internal abstract void SetFrom();
    }

    internal class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> m_Getter;
        private readonly DOSetter<T> m_Setter;
        private readonly Func<T, T, float, T> m_Lerp;
        private T m_Start;
        private T m_End;
        private bool m_IsFrom;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = endValue;
            m_Lerp = lerp;
            this.duration = duration;
        }

        internal override void Startup()
        {
            if (!m_IsFrom)
            {
                m_Start = m_Getter();
            }
        }

        internal override void Apply(float p)
        {
            m_Setter(m_Lerp(m_Start, m_End, p));
        }

        internal override void SetFrom()
        {
            if (startedUp)
            {
                return;
            }
            m_IsFrom = true;
            m_Start = m_End;
            m_End = m_Getter();
            m_Setter(m_Start);
        }
    }
}
