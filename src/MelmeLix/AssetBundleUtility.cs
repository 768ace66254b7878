/*
 * Maps a platform to its bundle folder name, turns asset paths into bundle file names, and builds
 * device paths with forward slashes.
 */
using UnityEngine;

namespace MelmeLix
{
    public static class AssetBundleUtility
    {
        public const string AssetBundleSuffix = ".assetbundle";

        public static string GetPlatformName(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";
                // Any platform not listed above, such as a Linux player or the Windows editor,
                // also gets "Windows".
                default:
                    return "Windows";
            }
        }

        /// <summary>
        /// "LuaScripts" -> "Assets/LuaScripts".
        /// </summary>
        public static string PackagePathToAssetsPath(string packagePath)
        {
            return "Assets/" + packagePath;
        }

        /// <summary>
        /// "Assets/LuaScripts" -> "luascripts.assetbundle".
        /// </summary>
        public static string AssetBundlePathToAssetBundleName(string assetPath)
        {
            // The prefix test is case-sensitive. "Assets/UI/Login" becomes "ui/login.assetbundle"
            // and keeps its subfolder, while "assets/UI" keeps its prefix and becomes
            // "assets/ui.assetbundle".
            if (assetPath.StartsWith("Assets/"))
            {
                assetPath = assetPath.Substring("Assets/".Length);
            }
            return assetPath.ToLower() + AssetBundleSuffix;
        }

        /// <summary>
        /// Where bundles, MD5File.bytes and version.txt live on the device.
        /// </summary>
        public static string GetPersistentDataPath(string assetPath = null)
        {
            string outputPath = Application.persistentDataPath + "/AssetBundles";
            // With no assetPath the AssetBundles folder itself is returned; "version.txt" gives
            // persistentDataPath + "/AssetBundles/version.txt".
            if (!string.IsNullOrEmpty(assetPath))
            {
                outputPath = GameUtility.CombineToUnityPath(outputPath, assetPath);
            }
            // Backslashes, for example from a Windows persistentDataPath, become forward slashes.
            return GameUtility.FormatToUnityPath(outputPath);
        }

        public static string GetStreamingAssetsDataPath()
        {
            return GameUtility.FormatToUnityPath(Application.streamingAssetsPath);
        }
    }
}
