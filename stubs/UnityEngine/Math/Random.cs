// Stand-in for Unity's UnityEngine.Random (game random numbers from one generator).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = Create();

        internal static void ResetStandIn() => _rng = Create();

        // RANDOM_SEED (a number) makes a run repeat itself, as tests need; otherwise every run differs.
        static System.Random Create() =>
            int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out int seed) ? new System.Random(seed) : new System.Random();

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
