/*
 * Runs the startup patch flow for a Unity scene: it builds the progress and notice UI, loads the
 * Lua asset bundle and starts Lua, then goes straight to the login scene or checks the server for
 * updates. On first run it copies the MD5 list, every file named in it and then version.txt from
 * StreamingAssets into the persistent data path. It posts a version request, compares the reply
 * with the local version, downloads the MD5 list and then each changed file one at a time from a
 * queue, and writes the local version and MD5 files at the end. It then loads every listed
 * .assetbundle from persistent storage, builds the asset map, resets Lua and loads the login
 * scene. The progress fields are shared with Update, which redraws the bar from them while
 * downloading is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using XLua;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelmeLix;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class Patch : MonoBehaviour
{
    /// <summary>
    /// Filled in by OnLoadPatchPrefab; SetLoadDesc and the progress setters dereference them, so
    /// InitPatchPrefab must finish before any stage reports progress.
    /// </summary>
    private Slider sliderLoad;
    private Text txtLoadPercent;
    private Text txtLoadDesc;

    /// <summary>
    /// Two-button dialog used for every error and prompt; cancel always calls QuitGame, confirm
    /// retries a step.
    /// </summary>
    private UINoticeTip noticeTip;

    private string _randomStr;
    private string currentPlatform;
    private bool isMobilePlatform;

    /// <summary>
    /// Byte totals in the MD5 list's size units: assetSize is the whole batch, loadAssetSize the
    /// files already finished, currentAssetSize the file in flight; Update blends them into one bar
    /// value.
    /// </summary>
    private int assetSize;
    private int loadAssetSize;
    private int currentAssetSize;
    /// <summary>
    /// Consecutive failures of the file at the head of the queue; reset only when a file succeeds.
    /// </summary>
    private int failCount;
    /// <summary>
    /// While true, Update polls WWWManager and overwrites the slider every frame.
    /// </summary>
    private bool downloading;
    private AppVersion appVersion;

    private string _downloadUrl = "http://mobile.example/game/joinroom/";

    private string patchAssetBundleName = "ui/patch.assetbundle";
    private string noticeAssetBundleName = "ui/uinoticetip.assetbundle";

    private string patchPrefabName = "UI/Patch/Patch.prefab";
    private string noticePrefabName = "UI/UINoticeTip/UINoticeTip.prefab";

    private string luaAssetBunleName = AssetBundleUtility.AssetBundlePathToAssetBundleName(
        AssetBundleUtility.PackagePathToAssetsPath("LuaScripts"));

    /// <summary>
    /// Download queue; index 0 is always the file being fetched and is removed only after it
    /// succeeds.
    /// </summary>
    private List<MD5Data> needUpdateResource = new List<MD5Data>();
    /// <summary>
    /// Filled from the local MD5 list by LoadAssetBundle, then loaded in order by
    /// OnLoadAseetBundle.
    /// </summary>
    private List<MD5Data> needLoadAssetbundle = new List<MD5Data>();

    /// <summary>
    /// True when persistent version.txt exists; decides whether the UI bundles, the Lua bundle and
    /// the extraction are copied from StreamingAssets.
    /// </summary>
    private bool isExistAssetBundle = false;

    /// <summary>
    /// Set from the server reply; a value of zero or less turns off the matching version check.
    /// </summary>
    private int minimumVer;
    private int permissionVer;
    private bool isCloseWeChatPay = false;

    /// <summary>
    /// Order matters: the existence flag must be set before InitPatchPrefab and InitLuaAssetBundle
    /// read it, the UI must exist before any progress text, and the Lua bundle must be registered
    /// before XLuaManager.Init.
    /// </summary>
    private IEnumerator Start()
    {
        CheckMobilePlatform();

        SetLocalVersionExist();

        ResourceManager.Instance.ClearAllAssetBundle();

        yield return InitPatchPrefab();

        yield return InitLuaAssetBundle();

        XLuaManager.Instance.Init();
        XLuaManager.Instance.StartHotfix(false);

        // Used in the version request body and in every download URL, so it must be set before
        // DownloadVerFile runs.
        currentPlatform = AssetBundleUtility.GetPlatformName(Application.platform);

        // With patching off nothing is copied or downloaded, and appVersion stays null.
        if (GameConfig.EnablePatch)
        {
            if (isMobilePlatform)
            {
                PlatformWrapper.StaticUmengOnEvent("EnterPatch", "启动游戏");
            }
            CheckExtractResource();
        }
        else
        {
            JumpLoginScene();
        }
    }

    private void CheckMobilePlatform()
    {
        isMobilePlatform = Application.platform == RuntimePlatform.IPhonePlayer ||
                                          Application.platform == RuntimePlatform.Android;
    }

    /// <summary>
    /// 解压缩 persistentPath
    /// </summary>
    private void CheckExtractResource()
    {
        // version.txt is copied last in OnExtractResource, so its presence means a full extraction
        // finished; an interrupted extraction reruns on the next start.
        if (isExistAssetBundle)
        {
            DownloadVerFile();
        }
        else
        {
            StartCoroutine(OnExtractResource());
        }
    }

    private void SetExtractProgress(float value)
    {
        sliderLoad.value = value;
        // The cast truncates, so 0.999 shows "99%".
        txtLoadPercent.text = (int)(value * 100) + "%";
    }

    IEnumerator OnExtractResource()
    {
        SetLoadDesc("解压资源文件");

        string dataPath = AssetBundleUtility.GetPersistentDataPath();
        string resPath = AssetBundleUtility.GetStreamingAssetsDataPath();
        string inFile = GameUtility.CombineToUnityPath(resPath, "MD5File.bytes");
        string outFile = GameUtility.CombineToUnityPath(dataPath, "MD5File.bytes");

        // The MD5 list is copied first because its lines name the files to extract, and it is read
        // from the persistent copy because File cannot read StreamingAssets on Android.
        yield return AsyncCopyFile(inFile, outFile);

        string[] files = File.ReadAllLines(outFile);
        int filesLength = files.Length;
        int extractCount = 0;
        foreach (var file in files)
        {
            // Each line is pipe-separated with the relative path first, e.g.
            // "ui/patch.assetbundle|md5|120"; only the path is used here.
            string[] fs = file.Split('|');
            inFile = GameUtility.CombineToUnityPath(resPath, fs[0]);
            outFile = GameUtility.CombineToUnityPath(dataPath, fs[0]);
            Debug.Log("正在解包文件" + extractCount + ":>" + inFile);

            GameUtility.CheckFileAndCreateDirWhenNeeded(outFile);
            yield return AsyncCopyFile(inFile, outFile);

            // Pre-increment makes the last file reach 1.0; with 4 files the bar shows 25%, 50%,
            // 75%, 100%.
            var progress = (float)(++extractCount) / filesLength;
            SetExtractProgress(progress);
        }

        inFile = GameUtility.CombineToUnityPath(resPath, "version.txt");
        outFile = GameUtility.CombineToUnityPath(dataPath, "version.txt");

        yield return AsyncCopyFile(inFile, outFile);
        DownloadVerFile();
    }

    private void DownloadVerFile()
    {
        SetLoadDesc("获取版本文件");

        // Offline: confirm calls OnDownloadVerFile directly, which retries the request without
        // this network check.
        if (!GameUtility.NetAvailable)
        {
            Debug.Log("网络错误，请检查网络");
            noticeTip.ShowTwoBtnTip("提示", "获取版本文件失败，请检查网络后重试~", "取消",
                "确定", QuitGame, OnDownloadVerFile);
            return;
        }
        OnDownloadVerFile();
    }

    public void OnDownloadVerFile()
    {
        StartCoroutine(AsyncDownloadVersion());
    }

    IEnumerator AsyncDownloadVersion()
    {
        Debug.Log("Download Version file");
        downloading = true;
        // assetSize is zeroed so Update shows WWWManager's raw progress during this request.
        assetSize = 0;

        VersionNameCmdModel requestArgs = new VersionNameCmdModel()
        {
            cmd = "version",
            args = new VersionNameArgsModel()
            {
                platform = currentPlatform.ToLower()
            }
        };

        string body = JsonUtility.ToJson(requestArgs);
        string downloadUrl = GetServerUrl() + "php.action";
        Debug.Log(downloadUrl);

        // Put attaches the JSON as the upload body; switching the method sends that same body as a
        // POST.
        var webReqeust = UnityWebRequest.Put(downloadUrl, body);
        webReqeust.method = "POST";

        yield return webReqeust.Send();

        // Only a 200 reply counts; any other code or a network error takes the fail path.
        if (!webReqeust.isError && webReqeust.responseCode == 200)
        {
            string result = webReqeust.downloadHandler.text;
            VersionNameResultModel versionModel = JsonUtility.FromJson<VersionNameResultModel>(result);

            if (isMobilePlatform)
            {
                PlatformWrapper.StaticUmengOnEvent("GetVerNameSucc", "版本名称获取成功");
            }

            minimumVer = versionModel.minimumVer;
            permissionVer = versionModel.permissionsVer;
            // Runs before the version comparison so the WeChat pay flag is set on both branches.
            CheckiOSAPI(permissionVer);

            // The local key is the local version MD5, '!' and "version.txt"; it is compared as a
            // plain string with the server's version field.
            string oldVersion = string.Format("{0}{1}{2}", DownloadVersionFile.GetLocalVersionMD5(), '!', "version.txt");
            if (oldVersion != versionModel.version)
            {
                string url = string.Format("{0}/{1}/{2}/{3}", versionModel.url,
                    "AssetBundles", currentPlatform, versionModel.version);
                new DownloadVersionFile(url, 3, 1, DownloadVersionCompleted);
            }
            else
            {
                // Up to date: reports success with the locally stored AppVersion, skipping the MD5
                // list and going straight to loading bundles.
                DownloadVersionCompleted(VersionResType.DownloadSuccess, DownloadVersionFile.GetLocalVersionForApp());
            }
        }
        else
        {
            Debug.Log(webReqeust.error);
            DownloadVersionCompleted(VersionResType.DownloadFail);
        }
        // Disposed after both branches, once the reply text has been parsed.
        webReqeust.Dispose();
    }

    private void QuitGame()
    {
        Application.Quit();
    }

    private bool CheckBigVersion()
    {
        // Zero or less means the server set no minimum.
        if (minimumVer <= 0)
        {
            return false;
        }
        // E.g. client version "105" with minimumVer 110 gives true, shows the app-download dialog
        // and stops the flow; Convert.ToInt32 throws if the version string is not numeric.
        var result = Convert.ToInt32(GameConfig.GetCsVersion()) < minimumVer;
        if (result)
        {
            noticeTip.ShowTwoBtnTip("提示", "您的游戏版本过低，请点击\"确认\"下载最新版本~", "取消",
                "确定", QuitGame, DownloadApp);
        }
        return result;
    }

    private void DownloadApp()
    {
        Application.OpenURL(appVersion.app_download_url);
    }

    /// <summary>
    /// version is null on the failure path; when present it is stored first because the MD5 URL,
    /// file URLs and UpdateFinish all read appVersion, and a too-old client halts here before any
    /// case runs.
    /// </summary>
    private void DownloadVersionCompleted(VersionResType type, AppVersion version = null)
    {
        downloading = false;
        if(version != null)
        {
            appVersion = version;
            if (CheckBigVersion())
            {
                return;
            }
        }
        
        // DownloadSuccess goes to loading bundles, Different to fetching the MD5 list; the other
        // two cases offer a retry from the version request.
        switch (type)
        {
            case VersionResType.DownloadFail: 
                Debug.Log("Version 下载失败");
                noticeTip.ShowTwoBtnTip("提示", "获取版本文件失败，请检查网络后重试~", "取消", "确定", QuitGame, OnDownloadVerFile);
                break;
            case VersionResType.DownloadSuccess:

                StartCoroutine(LoadAssetBundle());

                break;
            case VersionResType.Different: 
                DownloadMD5File();
                break;
            case VersionResType.Unusual: 
                Debug.Log("Version 解析异常");
                noticeTip.ShowTwoBtnTip("提示", "获取版本文件异常，请检查网络后重试~", "取消", "确定", QuitGame, OnDownloadVerFile);
                break;
            default: break;
        }
    }

    private void DownloadMD5File()
    {
        SetLoadDesc("获取补丁列表");

        if (!GameUtility.NetAvailable)
        {
            Debug.Log("获取MD5文件,网络错误，请检查网络");
            noticeTip.ShowTwoBtnTip("提示", "获取补丁列表文件失败，请检查网络后重试~", "取消",
                "确定", QuitGame, OnDownloadVerFile);
            return;
        }
        OnDownloadMD5File();
    }

    private void OnDownloadMD5File()
    {
        downloading = true;
        assetSize = 0;

        // URL shape: res_download_url/AssetBundles/<platform>/<md5file>.
        string url = string.Format("{0}/{1}/{2}/{3}", appVersion.res_download_url, "AssetBundles", currentPlatform, appVersion.md5file);
        new DownloadMd5File(url, appVersion.md5file, DownloadMD5FileCompleted);
    }

    private void DownloadMD5FileCompleted(DownloadStatus status, List<MD5Data> differentMD5)
    {
        downloading = false;
        switch (status)
        {
            case DownloadStatus.Done:
                Debug.Log("MD5 文件下载完成");
                // The list from the callback becomes the download queue.
                needUpdateResource = differentMD5;
                DownloadFileSizeHint();
                break;
            case DownloadStatus.Failed:
                Debug.Log("MD5 文件下载失败！");
                // Retry restarts from the version request, not from the MD5 list.
                noticeTip.ShowTwoBtnTip("提示", "获取补丁列表文件失败，请检查网络后重试~", "取消", "确定", QuitGame, OnDownloadVerFile);
                break;
                        default:
                Debug.Log("MD5 文件异常");
                noticeTip.ShowTwoBtnTip("提示", "获取补丁列表文件异常，请检查网络后重试~", "取消", "确定", QuitGame, OnDownloadVerFile);
                break;
        }
    }

    /// <summary>
    /// Values under 1024 are shown as KB, larger ones divided by 1024 with two decimals: 2560 gives
    /// "2.50MB".
    /// </summary>
    private string FileSizeFormat(int size)
    {
        if (size < 1024)
        {
            return size + "KB";
        }
        return string.Format("{0:N2}MB", size / 1024f);
    }

    private void DownloadFileSizeHint()
    {
        // Set before any prompt so the bar tracks progress once downloading starts.
        downloading = true;
        SetLoadDesc("更新资源文件");

        // Adds to assetSize, which OnDownloadMD5File zeroed, so the total covers just this queue.
        foreach (var item in needUpdateResource)
        {
            assetSize += item.size;
        }

        if (!GameUtility.NetAvailable)
        {
            Debug.Log("下载补丁,网络错误，请检查网络");
            noticeTip.ShowTwoBtnTip("提示", "获取补丁文件失败，请检查网络后重试~", "取消", "确定", QuitGame, UpdateResource);
            return;
        }

        // On mobile data the user must confirm the size first; confirm starts UpdateResource,
        // cancel quits.
        if (!GameUtility.IsWifi)
        {
            Debug.Log("不是wifi,提示下载大小");
            string sizeTip = string.Format("本次更新文件约为{0},点击确定即可进行下载更新，点击取消退出游戏。\n当前为非Wifi网络环境，建议使用Wifi下载。",
                FileSizeFormat(assetSize));
            noticeTip.ShowTwoBtnTip("提示", sizeTip, "取消", "确定", QuitGame, UpdateResource);

            return;
        }
        UpdateResource();
    }

    private void UpdateResource()
    {
        Debug.Log("Update resource count = " + needUpdateResource.Count);
        // An empty queue finishes at once, still writing the local version and MD5 files.
        if (needUpdateResource.Count > 0 )
        {
            var md5Data = needUpdateResource[0];
            currentAssetSize = md5Data.size;

            string directoryName = Path.GetDirectoryName(md5Data.name);
            string fileName = Path.GetFileName(md5Data.name);
            // The server stores each file as md5 + '!' + name in the same directory:
            // "ui/a.assetbundle" with md5 "abc" becomes "ui/abc!a.assetbundle", while the local
            // path keeps the plain name.
            fileName = string.Format("{0}/{1}{2}{3}", directoryName, md5Data.md5, '!', fileName);

            string url = string.Format("{0}/{1}/{2}/{3}", appVersion.res_download_url, "AssetBundles", currentPlatform, fileName);
            string filePath = string.Format("{0}/{1}", "AssetBundles", md5Data.name);

            // Only one file is requested at a time; DoneUpdateResource continues the chain.
            WWWManager.Instance.BackgroupDownload(url, filePath, DoneUpdateResource);
        }
        else
        {
            UpdateFinish();
        }
    }

    private void DoneUpdateResource(DownloadStatus status)
    {
        switch (status)
        {
            case DownloadStatus.Done:
                CheckAllUpdateDone();
                break;
            case DownloadStatus.Failed:
                // Two failures retry silently; from the third on, each failure asks the user,
                // since the count is not reset until a file succeeds.
                failCount++;
                if (failCount >= 3)
                {
                    noticeTip.ShowTwoBtnTip("提示", "获取补丁文件失败，请检查网络后重试~", "取消", "确定", QuitGame, UpdateResource);
                }
                else
                {
                    UpdateResource();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The head is removed only here, after success, so a failed file is retried rather than
    /// skipped.
    /// </summary>
    private void CheckAllUpdateDone()
    {
        failCount = 0;
        loadAssetSize += currentAssetSize;
        currentAssetSize = 0;
        needUpdateResource.RemoveAt(0);
        if (needUpdateResource.Count == 0)
        {
            UpdateFinish();
        }
        else
        {
            UpdateResource();
        }
    }

    private void UpdateFinish()
    {
        downloading = false;
        // Local version and MD5 files are written only after every queued file has arrived.
        DownloadVersionFile.WriteLocalVersionFile(appVersion);
        DownloadMd5File.WriteLocalMD5File();

        StartCoroutine(LoadAssetBundle());
    }

    private void JumpLoginScene()
    {
        // The Lua environment is reset before the scene load so the login scene starts with the
        // current version and permission settings applied.
        ResetXLuaEnv();
        SceneManager.LoadScene("LogInScene");
    }

    /// <summary>
    /// 新的xlua环境开始热更
    /// </summary>
    private void ResetXLuaEnv()
    {        
        XLuaManager.Instance.Restart();
        XLuaManager.Instance.StartHotfix(false);
        // appVersion is null when patching is disabled, so no version is passed.
        if(appVersion != null)
        {
            XLuaManager.Instance.SetCurVersion(appVersion.version);
        }
        if (isCloseWeChatPay)
        {
            XLuaManager.Instance.CloseWeChatPay();
        }
        XLuaManager.Instance.SetPermissionVersion(permissionVer);
    }

    #region 加载AssetBundle

    IEnumerator LoadAssetBundle()
    {
        // Waits one frame before reading the MD5 list.
        yield return null;

        SetLoadDesc("加载资源文件");

        string dataPath = AssetBundleUtility.GetPersistentDataPath();
        string localMD5FilePath = GameUtility.CombineToUnityPath(dataPath, "MD5File.bytes");
        string[] md5Files = GameUtility.SafeReadAllLines(localMD5FilePath);

        assetSize = 0;
        loadAssetSize = 0;
        foreach (var file in md5Files)
        {
            string[] sps = file.Split('|');
            // Only .assetbundle entries are loaded; the third field is the size, and
            // Convert.ToInt32 throws if it is missing or not numeric.
            if (Path.GetExtension(sps[0]) != ".assetbundle")
                continue;

            var md5 = new MD5Data() { name = sps[0], md5 = sps[1], size = Convert.ToInt32(sps[2]) };
            assetSize += md5.size;
            needLoadAssetbundle.Add(md5);
        }
        StartCoroutine(OnLoadAseetBundle());
    }

    private void SetLoadAssetBundleProgress(float value)
    {
        sliderLoad.value = value;
        txtLoadPercent.text = (int)(value * 100) + "%";
    }

    IEnumerator OnLoadAseetBundle()
    {
        int count = needLoadAssetbundle.Count;
        int loadCount = 0;

        foreach (var item in needLoadAssetbundle)
        {
            string assetBundleName = item.name;
            // Any bundle already registered under this name is removed before the new one is
            // added.
            ResourceManager.Instance.DeleteAssetBundle(assetBundleName);
            string url = AssetBundleUtility.GetPersistentDataPath(assetBundleName);

            AssetBundle bundle = AssetBundle.LoadFromFile(url);

            if (bundle != null)
            {
                ResourceManager.Instance.AddAssetBundle(bundle);
            }
            else
            {
                Debug.LogError("load assetbundle error!");
                // A failed load ends the coroutine, so the asset map is not built and the login
                // scene is never loaded.
                yield break;
            }
            // Yields a frame on the first bundle and every 100th after it so the bar can redraw
            // during long loads.
            if (loadCount % 100 == 0)
            {
                yield return null;
            }
            var progress = (float)(++loadCount) / count;
            SetLoadAssetBundleProgress(progress);
        }

        ResourceManager.Instance.InitAssetsMap();
        JumpLoginScene();
    }

    #endregion

    private void Update()
    {
        if (downloading)
        {
            float progress = WWWManager.Instance.GetProcess();

            if (assetSize > 0)
            {
                // E.g. assetSize 300, loadAssetSize 100, currentAssetSize 200 and file progress
                // 0.5 give (0.5*200+100)/300 = 0.667, shown as "66%".
                progress = (progress * currentAssetSize + loadAssetSize) / assetSize;
            }

            sliderLoad.value = progress;
            txtLoadPercent.text = (int)(progress * 100) + "%";
        }
    }

    /// <summary>
    /// On Android, StreamingAssets is inside the APK, so it is read through WWW and written out;
    /// elsewhere File.Copy overwrites the target. The final wait lets the frame finish before the
    /// caller continues.
    /// </summary>
    public static IEnumerator AsyncCopyFile(string inFile, string outFile)
    {
        Debug.Log("inFile =" + inFile);
        Debug.Log("outFile =" + outFile);
        GameUtility.CheckFileAndCreateDirWhenNeeded(outFile);
        if (Application.platform == RuntimePlatform.Android)
        {
            var request = new WWW(inFile);
            yield return request;
            if (request.isDone)
                File.WriteAllBytes(outFile, request.bytes);
            request.Dispose();
            yield return 0;
        }
        else File.Copy(inFile, outFile, true);

        yield return new WaitForEndOfFrame();
    }

    private void SetLocalVersionExist()
    {
        if (GameConfig.EnablePatch)
        {
            // version.txt is the marker that a previous extraction finished.
            string localVersionPath = AssetBundleUtility.GetPersistentDataPath("version.txt");
            localVersionPath = GameUtility.FormatToUnityPath(localVersionPath);
            isExistAssetBundle = File.Exists(localVersionPath);
        }
    }

    private IEnumerator InitLuaAssetBundle()
    {
        if (GameConfig.EnablePatch)
        {
            Debug.Log("Init Lua Assetbundle " + isExistAssetBundle);
            // Copied from StreamingAssets only on first run; later runs load the persistent copy.
            if (!isExistAssetBundle)
            {
                string outFile = GameUtility.CombineToUnityPath(
                    AssetBundleUtility.GetPersistentDataPath(),
                    luaAssetBunleName);
                string inFile = GameUtility.CombineToUnityPath(
                    AssetBundleUtility.GetStreamingAssetsDataPath(),
                    luaAssetBunleName);

                yield return AsyncCopyFile(inFile, outFile);
            }

            OnLoadLuaAssetBundle();
        }

        yield return null;
    }

    private void OnLoadLuaAssetBundle()
    {
        string url = AssetBundleUtility.GetPersistentDataPath(luaAssetBunleName);
        AssetBundle bundle = AssetBundle.LoadFromFile(url);
        ResourceManager.Instance.AddAssetBundle(bundle);
    }

    private IEnumerator InitPatchPrefab()
    {
        // The patch and notice UI bundles are copied only on first run; after that the persistent
        // copies are used.
        if (GameConfig.EnablePatch && !isExistAssetBundle)
        {
            yield return CopyPatchAssetBundle();
        }

        yield return OnLoadPatchPrefab();
    }

    private IEnumerator CopyPatchAssetBundle()
    {
        string dataPath = AssetBundleUtility.GetPersistentDataPath();
        string resPath = AssetBundleUtility.GetStreamingAssetsDataPath();
        string[] copyFileNames = new string[] { patchAssetBundleName, noticeAssetBundleName };

        foreach (var fileName in copyFileNames)
        {
            string inFile = GameUtility.CombineToUnityPath(resPath, fileName);
            string outFile = GameUtility.CombineToUnityPath(dataPath, fileName);

            yield return AsyncCopyFile(inFile, outFile);
        }
    }

    /// <summary>
    /// 是否使用patch方式生成预设物
    /// </summary>
    private GameObject GenGameObject(string assetName, string prefabName)
    {
        GameObject gameObject;
        if (GameConfig.EnablePatch)
        {
            string url = AssetBundleUtility.GetPersistentDataPath(assetName);
            AssetBundle bundle = AssetBundle.LoadFromFile(url);
            // Prefabs are looked up by their full project path, e.g.
            // "Assets/Resources/UI/Patch/Patch.prefab".
            string filePath = string.Format("Assets/{0}/{1}", "Resources", prefabName);
            
            var asset = bundle.LoadAsset<GameObject>(filePath);
            
            gameObject = Instantiate(asset, transform);

            // Unload(false) frees the bundle but keeps the instantiated object and its loaded
            // assets.
            bundle.Unload(false);
        }
        else
        {
            // Resources.Load takes a path without extension: "UI/Patch/Patch.prefab" becomes
            // "UI/Patch/Patch".
            int index = prefabName.LastIndexOf(".");
            if (index != -1)
            {
                prefabName = prefabName.Substring(0, index);
            }
            var asset = Resources.Load<GameObject>(prefabName);

            gameObject = Instantiate(asset, transform);
        }

        return gameObject;
    }

    private IEnumerator OnLoadPatchPrefab()
    {
        GameObject patchGameObject = GenGameObject(patchAssetBundleName, patchPrefabName);
        GameObject noticeGameObject = GenGameObject(noticeAssetBundleName, noticePrefabName);

        // These child names must exist in the prefab, since Find returns null for a missing child.
        sliderLoad = patchGameObject.transform.Find("LoadingBar").GetComponent<Slider>();
        txtLoadPercent = patchGameObject.transform.Find("LoadingPercent").GetComponent<Text>();
        txtLoadDesc = patchGameObject.transform.Find("LoadingDesc").GetComponent<Text>();
        
        noticeTip = noticeGameObject.transform.GetComponent<UINoticeTip>();
        // Hidden until ShowTwoBtnTip is called.
        noticeGameObject.SetActive(false);

        yield break;
    }

    private void CheckiOSAPI(int permissionsVer)
    {
        if (permissionsVer <= 0)
        {
            return;
        }

        // E.g. client version 120 against permissionsVer 110 sets the flag; ResetXLuaEnv applies
        // it when the Lua environment restarts.
        if (Convert.ToInt32(GameConfig.GetCsVersion()) > permissionsVer)
        {
            // 闭包需要将协议关闭的微信支付代码
            isCloseWeChatPay = true;
        }
    }

    private void SetLoadDesc(string desc)
    {
        txtLoadDesc.text = desc;
        // Each new stage starts the bar and percentage back at 0.
        txtLoadPercent.text = string.Format ("{0}%", 0);
        sliderLoad.value = 0;
    }

    public string GetServerUrl()
    {
        return string.Format("http://{0}:{1}/", GameConfig.Uri, "80");
    }
}
