// Stand-in for Unity's UnityEngine.AnimationCurve: keys joined by Hermite segments, clamped at both ends.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0]) { }

        /// <summary>host API: a curve through the keys, in time order.</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
        }

        /// <summary>host API: a straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, slope, slope), new Keyframe(timeEnd, valueEnd, slope, slope));
        }

        /// <summary>The value at time; before the first key it is the first key's value, after the last the last's.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 0; i + 1 < m_Keys.Length; i++)
            {
                Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
                if (time > k1.time) continue;
                float dt = k1.time - k0.time;
                if (dt <= 0f) return k1.value;
                if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
                float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                     + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
