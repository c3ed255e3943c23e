using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Named animations of a view ("enter", "step2", ...). Each timeline plays clips on the view's
    /// parts, each after its delay, through their IAY_AnimClip components, and lasts `duration`
    /// seconds; then onComplete is raised with its name.
    /// </summary>
    public class AY_ViewAnim : MonoBehaviour
    {
        [Serializable]
        public class ClipItem
        {
            public GameObject target;
            public string clipName;
            public float delay;
        }

        [Serializable]
        public class Timeline
        {
            public string name;
            public float duration;
            public ClipItem[] clips = new ClipItem[0];
        }

        public class RunningInfo
        {
            public Timeline timeline;
        }

        [Serializable]
        public class AnimEvent : UnityEvent<object> { }

        [SerializeField]
        private Timeline[] m_Timelines = new Timeline[0];

        /// <summary>
        /// The timeline last played. An unknown name plays an empty one of duration 0.
        /// </summary>
        [NonSerialized]
        public RunningInfo runningInfo;

        public AnimEvent onComplete = new AnimEvent();

        private Coroutine m_Running;

        /// <summary>
        /// Starts the named timeline, stopping the one running; it ends on a later frame.
        /// </summary>
        public void Play(string animName)
        {
            Timeline timeline = null;
            for (int i = 0; i < m_Timelines.Length; i++)
            {
                if (m_Timelines[i].name == animName)
                {
                    timeline = m_Timelines[i];
                    break;
                }
            }
            if (timeline == null)
            {
                timeline = new Timeline();
                timeline.name = animName;
            }
            if (m_Running != null)
            {
                StopCoroutine(m_Running);
            }
            runningInfo = new RunningInfo();
            runningInfo.timeline = timeline;
            m_Running = StartCoroutine(Run(timeline));
        }

        private IEnumerator Run(Timeline timeline)
        {
            List<ClipItem> clips = new List<ClipItem>(timeline.clips);
            clips.Sort((a, b) => a.delay.CompareTo(b.delay));
            float elapsed = 0f;
            foreach (ClipItem clip in clips)
            {
                if (clip.delay > elapsed)
                {
                    yield return new WaitForSeconds(clip.delay - elapsed);
                    elapsed = clip.delay;
                }
                foreach (IAY_AnimClip animClip in clip.target.GetComponents<IAY_AnimClip>())
                {
                    animClip.Play(clip.clipName);
                }
            }
            if (timeline.duration > elapsed)
            {
                yield return new WaitForSeconds(timeline.duration - elapsed);
            }
            else if (elapsed == 0f)
            {
                // Nothing to wait for: it still ends on a later frame, never inside Play.
                yield return null;
            }
            m_Running = null;
            onComplete.Invoke(timeline.name);
        }
    }
}
