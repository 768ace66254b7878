/*
 * Exposes the manager class to Lua. `__Register` builds an instance method table and a class
 * table, and each static callback turns one Lua call into one C# call. Every instance callback
 * takes the target object from stack slot 1 and reads any argument from slot 2. It then calls the
 * matching C# member, pushes the results and returns how many values it pushed. Exceptions thrown
 * on the C# side become Lua errors that carry the exception text. The callback delegates are kept
 * in static fields, so `__Register` builds each one at most once.
 */
using XLua;


namespace XLua.CSObjectWrap
{
    using System;
    using UnityEngine;
    using LuaAPI = XLua.LuaDLL.Lua;
    
    /// <summary>
    /// Holds only static callbacks and their cached delegates; the public constructor does nothing,
    /// and Lua-side construction goes through `__CreateInstance` instead.
    /// </summary>
    public class MelmeLixXLuaManagerWrap 
    {
        /// <summary>
        /// Each field caches the delegate for one callback; the null checks in `__Register` mean it
        /// is built on first registration and reused later, and being static it stays referenced
        /// for as long as Lua may call it.
        /// </summary>
        private static XLua.LuaDLL.lua_CSFunction initFunc = null;
        private static XLua.LuaDLL.lua_CSFunction clearLuaAssetBundleFunc = null;
        private static XLua.LuaDLL.lua_CSFunction initLuaEnvFunc = null;
        private static XLua.LuaDLL.lua_CSFunction getLuaEnvFunc = null;
        private static XLua.LuaDLL.lua_CSFunction restartFunc = null;
        private static XLua.LuaDLL.lua_CSFunction getLuaScriptContentFunc = null;
        private static XLua.LuaDLL.lua_CSFunction getLuaScriptTextAssetFunc = null;
        private static XLua.LuaDLL.lua_CSFunction customLoaderFunc = null;
        private static XLua.LuaDLL.lua_CSFunction startHotfixFunc = null;
        private static XLua.LuaDLL.lua_CSFunction safeDoStringFunc = null;
        private static XLua.LuaDLL.lua_CSFunction stopHotfixFunc = null;
        private static XLua.LuaDLL.lua_CSFunction reloadScriptFunc = null;
        private static XLua.LuaDLL.lua_CSFunction closeWeChatPayFunc = null;
        private static XLua.LuaDLL.lua_CSFunction setCurVersionFunc = null;
        private static XLua.LuaDLL.lua_CSFunction setPermissionVersionFunc = null;
        private static XLua.LuaDLL.lua_CSFunction getInstanceFunc = null;
        private static XLua.LuaDLL.lua_CSFunction createInstanceFunc = null;
        
        public MelmeLixXLuaManagerWrap()
        {
        }
        
        public static void __Register(System.IntPtr L)
        {
            // The translator tied to this Lua state moves C# objects on and off the stack; every
            // callback looks it up again from L rather than storing it.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The 15 here is the number of `METHOD_IDX` registrations made before
            // `EndObjectRegister`, and the zeros mean no metamethods, getters or setters; adding
            // or removing a `RegisterFunc` call below means updating this count to match.
            Utils.BeginObjectRegister(typeof(MelmeLix.XLuaManager), L, translator, 0, 15, 0, 0, -1);
            if (initFunc == null) initFunc = new XLua.LuaDLL.lua_CSFunction(_m_Init);
            // The string is the name Lua code uses with colon syntax, for example `mgr:Init()`,
            // and it need not match the C# callback's name.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Init", initFunc);
            if (clearLuaAssetBundleFunc == null) clearLuaAssetBundleFunc = new XLua.LuaDLL.lua_CSFunction(_m_ClearLuaAssetBundle);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ClearLuaAssetBundle", clearLuaAssetBundleFunc);
            if (initLuaEnvFunc == null) initLuaEnvFunc = new XLua.LuaDLL.lua_CSFunction(_m_InitLuaEnv);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitLuaEnv", initLuaEnvFunc);
            if (getLuaEnvFunc == null) getLuaEnvFunc = new XLua.LuaDLL.lua_CSFunction(_m_GetLuaEnv);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetLuaEnv", getLuaEnvFunc);
            if (restartFunc == null) restartFunc = new XLua.LuaDLL.lua_CSFunction(_m_Restart);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Restart", restartFunc);
            if (getLuaScriptContentFunc == null) getLuaScriptContentFunc = new XLua.LuaDLL.lua_CSFunction(_m_GetLuaScriptContent);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetLuaScriptContent", getLuaScriptContentFunc);
            if (getLuaScriptTextAssetFunc == null) getLuaScriptTextAssetFunc = new XLua.LuaDLL.lua_CSFunction(_m_GetLuaScriptTextAsset);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetLuaScriptTextAsset", getLuaScriptTextAssetFunc);
            if (customLoaderFunc == null) customLoaderFunc = new XLua.LuaDLL.lua_CSFunction(_m_CustomLoader);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "CustomLoader", customLoaderFunc);
            if (startHotfixFunc == null) startHotfixFunc = new XLua.LuaDLL.lua_CSFunction(_m_StartHotfix);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "StartHotfix", startHotfixFunc);
            if (safeDoStringFunc == null) safeDoStringFunc = new XLua.LuaDLL.lua_CSFunction(_m_SafeDoString);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SafeDoString", safeDoStringFunc);
            if (stopHotfixFunc == null) stopHotfixFunc = new XLua.LuaDLL.lua_CSFunction(_m_StopHotfix);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "StopHotfix", stopHotfixFunc);
            if (reloadScriptFunc == null) reloadScriptFunc = new XLua.LuaDLL.lua_CSFunction(_m_ReloadScript);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReloadScript", reloadScriptFunc);
            if (closeWeChatPayFunc == null) closeWeChatPayFunc = new XLua.LuaDLL.lua_CSFunction(_m_CloseWeChatPay);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "CloseWeChatPay", closeWeChatPayFunc);
            if (setCurVersionFunc == null) setCurVersionFunc = new XLua.LuaDLL.lua_CSFunction(_m_SetCurVersion);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetCurVersion", setCurVersionFunc);
            if (setPermissionVersionFunc == null) setPermissionVersionFunc = new XLua.LuaDLL.lua_CSFunction(_m_SetPermissionVersion);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetPermissionVersion", setPermissionVersionFunc);
            
			
            // Closes the instance table; the null arguments supply no extra handlers.
            Utils.EndObjectRegister(typeof(MelmeLix.XLuaManager), L, translator, null, null, null, null, null);

            if (createInstanceFunc == null) createInstanceFunc = new XLua.LuaDLL.lua_CSFunction(__CreateInstance);
            // The counts 1, 1, 0 match what is registered before `EndClassRegister`: one class
            // field (`UnderlyingSystemType`), one static getter (`Instance`) and no static
            // setters.
            Utils.BeginClassRegister(typeof(MelmeLix.XLuaManager), L, createInstanceFunc, 1, 1, 0);
            // Lets Lua read the `System.Type` of the manager straight from the class table.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(MelmeLix.XLuaManager));
            if (getInstanceFunc == null) getInstanceFunc = new XLua.LuaDLL.lua_CSFunction(_g_get_Instance);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Instance", getInstanceFunc);
            
            Utils.EndClassRegister(typeof(MelmeLix.XLuaManager), L, translator);
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            try {
                // Only a stack holding exactly one value is accepted, that is a constructor call
                // with no extra arguments; a call passing any argument skips this branch and ends
                // in the invalid-arguments error below.
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    MelmeLix.XLuaManager __cl_gen_ret = new MelmeLix.XLuaManager();
                    translator.Push(L, __cl_gen_ret);
                    // One result: the new object, pushed as a C# reference.
                    return 1;
                }
                
            }
            catch(System.Exception __gen_e) {
                // The full exception text, not just its message, goes into the Lua error.
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to MelmeLix.XLuaManager constructor!");
            
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Init(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // Slot 1 holds the object the method was called on, since `mgr:Init()` passes mgr
            // first; it is read before the try block.
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    gen_to_be_invoked.Init(  );
                    
                    
                    
                    // Returns 0 because nothing was pushed; the count returned must equal the
                    // values pushed for Lua to see the right results.
                    return 0;
                }
            } catch (System.Exception gen_e) {
                // Raises a Lua error holding the exception text, so the failure shows up on the
                // Lua side where pcall can catch it.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ClearLuaAssetBundle(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // Same shape as `_m_Init`: no arguments read, no results pushed.
                    gen_to_be_invoked.ClearLuaAssetBundle(  );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_InitLuaEnv(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // No arguments and no results, as in `_m_Init`.
                    gen_to_be_invoked.InitLuaEnv(  );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetLuaEnv(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // The `LuaEnv` goes to Lua as a C# object reference through the translator,
                    // giving one result.
                    XLua.LuaEnv __cl_gen_ret = gen_to_be_invoked.GetLuaEnv(  );
                    translator.Push(L, __cl_gen_ret);
                    
                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Restart(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // No arguments and no results.
                    gen_to_be_invoked.Restart(  );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetLuaScriptContent(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // Slot 2 is read as a string; a Lua number there is turned into its text by
                    // `lua_tostring`.
                    string fileName = LuaAPI.lua_tostring(L, 2);
                    
                    string __cl_gen_ret = gen_to_be_invoked.GetLuaScriptContent( fileName );
                    // The returned text goes back as a plain Lua string, one result.
                    LuaAPI.lua_pushstring(L, __cl_gen_ret);
                    
                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetLuaScriptTextAsset(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    string fileName;
                    
                        fileName = LuaAPI.lua_tostring(L, 2);
                        
                        // The C# method takes the name by ref and may change it; the updated value
                        // is pushed after the asset, so `local asset, name =
                        // mgr:GetLuaScriptTextAsset("a")` gives the asset and whatever name the
                        // method left in `fileName`.
                        UnityEngine.TextAsset __cl_gen_ret = gen_to_be_invoked.GetLuaScriptTextAsset( ref fileName);
                        translator.Push(L, __cl_gen_ret);
                    
                        LuaAPI.lua_pushstring(L, fileName);
                        
                    
                    
                    
                    // Two results: the asset, then the name.
                    return 2;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CustomLoader(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    string filePath;
                    
                        filePath = LuaAPI.lua_tostring(L, 2);
                        
                            // The bytes are pushed as a Lua string, since Lua strings can hold any
                            // bytes, and the possibly changed path follows it.
                            byte[] __cl_gen_ret = gen_to_be_invoked.CustomLoader( ref filePath);
                            LuaAPI.lua_pushstring(L, __cl_gen_ret);
                        
                            LuaAPI.lua_pushstring(L, filePath);
                        
                        
                        
                        
                        // Two results, content then path, the same pattern as
                        // `GetLuaScriptTextAsset`.
                        return 2;
                    
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_StartHotfix(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            // The count includes self, so 1 means no arguments and 2 means one argument.
            int gen_param_count = LuaAPI.lua_gettop(L);
            
            try {
                // Overload choice: `mgr:StartHotfix(true)` puts 2 values on the stack with a
                // boolean in slot 2, so `isRestart` is true; `mgr:StartHotfix(1)` also has 2
                // values, but slot 2 is a number, so neither branch matches.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN)) 
                {
                    bool isRestart = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.StartHotfix( isRestart );
                    
                    
                    
                    return 0;
                }
                // `mgr:StartHotfix()` gives no argument, and false is passed, so it behaves like
                // an explicit `StartHotfix(false)`.
                if(gen_param_count == 1) 
                {
                    
                    gen_to_be_invoked.StartHotfix( false );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when the stack holds neither 1 nor 2 values, or when the second value is not
            // a boolean.
            return LuaAPI.luaL_error(L, "invalid arguments to MelmeLix.XLuaManager.StartHotfix!");
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SafeDoString(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // The text is forwarded unchanged; how it is run and how failures are reported
                    // is decided inside `SafeDoString`.
                    string luaScriptContent = LuaAPI.lua_tostring(L, 2);
                    
                    gen_to_be_invoked.SafeDoString( luaScriptContent );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_StopHotfix(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // No arguments and no results.
                    gen_to_be_invoked.StopHotfix(  );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ReloadScript(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // The name comes from slot 2, read the same way as the other string arguments.
                    string luaName = LuaAPI.lua_tostring(L, 2);
                    
                    gen_to_be_invoked.ReloadScript( luaName );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CloseWeChatPay(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // No arguments and no results.
                    gen_to_be_invoked.CloseWeChatPay(  );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetCurVersion(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // The version arrives as a string from slot 2; any parsing happens inside
                    // `SetCurVersion`.
                    string versionStr = LuaAPI.lua_tostring(L, 2);
                    
                    gen_to_be_invoked.SetCurVersion( versionStr );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetPermissionVersion(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            MelmeLix.XLuaManager gen_to_be_invoked = (MelmeLix.XLuaManager)translator.FastGetCSObj(L, 1);
            
            
            try {
                
                {
                    // Reads slot 2 as an int; no type test comes first, unlike the boolean test in
                    // `_m_StartHotfix`.
                    int versionPermission = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.SetPermissionVersion( versionPermission );
                    
                    
                    
                    return 0;
                }
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        /// <summary>
        /// Static getter behind the class-level `Instance` field: each time Lua reads
        /// `XLuaManager.Instance`, this pushes whatever the static property returns at that moment,
        /// not a value captured at registration.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Instance(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            try {
                translator.Push(L, MelmeLix.XLuaManager.Instance);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // One result: the instance reference.
            return 1;
        }
        
        
        
        
    }
    
    
    
}
