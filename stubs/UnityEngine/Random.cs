// Stand-in for UnityEngine.Random (Unity engine): seedable pseudo-random numbers.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Random, this stub has no state, insideUnitCircle, onUnitSphere, rotation or
    /// ColorHSV.
    /// </summary>
    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        // [0, 1] inclusive, as in Unity.
        public static float value
        {
            get { return (float)(s_random.Next(0, 16777217) / 16777216.0); }
        }

        // Max is exclusive; returns min when max <= min.
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                        return v;
                }
            }
        }
    }
}
