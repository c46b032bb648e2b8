// Stand-in for the Unity engine: a curve of keys evaluated by cubic Hermite interpolation.
using System;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // A copy of the keys in time order; assigning replaces the whole set.
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                var sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                var order = new float[sorted.Length];
                for (int i = 0; i < sorted.Length; i++)
                    order[i] = sorted[i].time;
                Array.Sort(order, sorted);
                m_Keys = sorted;
            }
        }

        // A straight line from (timeStart, valueStart) to (timeEnd, valueEnd): both tangents are the slope.
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(Key(timeStart, valueStart, slope), Key(timeEnd, valueEnd, slope));
        }

        // An S-curve from (timeStart, valueStart) to (timeEnd, valueEnd): flat tangents at both ends.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(Key(timeStart, valueStart, 0f), Key(timeEnd, valueEnd, 0f));
        }

        private static Keyframe Key(float time, float value, float tangent) =>
            new Keyframe { time = time, value = value, inTangent = tangent, outTangent = tangent };

        // Hermite between the keys around time (outTangent of the left key, inTangent of the right);
        // the first/last value outside the keys; 0 for an empty curve.
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time)
                return m_Keys[n - 1].value;

            int i = 1;
            while (m_Keys[i].time < time)
                i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                 + (s3 - 2f * s2 + s) * dt * k0.outTangent
                 + (-2f * s3 + 3f * s2) * k1.value
                 + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
