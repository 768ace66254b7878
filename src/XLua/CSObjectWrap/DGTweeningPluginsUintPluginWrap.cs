/*
 * Exposes DOTween's UintPlugin to Lua through xLua. __Register fills the per-instance method table
 * with the seven method callbacks, and fills the class table with a constructor and an
 * UnderlyingSystemType field. Each callback looks up the ObjectTranslator for the Lua state and
 * takes the receiver from stack slot 1 and the arguments from the slots after it. It then calls
 * the plugin method, pushes any result and returns how many values it pushed. A C# exception
 * thrown inside the try block is re-raised as a Lua error carrying the exception text. __Register
 * has to run on a Lua state before Lua code can reach these callbacks.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    public class DGTweeningPluginsUintPluginWrap 
    {
        public static void __Register(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The counts 0, 7, 0, 0 must match the metamethods, methods, getters and setters
			// registered before EndObjectRegister. The seven RegisterFunc calls below are the
			// methods, so registering another method means raising the 7.
			Utils.BeginObjectRegister(typeof(DG.Tweening.Plugins.UintPlugin), L, translator, 0, 7, 0, 0);
			
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Reset", _m_Reset);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetFrom", _m_SetFrom);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ConvertToStartValue", _m_ConvertToStartValue);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetRelativeEndValue", _m_SetRelativeEndValue);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetChangeValue", _m_SetChangeValue);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetSpeedBasedDuration", _m_GetSpeedBasedDuration);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "EvaluateAndApply", _m_EvaluateAndApply);
			
			
			// The null arguments supply no extra index, newindex or base hooks, so lookups on an
			// instance only resolve to the seven methods just registered.
			Utils.EndObjectRegister(typeof(DG.Tweening.Plugins.UintPlugin), L, translator, null, null,
			    null, null, null);

		  // __CreateInstance becomes what runs when Lua calls the class table. The count 1 matches
		  // the single class field, UnderlyingSystemType, registered below.
		  Utils.BeginClassRegister(typeof(DG.Tweening.Plugins.UintPlugin), L, __CreateInstance, 1, 0, 0);
			
			
            
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(DG.Tweening.Plugins.UintPlugin));
			
			
			Utils.EndClassRegister(typeof(DG.Tweening.Plugins.UintPlugin), L, translator);
		}

		
		/// <summary>
		/// The MonoPInvokeCallback attribute lets native Lua code call this static method when the
		/// build is ahead-of-time compiled, for example under IL2CPP. Every callback in this class
		/// carries it for the same reason.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			try {
				// Lua calls the class table through its call metamethod, so slot 1 holds the class
				// itself. A call with no user arguments therefore sees a stack top of 1.
				int gen_param_count = LuaAPI.lua_gettop(L);
            
				// Only the parameterless constructor is matched. For example, UintPlugin() gives a
				// top of 1 and creates an object, while UintPlugin(5) gives a top of 2 and falls
				// through to the "invalid arguments" error.
				if(gen_param_count == 1) 
				{
					
					DG.Tweening.Plugins.UintPlugin gen_ret = new DG.Tweening.Plugins.UintPlugin();
					translator.Push(L, gen_ret);
				    
					return 1;
				}
				
			}
			catch(Exception gen_e) {
				// luaL_error raises a Lua error and does not return normally. Its int result is
				// returned only to satisfy the callback signature.
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to DG.Tweening.Plugins.UintPlugin constructor!");
            
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Reset(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    // The receiver is read from slot 1, so Lua must call with colon syntax, as in
			    // plugin:Reset(t), which passes the plugin as the first argument.
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    // Slot 2 is converted to the uint TweenerCore with UintOptions and then cast
                    // to that type. All the methods taking a TweenerCore read it this way.
                    DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions> _t = (DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>)translator.GetObject(L, 2, typeof(DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>));
                    
                    gen_to_be_invoked.Reset( _t );
                    
                    
                    
                    // Reset mutates the tween and yields nothing, so zero results are reported to
                    // Lua.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetFrom(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions> _t = (DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>)translator.GetObject(L, 2, typeof(DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>));
                    // lua_toboolean treats only nil and false as false. An omitted third argument
                    // therefore means setImmediately is false.
                    bool _setImmediately = LuaAPI.lua_toboolean(L, 3);
                    
                    gen_to_be_invoked.SetFrom( _t, _setImmediately );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ConvertToStartValue(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions> _t = (DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>)translator.GetObject(L, 2, typeof(DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>));
                    // The Lua number in slot 3 is converted to uint for the C# call.
                    uint _value = LuaAPI.xlua_touint(L, 3);
                    
                        uint gen_ret = gen_to_be_invoked.ConvertToStartValue( _t, _value );
                        // The uint result is pushed back as a Lua number, and the method returns 1
                        // to report that single value.
                        LuaAPI.xlua_pushuint(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetRelativeEndValue(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions> _t = (DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>)translator.GetObject(L, 2, typeof(DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>));
                    
                    // The relative end value is computed on the tween passed in slot 2. Nothing is
                    // pushed back to Lua.
                    gen_to_be_invoked.SetRelativeEndValue( _t );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetChangeValue(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions> _t = (DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>)translator.GetObject(L, 2, typeof(DG.Tweening.Core.TweenerCore<uint, uint, DG.Tweening.Plugins.Options.UintOptions>));
                    
                    // Like SetRelativeEndValue, this works only through the tween object and
                    // returns no values to Lua.
                    gen_to_be_invoked.SetChangeValue( _t );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetSpeedBasedDuration(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    // UintOptions is read with translator.Get, which fills the out variable from
                    // slot 2 rather than going through GetObject and a cast.
                    DG.Tweening.Plugins.Options.UintOptions _options;translator.Get(L, 2, out _options);
                    // lua_tonumber yields a double, which is narrowed to float to match the
                    // parameter. Any precision beyond float is lost here.
                    float _unitsXSecond = (float)LuaAPI.lua_tonumber(L, 3);
                    uint _changeValue = LuaAPI.xlua_touint(L, 4);
                    
                        float gen_ret = gen_to_be_invoked.GetSpeedBasedDuration( _options, _unitsXSecond, _changeValue );
                        // The float duration is widened back to a Lua number and is the only value
                        // returned.
                        LuaAPI.lua_pushnumber(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_EvaluateAndApply(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    DG.Tweening.Plugins.UintPlugin gen_to_be_invoked = (DG.Tweening.Plugins.UintPlugin)translator.FastGetCSObj(L, 1);
            
            try {
            
                {
                    // EvaluateAndApply takes eleven arguments from slots 2 to 12, in the same
                    // order as the C# parameters. A Lua caller must pass them positionally in
                    // exactly this order after the receiver.
                    DG.Tweening.Plugins.Options.UintOptions options;translator.Get(L, 2, out options);
                    DG.Tweening.Tween t = (DG.Tweening.Tween)translator.GetObject(L, 3, typeof(DG.Tweening.Tween));
                    bool isRelative = LuaAPI.lua_toboolean(L, 4);
                    // GetDelegate converts a Lua function in slot 5 into a DOGetter<uint>. The
                    // setter in slot 6 is converted the same way, so the plugin can read and write
                    // the animated value through Lua functions.
                    DG.Tweening.Core.DOGetter<uint> getter = translator.GetDelegate<DG.Tweening.Core.DOGetter<uint>>(L, 5);
                    DG.Tweening.Core.DOSetter<uint> setter = translator.GetDelegate<DG.Tweening.Core.DOSetter<uint>>(L, 6);
                    // Elapsed time and duration arrive as Lua numbers and are narrowed to float.
                    // Start and change values are converted to uint.
                    float elapsed = (float)LuaAPI.lua_tonumber(L, 7);
                    uint startValue = LuaAPI.xlua_touint(L, 8);
                    uint changeValue = LuaAPI.xlua_touint(L, 9);
                    float duration = (float)LuaAPI.lua_tonumber(L, 10);
                    bool usingInversePosition = LuaAPI.lua_toboolean(L, 11);
                    // The UpdateNotice enum in slot 12 is read through translator.Get, like the
                    // options struct in slot 2.
                    DG.Tweening.Core.Enums.UpdateNotice updateNotice;translator.Get(L, 12, out updateNotice);
                    
                    gen_to_be_invoked.EvaluateAndApply( options, t, isRelative, getter, setter, elapsed, startValue, changeValue, duration, usingInversePosition, updateNotice );
                    
                    
                    
                    // The result of the evaluation is delivered through the setter delegate, so
                    // nothing is pushed and zero results are reported.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
    }
}
