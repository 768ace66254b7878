/*
 * Small helpers for network reachability, slash-normalized paths, and file access used by the
 * patcher.
 */
using System.IO;
using UnityEngine;

namespace MelmeLix
{
    public static class GameUtility
    {
        public static bool NetAvailable
        {
            // True on Wi-Fi and on carrier data alike; IsWifi tells the two apart.
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        public static bool IsWifi
        {
            get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string FormatToUnityPath(string path)
        {
            return path.Replace("\\", "/");
        }

        public static string CombineToUnityPath(string path1, string path2)
        {
            // Path.Combine returns path2 alone when path2 is rooted, so "/x" is not appended under
            // path1.
            return FormatToUnityPath(Path.Combine(path1, path2));
        }

        public static void CheckFileAndCreateDirWhenNeeded(string filePath)
        {
            string dir = Path.GetDirectoryName(filePath);
            // Creates every missing parent folder of the file, never the file itself; a bare file
            // name has no folder, so nothing happens.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// The file's lines, or none when it is missing.
        /// </summary>
        public static string[] SafeReadAllLines(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return new string[0];
            }
            return File.ReadAllLines(filePath);
        }
    }
}
