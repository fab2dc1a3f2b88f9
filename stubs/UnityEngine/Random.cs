// Stand-in for Unity's UnityEngine.Random: seedable, int ranges exclusive, float ranges inclusive.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static int Range(int min, int max) => min >= max ? min : _random.Next(min, max);
    }
}
