// Stand-in for Unity's Random: float ranges with both ends included, int ranges with the top excluded, seeding.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        // The generator is the state: putting a saved one back continues its sequence.
        public struct State { internal System.Random m_random; }

        public static State state { get { return new State { m_random = s_random }; } set { s_random = value.m_random ?? new System.Random(); } }

        public static void InitState(int _seed) { s_random = new System.Random(_seed); }

        public static float Range(float _min, float _max) { return _min + (_max - _min) * (float)s_random.NextDouble(); }

        public static int Range(int _min, int _max)
        {
            return _min <= _max ? s_random.Next(_min, _max) : _min - s_random.Next(_min - _max);
        }
    }
}
