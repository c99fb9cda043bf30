// Stand-in for Unity's API: UnityEngine.Application, SystemInfo and Screen, with RuntimePlatform. The platform is LinuxPlayer; dataPath is the folder of the built game assembly.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, WebGLPlayer = 17,
    }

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

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Prints "OpenURL url" to stdout and records the url in Driver.OpenedUrls.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            Driver.OpenedUrls.Add(url);
        }

        /// <summary>Records Driver.QuitCalled (the player stops reading commands).</summary>
        public static void Quit() => Driver.QuitCalled = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "5374616e642d696e2d6465766963652d31";
    }

    /// <summary>A portrait phone screen, 1080 x 1920 unless Driver.SetScreen says otherwise.</summary>
    public static class Screen
    {
        internal static int s_Width = 1080, s_Height = 1920;

        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi => 440f;
    }
}
