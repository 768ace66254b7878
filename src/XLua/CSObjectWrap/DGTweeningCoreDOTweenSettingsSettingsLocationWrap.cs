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
    public class DGTweeningCoreDOTweenSettingsSettingsLocationWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(DG.Tweening.Core.DOTweenSettings.SettingsLocation);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, null, 5, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "AssetsDirectory", DG.Tweening.Core.DOTweenSettings.SettingsLocation.AssetsDirectory);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DOTweenDirectory", DG.Tweening.Core.DOTweenSettings.SettingsLocation.DOTweenDirectory);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DemigiantDirectory", DG.Tweening.Core.DOTweenSettings.SettingsLocation.DemigiantDirectory);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(DG.Tweening.Core.DOTweenSettings.SettingsLocation));
			
			
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }
		
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
		{
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			if(LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER)
			{
			    translator.PushDGTweeningCoreDOTweenSettingsSettingsLocation(L, (DG.Tweening.Core.DOTweenSettings.SettingsLocation)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING)
            {
                if (LuaAPI.xlua_is_eq_str(L, 1, "AssetsDirectory"))
                {
                    translator.PushDGTweeningCoreDOTweenSettingsSettingsLocation(L, DG.Tweening.Core.DOTweenSettings.SettingsLocation.AssetsDirectory);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "DOTweenDirectory"))
                {
                    translator.PushDGTweeningCoreDOTweenSettingsSettingsLocation(L, DG.Tweening.Core.DOTweenSettings.SettingsLocation.DOTweenDirectory);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "DemigiantDirectory"))
                {
                    translator.PushDGTweeningCoreDOTweenSettingsSettingsLocation(L, DG.Tweening.Core.DOTweenSettings.SettingsLocation.DemigiantDirectory);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for DG.Tweening.Core.DOTweenSettings.SettingsLocation!");
                }
            }
			else
			{
			    return LuaAPI.luaL_error(L, "invalid lua type for DG.Tweening.Core.DOTweenSettings.SettingsLocation! Expect number or string, got + " + LuaAPI.lua_type(L, 1));
            }
            return 1;
        }
    }
}
