// Stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        // max is left out; an empty range gives min.
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        // 0 to 1, both ends included.
        public static float value { get { return (float)(s_Random.Next(0, 1000001) / 1000000.0); } }
    }
}
