// Stand-in for Unity's AnimationCurve, for the straight-line curves the callers build (Linear and
// Constant): the line between the first and last keys, held at their values outside them.
namespace UnityEngine
{
    public class AnimationCurve
    {
        readonly int m_KeyCount;
        readonly float m_TimeStart, m_ValueStart, m_TimeEnd, m_ValueEnd;

        // A curve with no keys (evaluates to 0); the engine gives new scripts' curve fields one.
        public AnimationCurve() { }

        AnimationCurve(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            m_KeyCount = timeStart == timeEnd ? 1 : 2;
            m_TimeStart = timeStart; m_ValueStart = valueStart; m_TimeEnd = timeEnd; m_ValueEnd = valueEnd;
        }

        public float Evaluate(float time)
        {
            if (m_KeyCount == 0) return 0f;
            if (m_KeyCount == 1 || time <= m_TimeStart) return m_ValueStart;
            if (time >= m_TimeEnd) return m_ValueEnd;
            return m_ValueStart + (m_ValueEnd - m_ValueStart) * (time - m_TimeStart) / (m_TimeEnd - m_TimeStart);
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        // timeStart before timeEnd, as the callers give them.
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);
        }
    }
}
