// Stand-in for Unity's Time: a fixed step per frame, advanced by the stand-in's frame loop.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        public const float c_frameStep = 1f / 30f;
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();

        public static float deltaTime { get { return c_frameStep; } }
        public static float unscaledDeltaTime { get { return c_frameStep; } }
        public static float fixedDeltaTime { get; set; } = c_frameStep;
        public static float time { get; internal set; }
        internal static float unscaledTime;
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Here this grows by a fixed step each frame, whereas Unity's value follows real elapsed
        /// time.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static float s_levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += c_frameStep;
        }
    }
}
