// Stand-in for Unity's Random: a seedable generator (Engine.Reset reseeds it with 0).

namespace UnityEngine
{
    public static class Random
    {
        private static int seedValue;
        /// <summary>
        /// Values for a given seed come from System.Random, so they do not match the sequence
        /// Unity's own generator gives for that seed.
        /// </summary>
        private static System.Random rng = new System.Random(0);

        public static int seed
        {
            get => seedValue;
            set
            {
                seedValue = value;
                rng = new System.Random(value);
            }
        }

        // Uniform in [0, 1], both ends included (as Unity's value and float Range).
        private static double Unit() => rng.Next() / (double)(int.MaxValue - 1);

        public static float value => (float)Unit();

        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static float Range(float min, float max) => min + (float)Unit() * (max - min);

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
