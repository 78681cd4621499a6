// Stands in for UnityEngine.Time: a fixed step per frame, driven by the engine's frame loop.
namespace UnityEngine
{
    public static class Time
    {
        internal static float step = 1f / 30f;
        static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = step; unscaledTime += step;
            deltaTime = step * scale; time += deltaTime;
        }
    }
}
