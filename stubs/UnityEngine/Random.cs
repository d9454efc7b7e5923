// Stand-in for Unity 4.6's UnityEngine.Random (engine not available here): plain math only.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Generator = new System.Random();

        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)(s_Generator.Next() / (double)(int.MaxValue - 1)); }
        }

        public static float Range(float min, float max)
        {
            double v = s_Generator.Next() / (double)(int.MaxValue - 1);
            return (float)(min + ((double)max - min) * v);
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return s_Generator.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Generator.NextDouble() * 2.0 * System.Math.PI;
                double radius = System.Math.Sqrt(s_Generator.NextDouble());
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }
}
