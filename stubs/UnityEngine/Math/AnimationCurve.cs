// Stand-in for the Unity engine: UnityEngine.AnimationCurve (clamped at both ends, Hermite between keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                // Stable sort by time.
                for (int i = 1; i < m_Keys.Count; i++)
                {
                    Keyframe k = m_Keys[i];
                    int j = i - 1;
                    while (j >= 0 && m_Keys[j].time > k.time) { m_Keys[j + 1] = m_Keys[j]; j--; }
                    m_Keys[j + 1] = k;
                }
            }
        }

        public int length { get { return m_Keys.Count; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        /// <summary>
        /// Evaluate always clamps to the first key's value before it and the last key's value after
        /// it, and reads tangents as plain unweighted Hermite slopes. Unity's curves also follow
        /// preWrapMode and postWrapMode, such as Loop or PingPong, and can use weighted keys, which
        /// this stub does not.
        /// </summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            if (count == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[count - 1].time) return m_Keys[count - 1].value;

            int i = 0;
            while (i < count - 2 && time >= m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i];
            Keyframe k1 = m_Keys[i + 1];

            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            // An infinite tangent makes a step.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float t = (time - k0.time) / dt;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f;
            float b = t3 - 2f * t2 + t;
            float c = -2f * t3 + 3f * t2;
            float d = t3 - t2;
            return a * k0.value + b * m0 + c * k1.value + d * m1;
        }

        // Sets the key's in and out tangents to a weighted mean of the slopes to its neighbours
        // (weight 0 = plain mean); an end key takes the slope to its one neighbour.
        public void SmoothTangents(int index, float weight)
        {
            int count = m_Keys.Count;
            if (index < 0 || index >= count || count < 2) return;
            Keyframe key = m_Keys[index];
            float slope;
            if (index == 0)
            {
                slope = Slope(key, m_Keys[1]);
            }
            else if (index == count - 1)
            {
                slope = Slope(m_Keys[index - 1], key);
            }
            else
            {
                float m1 = Slope(m_Keys[index - 1], key);
                float m2 = Slope(key, m_Keys[index + 1]);
                slope = (1f + weight) * 0.5f * m1 + (1f - weight) * 0.5f * m2;
            }
            key.inTangent = slope;
            key.outTangent = slope;
            m_Keys[index] = key;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dx = b.time - a.time;
            return dx != 0f ? (b.value - a.value) / dx : 0f;
        }
    }
}
