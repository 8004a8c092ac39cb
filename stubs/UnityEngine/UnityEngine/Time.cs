// Stand-in for UnityEngine.Time (Unity engine), for running the game without Unity. Every frame
// of EngineLoop lasts 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get { return EngineLoop.FrameTime; } }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)now; } }
    }
}
