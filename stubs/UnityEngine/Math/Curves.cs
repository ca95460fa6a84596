// Stand-in for Unity's Keyframe and AnimationCurve: a curve through keys, Hermite-interpolated with their tangents.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float _time, float _value, float _inTangent = 0f, float _outTangent = 0f)
        {
            time = _time;
            value = _value;
            inTangent = _inTangent;
            outTangent = _outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] _keys) { m_keys = _keys.OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float _time)
        {
            if (m_keys.Length == 0)
            {
                return 0f;
            }
            if (_time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            for (int i = 1; i < m_keys.Length; i++)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                if (_time <= b.time)
                {
                    float dt = b.time - a.time, s = (_time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                    return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                        + (3f * s2 - 2f * s3) * b.value + (s3 - s2) * dt * b.inTangent;
                }
            }
            return m_keys[m_keys.Length - 1].value;
        }
    }
}
