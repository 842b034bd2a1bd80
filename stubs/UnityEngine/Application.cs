// Stand-in for Unity's Application, RuntimePlatform, SystemLanguage, NetworkReachability and
// iPhoneUtils (UnityEngine): platform, paths, language and reachability come from the host's settings
// on Player; OpenURL and PlayMovie print; Quit ends the host loop; levels load at the end of the frame.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static string FLoadedLevelName = "";

        public static RuntimePlatform platform { get { return Player.Platform; } }
        public static SystemLanguage systemLanguage { get { return Player.Language; } }
        public static NetworkReachability internetReachability { get { return Player.Reachability; } }
        public static string dataPath { get { return Player.DataPath; } }

        /// <summary>The host's save folder; created when asked for, as the device's always exists.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Player.PersistentDataPath);
                return Player.PersistentDataPath.TrimEnd('/', '\\');
            }
        }

        public static void OpenURL(string url) { Player.Out.WriteLine("OpenURL: " + url); }

        public static void Quit() { Player.QuitRequested = true; }

        public static string loadedLevelName { get { return FLoadedLevelName; } }
        public static bool isLoadingLevel { get { return World.PendingLevel != null; } }

        /// <summary>Loads the level at the end of this frame.</summary>
        public static void LoadLevel(string name) { World.RequestLevel(name, null); }

        /// <summary>Loads the level at the end of this frame; the operation is done after the load.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            World.RequestLevel(name, op);
            return op;
        }
    }

    public enum iPhoneMovieControlMode { Full = 0, Minimal = 1, CancelOnTouch = 2, Hidden = 3 }
    public enum iPhoneMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class iPhoneUtils
    {
        /// <summary>Prints the movie's name; nothing is shown and the game goes on at once.</summary>
        public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode)
        {
            Player.Out.WriteLine("PlayMovie: " + path);
        }
    }
}
