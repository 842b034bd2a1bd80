// Stand-in for Unity's Time (UnityEngine): a fixed frame time of 1/30 s; time is the game time of the
// current frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Step = 1.0 / 30.0;

        public static float deltaTime { get { return (float)Step; } }
        public static float time { get { return (float)World.Now; } }
        public static int frameCount { get; internal set; }
    }
}
