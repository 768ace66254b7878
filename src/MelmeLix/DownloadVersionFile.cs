/*
 * Fetches and validates the server's version.txt and keeps its raw text; it also reads, hashes, or
 * rewrites the local copy under persistentDataPath/AssetBundles. A successful download always
 * reports Different together with the parsed AppVersion, and this class does no comparison itself.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace MelmeLix
{
    /// <summary>
    /// Downloads the server's version.txt and reads it; the local version.txt in persistentDataPath is the one
    /// the app runs.
    /// </summary>
    public class DownloadVersionFile
    {
        private static string downloadedText;

        public DownloadVersionFile(string url, int tryCount, int retryDelay, Action<VersionResType, AppVersion> callback)
        {
            WWWManager.Instance.DownloadText(url, tryCount, retryDelay, text =>
            {
                if (text == null)
                {
                    callback(VersionResType.DownloadFail, null);
                    return;
                }
                AppVersion version = Parse(text);
                if (version == null)
                {
                    callback(VersionResType.Unusual, null);
                    return;
                }
                downloadedText = text;
                callback(VersionResType.Different, version);
            });
        }

        private static string LocalVersionPath
        {
            get { return AssetBundleUtility.GetPersistentDataPath("version.txt"); }
        }

        private static AppVersion Parse(string text)
        {
            try
            {
                var version = JsonUtility.FromJson<AppVersion>(text);
                // Text that is not JSON throws and gives null, and JSON without a non-empty
                // md5file also gives null, so the callback reports Unusual.
                return version == null || string.IsNullOrEmpty(version.md5file) ? null : version;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetLocalVersionMD5()
        {
            if (!File.Exists(LocalVersionPath))
            {
                return string.Empty;
            }
            using (var md5 = MD5.Create())
            {
                // The hash covers the raw file bytes and is written as lowercase hex without
                // dashes: bytes AB 01 give "AB-01" and then "ab01". A missing file gives the empty
                // string.
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(LocalVersionPath))).Replace("-", "").ToLower();
            }
        }

        public static AppVersion GetLocalVersionForApp()
        {
            return File.Exists(LocalVersionPath) ? Parse(File.ReadAllText(LocalVersionPath)) : null;
        }

        /// <summary>
        /// Keeps the downloaded version.txt as the local one, as it came from the server.
        /// </summary>
        public static void WriteLocalVersionFile(AppVersion version)
        {
            GameUtility.CheckFileAndCreateDirWhenNeeded(LocalVersionPath);
            // Once any download has succeeded, the server's exact text is written. Before that,
            // the given version is serialized by JsonUtility instead, whose formatting may differ
            // from the server's.
            File.WriteAllText(LocalVersionPath, downloadedText ?? JsonUtility.ToJson(version));
        }
    }
}
