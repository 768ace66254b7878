/*
 * Exposes ScreenCapture to Lua through xLua. __Register builds an instance table holding four
 * methods and a class table holding a constructor and UnderlyingSystemType. Each static callback
 * reads its arguments from the Lua stack, calls the matching ScreenCapture member and pushes any
 * result. Every callback looks up the ObjectTranslator bound to the Lua state and turns C#
 * exceptions into Lua errors with luaL_error.
 */
using System;
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    public class ScreenCaptureWrap
    {
		public static void __Register(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The 4 sizes the method table for the four RegisterFunc calls that follow, so it must
            // change if methods are added or removed.
            Utils.BeginObjectRegister(typeof(ScreenCapture), L, translator, 0, 4, 0, 0);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SaveScreenshot", _m_SaveScreenshot);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SaveCameraTextureInShare", _m_SaveCameraTextureInShare);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SaveCameraTexture", _m_SaveCameraTexture);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetScreenshot", _m_GetScreenshot);
			
			
			// Object registration has to be closed before class registration starts; the null
			// arguments register no custom getter, setter or index handlers.
			Utils.EndObjectRegister(typeof(ScreenCapture), L, translator, null, null, null, null, null);
            // __CreateInstance becomes the Lua-side constructor, and the 1 reserves a class field
            // for the UnderlyingSystemType entry below.
            Utils.BeginClassRegister(typeof(ScreenCapture), L, __CreateInstance, 1, 0, 0);
			
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(ScreenCapture));
			
		    Utils.EndClassRegister(typeof(ScreenCapture), L, translator);
		}
        
		
		[MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
			
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			try {
				
				// When Lua calls ScreenCapture(), the class table itself sits in slot 1, so a
				// height of 1 means no arguments were passed. Any other count falls through to the
				// invalid-arguments error.
				if(LuaAPI.lua_gettop(L) == 1)
				{
					ScreenCapture gen_ret = new ScreenCapture();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to ScreenCapture constructor!");
        }
		
		
        
		
		
		
		
		[MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int _m_SaveScreenshot(RealStatePtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// Slot 1 holds the receiver because Lua invokes these methods with colon syntax, as in
			// obj:SaveScreenshot(m, f), so real arguments start at slot 2.
			ScreenCapture gen_to_be_invoked = (ScreenCapture)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    // The CaptureMethod value is converted from slot 2 by the translator, while
                    // the file name in slot 3 is read as a plain Lua string.
                    CaptureMethod _method;translator.Get(L, 2, out _method);
                    string _fileName = LuaAPI.lua_tostring(L, 3);
                    
                    gen_to_be_invoked.SaveScreenshot( _method, _fileName );
                    
                    
                    
                    // SaveScreenshot returns void, so nothing is pushed and Lua receives zero
                    // results.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int _m_SaveCameraTextureInShare(RealStatePtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			ScreenCapture gen_to_be_invoked = (ScreenCapture)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    string _fileName = LuaAPI.lua_tostring(L, 2);
                    // The camera in slot 3 is fetched as a general object and cast to Camera
                    // before the call.
                    UnityEngine.Camera _cam = (UnityEngine.Camera)translator.GetObject(L, 3, typeof(UnityEngine.Camera));
                    
                    gen_to_be_invoked.SaveCameraTextureInShare( _fileName, _cam );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int _m_SaveCameraTexture(RealStatePtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			ScreenCapture gen_to_be_invoked = (ScreenCapture)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    UnityEngine.Camera _cam = (UnityEngine.Camera)translator.GetObject(L, 2, typeof(UnityEngine.Camera));
                    // The Lua function in slot 3 is wrapped as an Action<string,string>, so
                    // ScreenCapture can call back into Lua with two strings once the capture is
                    // done.
                    System.Action<string,string> _doAfterCapture = translator.GetDelegate<System.Action<string,string>>(L, 3);
                    
                    gen_to_be_invoked.SaveCameraTexture( _cam, _doAfterCapture );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int _m_GetScreenshot(RealStatePtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			ScreenCapture gen_to_be_invoked = (ScreenCapture)translator.FastGetCSObj(L, 1);
            try {
                
                {
                    CaptureMethod _method;translator.Get(L, 2, out _method);
                    
                    UnityEngine.Texture2D gen_ret = gen_to_be_invoked.GetScreenshot( _method );
                    // The Texture2D result is pushed as a userdata, and the return of 1 tells Lua
                    // to take exactly this one value.
                    translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
    }
}
