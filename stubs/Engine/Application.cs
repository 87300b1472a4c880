// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, SystemLanguage, SystemInfo, Screen,
// SleepTimeout and Handheld: a desktop player with a phone-sized portrait screen.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// The folder named by the environment variable GAME_PERSISTENT_DATA_PATH (read on every access), else
        /// "PersistentData" in the current directory; created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        /// <summary>A desktop player: never Android or IPhonePlayer.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public static class SystemInfo
    {
        private const string DeviceIdFile = "DeviceId.txt";
        private static string _idPath;
        private static string _id;

        /// <summary>
        /// A GUID kept in a file in the persistent data path, so a second start is the same device and each
        /// test folder is its own device.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, DeviceIdFile);
                if (_idPath != path)
                {
                    if (!File.Exists(path))
                    {
                        File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                    }
                    _id = File.ReadAllText(path).Trim();
                    _idPath = path;
                }
                return _id;
            }
        }

        public static string deviceModel
        {
            get { return "PC"; }
        }

        /// <summary>Forgets the cached id (Engine.Reset).</summary>
        internal static void Unload()
        {
            _idPath = null;
            _id = null;
        }
    }

    /// <summary>A portrait phone screen: 1080 x 1920 pixels at 326 dpi.</summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 326f; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Handheld
    {
        public static void StopActivityIndicator()
        {
        }
    }
}
