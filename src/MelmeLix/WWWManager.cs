/*
 * Lazily creates one WWWManager on its own GameObject that survives scene loads, and runs every
 * download as a coroutine on it, so callbacks arrive later on the main thread. BackgroupDownload
 * writes one file and records it as current for GetProcess. DownloadText retries and hands back
 * text, and never touches current.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace MelmeLix
{
    /// <summary>
    /// Runs the patcher's downloads: one file at a time into persistentDataPath, with its progress.
    /// </summary>
    public class WWWManager : MonoBehaviour
    {
        private static WWWManager instance;
        private WWW current;

        public static WWWManager Instance
        {
            get
            {
                // Unity's bool test is false for a destroyed component, so a destroyed manager is
                // replaced by a new one.
                if (!instance)
                {
                    var go = new GameObject("WWWManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<WWWManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// The current download's progress, from 0 to 1.
        /// </summary>
        public float GetProcess()
        {
            // Reports the most recent BackgroupDownload. Text downloads are not reported, and 0
            // comes back before any download has started.
            return current == null ? 0 : current.progress;
        }

        /// <summary>
        /// Downloads url into persistentDataPath/filePath.
        /// </summary>
        public void BackgroupDownload(string url, string filePath, Action<DownloadStatus> callback)
        {
            StartCoroutine(Download(url, filePath, callback));
        }

        private IEnumerator Download(string url, string filePath, Action<DownloadStatus> callback)
        {
            current = new WWW(url);
            yield return current;
            if (!string.IsNullOrEmpty(current.error))
            {
                Debug.Log("download fail: " + url + " " + current.error);
                callback(DownloadStatus.Failed);
                yield break;
            }
            // The file goes directly under persistentDataPath, not under its AssetBundles folder,
            // and an existing file is overwritten.
            string outFile = GameUtility.CombineToUnityPath(Application.persistentDataPath, filePath);
            GameUtility.CheckFileAndCreateDirWhenNeeded(outFile);
            File.WriteAllBytes(outFile, current.bytes);
            callback(DownloadStatus.Done);
        }

        /// <summary>
        /// Downloads url as text: up to tryCount tries, retryDelay seconds apart; null when every try failed.
        /// </summary>
        public void DownloadText(string url, int tryCount, float retryDelay, Action<string> callback)
        {
            StartCoroutine(DownloadTextTries(url, tryCount, retryDelay, callback));
        }

        private IEnumerator DownloadTextTries(string url, int tryCount, float retryDelay, Action<string> callback)
        {
            // With tryCount 3 and retryDelay 1, the sequence is: try, wait 1 s, try, wait 1 s,
            // try, then callback with null if all three failed. A tryCount of 0 or less calls back
            // null without making any request.
            for (int i = 0; i < tryCount; i++)
            {
                if (i > 0)
                {
                    // The wait is measured in Time.time, which is scaled game time.
                    float until = Time.time + retryDelay;
                    while (Time.time < until)
                    {
                        yield return null;
                    }
                }
                var www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    callback(www.text);
                    yield break;
                }
                Debug.Log("download fail: " + url + " " + www.error);
            }
            callback(null);
        }
    }
}
