/*
 * A lazily created singleton holding one LuaEnv, whose custom loader resolves require names
 * through GetLuaScriptTextAsset. Scripts come either from the Lua bundle via ResourceManager or
 * from the project's LuaScripts folder. Init creates the env only once; Restart stops the hotfix,
 * disposes the env and builds a fresh one, losing all Lua state and globals. StartHotfix requires
 * or reloads HotfixMain and calls its Start. Lua calls go through SafeDoString, which does nothing
 * without an env and logs errors.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using XLua;

namespace MelmeLix
{
    /// <summary>
    /// Holds the game's one Lua env: its loader finds "a.b" as the script a/b.lua, in Assets/LuaScripts or,
    /// with patching, in the Lua bundle. The hotfix entry (HotfixMain) is started and stopped from here.
    /// </summary>
    public class XLuaManager
    {
        public const string luaAssetbundleAssetName = "Assets/LuaScripts";
        public const string hotfixMainScriptName = "HotfixMain";

        private static XLuaManager instance;

        public static XLuaManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XLuaManager();
                }
                return instance;
            }
        }

        private LuaEnv luaEnv;

        public void Init()
        {
            if (luaEnv == null)
            {
                // InitLuaEnv on its own always builds a new env, whereas Init keeps an existing
                // one.
                InitLuaEnv();
            }
        }

        public void InitLuaEnv()
        {
            luaEnv = new LuaEnv();
            luaEnv.AddLoader(CustomLoader);
        }

        public LuaEnv GetLuaEnv()
        {
            return luaEnv;
        }

        /// <summary>
        /// A fresh env replaces the old one.
        /// </summary>
        public void Restart()
        {
            // Stop runs on the old env before it is disposed, while there is still something to
            // stop.
            StopHotfix();
            if (luaEnv != null)
            {
                luaEnv.Dispose();
            }
            InitLuaEnv();
        }

        public void ClearLuaAssetBundle()
        {
            // Removes "luascripts.assetbundle", which matches only if the Lua bundle was added
            // under that name.
            ResourceManager.Instance.DeleteAssetBundle(
                AssetBundleUtility.AssetBundlePathToAssetBundleName(luaAssetbundleAssetName));
        }

        public string GetLuaScriptContent(string fileName)
        {
            TextAsset asset = GetLuaScriptTextAsset(ref fileName);
            return asset == null ? null : asset.text;
        }

        /// <summary>
        /// "a.b" -> the asset of Assets/LuaScripts/a/b.lua; fileName becomes the path it was looked for under.
        /// </summary>
        public TextAsset GetLuaScriptTextAsset(ref string fileName)
        {
            // Every dot becomes a slash: "ui.login" gives "ui/login.lua", and a name already
            // ending in ".lua" gives ".../lua.lua".
            string scriptPath = fileName.Replace(".", "/") + ".lua";
            if (GameConfig.EnablePatch)
            {
                // With patching on, only the loaded bundles are searched, for example for
                // "Assets/LuaScripts/ui/login.lua.bytes"; a file on disk is not used as a
                // fallback.
                fileName = luaAssetbundleAssetName + "/" + scriptPath + ".bytes";
                return ResourceManager.Instance.LoadAsset<TextAsset>(fileName);
            }
            // Without patching, the script is read from disk, for example from dataPath +
            // "/LuaScripts/ui/login.lua".
            fileName = GameUtility.CombineToUnityPath(Application.dataPath, "LuaScripts/" + scriptPath);
            return File.Exists(fileName) ? new TextAsset(File.ReadAllText(fileName)) : null;
        }

        public byte[] CustomLoader(ref string filePath)
        {
            TextAsset asset = GetLuaScriptTextAsset(ref filePath);
            // Returning null tells xLua that this loader has no such script.
            return asset == null ? null : Encoding.UTF8.GetBytes(asset.text);
        }

        public void StartHotfix(bool isRestart = false)
        {
            if (luaEnv == null)
            {
                return;
            }
            if (isRestart)
            {
                StopHotfix();
                // require caches modules in package.loaded, so a restart must reload to run the
                // new script; a first start only requires it.
                ReloadScript(hotfixMainScriptName);
            }
            else
            {
                SafeDoString(string.Format("require('{0}')", hotfixMainScriptName));
            }
            // Start is called on the global HotfixMain, so the script must set that global.
            SafeDoString("HotfixMain.Start()");
        }

        public void StopHotfix()
        {
            // The guard makes this a no-op when HotfixMain was never loaded, as on a Restart
            // before any start.
            SafeDoString("if HotfixMain then HotfixMain.Stop() end");
        }

        /// <summary>
        /// Runs Lua; an error is logged, never thrown.
        /// </summary>
        public void SafeDoString(string luaScriptContent)
        {
            if (luaEnv == null)
            {
                return;
            }
            try
            {
                luaEnv.DoString(luaScriptContent);
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("xLua exception : {0}\n {1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Drops the loaded module and requires it again.
        /// </summary>
        public void ReloadScript(string luaName)
        {
            // Clearing the cache entry makes the next require run the loaders and the file again.
            SafeDoString(string.Format("package.loaded['{0}'] = nil", luaName));
            SafeDoString(string.Format("require('{0}')", luaName));
        }

        public void CloseWeChatPay()
        {
            luaEnv.Global.Set("CLOSE_WECHAT_PAY", true);
        }

        public void SetCurVersion(string versionStr)
        {
            // These globals live on the current env, so they are lost on Restart and must be set
            // again. luaEnv must already exist, which Init ensures.
            luaEnv.Global.Set("CUR_VERSION", versionStr);
        }

        public void SetPermissionVersion(int versionPermission)
        {
            luaEnv.Global.Set("PERMISSION_VERSION", versionPermission);
        }
    }
}
