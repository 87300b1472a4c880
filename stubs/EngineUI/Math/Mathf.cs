// Stand-in for Unity's UnityEngine.Mathf: the float helpers the game calls, with Unity's semantics
// (Lerp and InverseLerp clamp t, Approximately is relative, CeilToInt/FloorToInt round before converting).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        /// <summary>
        /// The smallest positive float (denormals are on, as on the desktop players).
        /// </summary>
        private static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        /// <summary>
        /// True when the two differ by less than a millionth of the larger magnitude (or 8 * Epsilon
        /// near zero).
        /// </summary>
        public static bool Approximately(float a, float b)
        {
            return Abs(b - a) < Max(0.000001f * Max(Abs(a), Abs(b)), Epsilon * 8);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>
        /// Clamps to 0..1; NaN passes through unchanged.
        /// </summary>
        public static float Clamp01(float value)
        {
            if (value < 0f)
            {
                return 0f;
            }
            if (value > 1f)
            {
                return 1f;
            }
            return value;
        }

        /// <summary>
        /// Interpolates from a to b with t clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>
        /// Where value lies between a and b, clamped to 0..1; 0 when a equals b.
        /// </summary>
        public static float InverseLerp(float a, float b, float value)
        {
            if (a != b)
            {
                return Clamp01((value - a) / (b - a));
            }
            return 0f;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// The smallest of the values; 0 when none are given.
        /// </summary>
        public static float Min(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float min = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < min)
                {
                    min = values[i];
                }
            }
            return min;
        }

        /// <summary>
        /// Moves t back and forth between 0 and length.
        /// </summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Abs(t - length);
        }

        private static float Repeat(float t, float length)
        {
            return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        }
    }
}
