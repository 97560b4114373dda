// Stand-in for Unity's UnityEngine.Gradient: colour and alpha keys blended linearly over time 0..1.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>A copy of the colour keys, by time.</summary>
        public GradientColorKey[] colorKeys => (GradientColorKey[])m_ColorKeys.Clone();

        /// <summary>A copy of the alpha keys, by time.</summary>
        public GradientAlphaKey[] alphaKeys => (GradientAlphaKey[])m_AlphaKeys.Clone();

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = (GradientColorKey[])colorKeys.Clone();
            m_AlphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(m_ColorKeys, (p, q) => p.time.CompareTo(q.time));
            Array.Sort(m_AlphaKeys, (p, q) => p.time.CompareTo(q.time));
        }

        /// <summary>The colour at time (clamped to the first and last keys); alpha comes from the alpha keys.</summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys.Length > 0)
            {
                int i = Segment(m_ColorKeys.Length, k => m_ColorKeys[k].time, time, out float t);
                c = i + 1 < m_ColorKeys.Length ? Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, t) : m_ColorKeys[i].color;
            }
            c.a = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                int i = Segment(m_AlphaKeys.Length, k => m_AlphaKeys[k].time, time, out float t);
                c.a = i + 1 < m_AlphaKeys.Length ? Mathf.Lerp(m_AlphaKeys[i].alpha, m_AlphaKeys[i + 1].alpha, t) : m_AlphaKeys[i].alpha;
            }
            return c;
        }

        /// <summary>The key i at or before time and the fraction t of the way to key i + 1.</summary>
        static int Segment(int count, Func<int, float> timeOf, float time, out float t)
        {
            t = 0f;
            if (time <= timeOf(0)) return 0;
            for (int i = 0; i + 1 < count; i++)
            {
                float t0 = timeOf(i), t1 = timeOf(i + 1);
                if (time <= t1)
                {
                    t = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
                    return i;
                }
            }
            return count - 1;
        }
    }
}
