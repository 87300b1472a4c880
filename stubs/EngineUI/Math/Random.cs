// Stand-in for Unity's UnityEngine.Random: the engine's shared random source. Range(int, int)
// excludes its maximum, Range(float, float) includes both bounds.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// A value in min..max-1; min when the two are equal. When max is below min the range runs
        /// the other way and excludes max: max+1..min.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return s_Random.Next(min, max);
            }
            if (min > max)
            {
                return min - s_Random.Next(0, min - max);
            }
            return min;
        }

        /// <summary>
        /// A value between min and max, both included; the bounds may come in either order.
        /// </summary>
        public static float Range(float min, float max)
        {
            float t = Value();
            return min + (max - min) * t;
        }

        /// <summary>
        /// A point uniformly distributed inside the circle of radius 1.
        /// </summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = Value() * 2.0 * Math.PI;
                double radius = Math.Sqrt(Value());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }

        /// <summary>
        /// A float in 0..1, both ends included (23 random bits, as Unity's generator gives).
        /// </summary>
        private static float Value()
        {
            return s_Random.Next(0, 0x800000) * (1f / 0x7FFFFF);
        }
    }
}
