// Stand-in for Unity's UnityEngine.Random: seedable, int ranges exclusive, float ranges inclusive.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        public static float value => (float)_random.NextDouble();

        public static int Range(int min, int max)
        {
            return min >= max ? min : _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(_random.Next(0, 0x1000001) / (double)0x1000000);
        }
    }
}
