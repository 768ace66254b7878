// Stand-in for Unity's UnityEngine.Application, Debug and their enums (the engine is not rebuilt here): settable paths and platform; logs, Quit and OpenURL print to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static partial class Application
    {
        static string streamingAssets;

        /// <summary>Android by default, as the game ships.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The project's Assets folder; by default ./Assets.</summary>
        public static string dataPath { get; set; } = Path.GetFullPath("Assets");

        /// <summary>dataPath + "/StreamingAssets" unless set.</summary>
        public static string streamingAssetsPath
        {
            get { return streamingAssets ?? dataPath + "/StreamingAssets"; }
            set { streamingAssets = value; }
        }

        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "com.sydavik.xxzzmj", "files");

        public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "com.sydavik.xxzzmj", "cache");

        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url) => Console.Out.WriteLine("Application.OpenURL " + url);
    }

    /// <summary>Every log line goes to Console.Out as it is at the call.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogWarning(object message) => Console.Out.WriteLine(message);

        public static void LogError(object message) => Console.Out.WriteLine(message);

        public static void LogException(Exception exception) => Console.Out.WriteLine(exception);
    }
}
