// Stand-in for Unity's UnityEngine.Random (game random numbers from one generator).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random();

        internal static void ResetStandIn() => _rng = new System.Random();

        public static float value => (float)_rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * (float)_rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                var a = Range(0f, 2f * MathF.PI);
                var r = MathF.Sqrt(value);
                return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a));
            }
        }
    }
}
