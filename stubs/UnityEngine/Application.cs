// Stand-in for Unity's API: UnityEngine.Application and SystemInfo, with RuntimePlatform, SystemLanguage and
// NetworkReachability. The platform is LinuxPlayer; dataPath is the folder of the built game assembly.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>The folder of the game assembly (AppContext.BaseDirectory), holding Resources/, StreamingAssets/, Scenes/.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>UNITY_PERSISTENT_DATA_PATH if set, else ~/.config/unity3d/tetris2048; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "tetris2048");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string temporaryCachePath
        {
            get
            {
                var path = Path.Combine(Path.GetTempPath(), "unity3d-tetris2048-cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static string version => "1.0";
        public static string unityVersion => "2019.4.0f1";
        public static string identifier => "com.standin.tetris2048";
        public static string productName => "tetris2048";
        public static string companyName => "standin";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>Prints "OpenURL url" to stdout and records the url in Driver.OpenedUrls.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            Driver.OpenedUrls.Add(url);
        }

        /// <summary>Records Driver.QuitCalled (the player stops reading commands).</summary>
        public static void Quit() => Driver.QuitCalled = true;
        public static void Quit(int exitCode) => Quit();
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "5374616e642d696e2d6465766963652d31";
        public static string deviceModel => "Stand-in Linux Player";
        public static string deviceName => "stand-in";
        public static string operatingSystem => "Linux";
        public static int systemMemorySize => 4096;
        public static int processorCount => 4;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A portrait phone screen, 1080 x 1920 unless Driver.SetScreen says otherwise.</summary>
    public static class Screen
    {
        internal static int s_Width = 1080, s_Height = 1920;

        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi => 440f;
        public static Rect safeArea => new Rect(0f, 0f, s_Width, s_Height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; }
    }
}
