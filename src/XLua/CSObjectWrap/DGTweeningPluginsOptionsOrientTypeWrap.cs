#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using XLua;


namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class DGTweeningPluginsOptionsOrientTypeWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(DG.Tweening.Plugins.Options.OrientType);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, null, 6, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "None", DG.Tweening.Plugins.Options.OrientType.None);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ToPath", DG.Tweening.Plugins.Options.OrientType.ToPath);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LookAtTransform", DG.Tweening.Plugins.Options.OrientType.LookAtTransform);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LookAtPosition", DG.Tweening.Plugins.Options.OrientType.LookAtPosition);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(DG.Tweening.Plugins.Options.OrientType));
			
			
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }
		
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
		{
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			if(LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER)
			{
			    translator.PushDGTweeningPluginsOptionsOrientType(L, (DG.Tweening.Plugins.Options.OrientType)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING)
            {
                if (LuaAPI.xlua_is_eq_str(L, 1, "None"))
                {
                    translator.PushDGTweeningPluginsOptionsOrientType(L, DG.Tweening.Plugins.Options.OrientType.None);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "ToPath"))
                {
                    translator.PushDGTweeningPluginsOptionsOrientType(L, DG.Tweening.Plugins.Options.OrientType.ToPath);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "LookAtTransform"))
                {
                    translator.PushDGTweeningPluginsOptionsOrientType(L, DG.Tweening.Plugins.Options.OrientType.LookAtTransform);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "LookAtPosition"))
                {
                    translator.PushDGTweeningPluginsOptionsOrientType(L, DG.Tweening.Plugins.Options.OrientType.LookAtPosition);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for DG.Tweening.Plugins.Options.OrientType!");
                }
            }
			else
			{
			    return LuaAPI.luaL_error(L, "invalid lua type for DG.Tweening.Plugins.Options.OrientType! Expect number or string, got + " + LuaAPI.lua_type(L, 1));
            }
            return 1;
        }
    }
}
