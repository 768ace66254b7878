#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using System;
using XLua;
using System.Collections.Generic;
using UnityEngine;

namespace XLua.CSObjectWrap
{
    public class PatchWrap
    {
        
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			XLua.Utils.BeginObjectRegister(typeof(Patch), L, translator, 0, 2, 0, 0, -1);

			
			XLua.Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnDownloadVerFile", _m_OnDownloadVerFile);
			XLua.Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetServerUrl", _m_GetServerUrl);
			
			
			XLua.Utils.EndObjectRegister(typeof(Patch), L, translator, null, null,
			    null, null, null);
			
            XLua.Utils.BeginClassRegister(typeof(Patch), L, __CreateInstance, 2, 0, 0);
            XLua.Utils.RegisterFunc(L, Utils.CLS_IDX, "AsyncCopyFile", _m_AsyncCopyFile_xlua_st_);
            XLua.Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(Patch));
            
            XLua.Utils.EndClassRegister(typeof(Patch), L, translator);
        }
        
        
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			try {
				if(LuaAPI.lua_gettop(L) == 1)
				{
					
					Patch gen_ret = new Patch();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to Patch constructor!");
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnDownloadVerFile(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Patch gen_to_be_invoked = (Patch)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    
                    gen_to_be_invoked.OnDownloadVerFile(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AsyncCopyFile_xlua_st_(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try {
                
            
                
                {
                    string _src = LuaAPI.lua_tostring(L, 1);
                    string _dest = LuaAPI.lua_tostring(L, 2);
                    
                    System.Collections.IEnumerator gen_ret = Patch.AsyncCopyFile( _src, _dest );
                    translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetServerUrl(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Patch gen_to_be_invoked = (Patch)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    
                    string gen_ret = gen_to_be_invoked.GetServerUrl(  );
                    LuaAPI.lua_pushstring(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
    }
}
