// Stand-in for UnityEngine.Time: working replacement on simulated time (EngineLoop advances it by a fixed step a frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }
}
