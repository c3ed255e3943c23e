// Stand-in for DOTween (DG.Tweening): Tween, the base of every tween. It plays on the engine's
// frame loop (see DOTweenComponent): waits out its delay, captures its start value, eases towards
// the end value for each loop, then calls OnUpdate, OnComplete and OnKill and is removed.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool startedUp;
        private float m_DelayElapsed;
        private float m_Elapsed;

        // Reads the start value (not for From tweens, which have it already).
        internal abstract void Startup();

        // Sets the target for eased position p (0 = start value, 1 = end value).
        internal abstract void Apply(float p);

        internal bool TargetDestroyed()
        {
            UnityEngine.Object obj = target as UnityEngine.Object;
            return !ReferenceEquals(obj, null) && obj == null;
        }

        internal void Update(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (TargetDestroyed())
            {
                Kill(false);
                return;
            }
            if (m_DelayElapsed < delay)
            {
                m_DelayElapsed += deltaTime;
                if (m_DelayElapsed < delay)
                {
                    return;
                }
                deltaTime = m_DelayElapsed - delay;
            }
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            m_Elapsed += deltaTime;
            int completedLoops = duration > 0f ? (int)(m_Elapsed / duration) : int.MaxValue;
            if (duration <= 0f || (loops >= 0 && completedLoops >= loops))
            {
                Complete();
                return;
            }
            float t = (m_Elapsed - completedLoops * duration) / duration;
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(EaseFunctions.Evaluate(easeType, easeCurve, backwards ? 1f - t : t));
            Call(onUpdate);
        }

        // Jumps to the end of the last loop and finishes.
        internal void Complete()
        {
            if (!active)
            {
                return;
            }
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            bool endsBackwards = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
            Apply(EaseFunctions.Evaluate(easeType, easeCurve, endsBackwards ? 0f : 1f));
            Call(onUpdate);
            Call(onComplete);
            Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
                return;
            }
            active = false;
            Call(onKill);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
