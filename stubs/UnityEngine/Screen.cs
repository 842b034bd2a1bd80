// Stand-in for Unity's Screen, SleepTimeout and DeviceOrientation (UnityEngine): the screen size is set
// by the host (Screen.SetResolution), default 800 x 480.
namespace UnityEngine
{
    public static class Screen
    {
        static int FWidth = 800, FHeight = 480;

        public static int width { get { return FWidth; } }
        public static int height { get { return FHeight; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            FWidth = width;
            FHeight = height;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6
    }
}
