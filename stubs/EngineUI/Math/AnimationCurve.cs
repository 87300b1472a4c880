// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: a curve through keys, evaluated
// with cubic Hermite interpolation between keys and held at the first/last value outside them.
namespace UnityEngine
{
    /// <summary>
    /// One key of a curve: a value at a time, with the slopes coming in and going out.
    /// </summary>
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// The game's curves are set in the inspector; here the inspector wiring gives each curve field
    /// its keys (see InspectorWiring).
    /// </summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] m_Keys;

        /// <summary>
        /// A curve through the keys, given in order of time.
        /// </summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys;
        }

        /// <summary>
        /// The curve's value at time.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time <= first.time)
            {
                return first.value;
            }
            if (time >= last.time)
            {
                return last.value;
            }

            int i = 1;
            while (m_Keys[i].time <= time)
            {
                i++;
            }
            Keyframe k0 = m_Keys[i - 1];
            Keyframe k1 = m_Keys[i];

            float dt = k1.time - k0.time;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;

            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value
                + (t3 - 2f * t2 + t) * m0
                + (t3 - t2) * m1
                + (-2f * t3 + 3f * t2) * k1.value;
        }
    }
}
