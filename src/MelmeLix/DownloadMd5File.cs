/*
 * Fetches the server's MD5 list through WWWManager with three tries one second apart and parses
 * it. Each entry is compared with the local MD5File.bytes and the files on disk. The callback runs
 * later, from the download coroutine, with Failed, Unusual, or Done plus the entries to fetch. The
 * accepted text is kept in a static field so WriteLocalMD5File can store that same text as the
 * local list, so that call must follow a successful download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MelmeLix
{
    /// <summary>
    /// Downloads the server's MD5File and hands back the entries whose md5 differs from the local MD5File's,
    /// or that the device lacks.
    /// </summary>
    public class DownloadMd5File
    {
        private static string downloadedText;

        public DownloadMd5File(string url, string md5FileName, Action<DownloadStatus, List<MD5Data>> callback)
        {
            WWWManager.Instance.DownloadText(url, 3, 1, text =>
            {
                if (text == null)
                {
                    callback(DownloadStatus.Failed, null);
                    return;
                }
                // Splitting on both '\n' and '\r' and dropping empty pieces handles CRLF line ends
                // and blank lines. A single malformed line makes Parse return null, so the whole
                // list is reported as Unusual.
                List<MD5Data> remote = Parse(text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
                if (remote == null)
                {
                    callback(DownloadStatus.Unusual, null);
                    return;
                }
                downloadedText = text;
                var local = new Dictionary<string, string>();
                // A missing local file gives no lines and so an empty list; a malformed one gives
                // null and is treated the same way. In both cases every remote entry counts as
                // different. A name listed twice keeps its last md5.
                foreach (var item in Parse(GameUtility.SafeReadAllLines(LocalMD5FilePath)) ?? new List<MD5Data>())
                {
                    local[item.name] = item.md5;
                }
                var different = new List<MD5Data>();
                foreach (var item in remote)
                {
                    string md5;
                    // An entry is fetched if the device never listed it, or its md5 differs in an
                    // exact, case-sensitive comparison, or its file is gone from
                    // persistentDataPath/AssetBundles even though the md5 matches.
                    if (!local.TryGetValue(item.name, out md5) || md5 != item.md5 ||
                        !File.Exists(AssetBundleUtility.GetPersistentDataPath(item.name)))
                    {
                        different.Add(item);
                    }
                }
                callback(DownloadStatus.Done, different);
            });
        }

        private static string LocalMD5FilePath
        {
            get { return AssetBundleUtility.GetPersistentDataPath("MD5File.bytes"); }
        }

        /// <summary>
        /// "name|md5|size" lines; null when a line is malformed.
        /// </summary>
        private static List<MD5Data> Parse(string[] lines)
        {
            var list = new List<MD5Data>();
            foreach (var line in lines)
            {
                string[] sps = line.Split('|');
                int size;
                // "a|b|12" passes, while "a|b", "a|b|12|x" and "a|b|12KB" fail; empty name or md5
                // pieces are accepted.
                if (sps.Length != 3 || !int.TryParse(sps[2], out size))
                {
                    return null;
                }
                list.Add(new MD5Data() { name = sps[0], md5 = sps[1], size = size });
            }
            return list;
        }

        /// <summary>
        /// Keeps the downloaded MD5File as the local one.
        /// </summary>
        public static void WriteLocalMD5File()
        {
            GameUtility.CheckFileAndCreateDirWhenNeeded(LocalMD5FilePath);
            File.WriteAllText(LocalMD5FilePath, downloadedText);
        }
    }
}
