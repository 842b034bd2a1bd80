// Stand-in for Unity's Time (UnityEngine): a fixed frame time of 1/30 s; time is the game time of the
// current frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get { return (float)World.Now; } }
        public static int frameCount { get; internal set; }
    }
}
