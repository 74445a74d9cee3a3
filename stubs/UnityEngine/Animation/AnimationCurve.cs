// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (Hermite curve through its keys, clamped at the ends).
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = outTangent = 0f;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// This is a public array here, so editing an element changes the curve, while Unity's keys
        /// property returns a copy that must be assigned back.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            if (t <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (t <= b.time)
                {
                    float d = b.time - a.time, s = d > 0f ? (t - a.time) / d : 1f, s2 = s * s, s3 = s2 * s;
                    return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * d * a.outTangent
                        + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * d * b.inTangent;
                }
            }
            return keys[^1].value;
        }
    }
}
