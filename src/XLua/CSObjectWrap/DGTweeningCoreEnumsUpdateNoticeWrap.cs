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
    public class DGTweeningCoreEnumsUpdateNoticeWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(DG.Tweening.Core.Enums.UpdateNotice);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, null, 4, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "None", DG.Tweening.Core.Enums.UpdateNotice.None);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "RewindStep", DG.Tweening.Core.Enums.UpdateNotice.RewindStep);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(DG.Tweening.Core.Enums.UpdateNotice));
			
			
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }
		
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
		{
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			if(LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER)
			{
			    translator.PushDGTweeningCoreEnumsUpdateNotice(L, (DG.Tweening.Core.Enums.UpdateNotice)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING)
            {
                if (LuaAPI.xlua_is_eq_str(L, 1, "None"))
                {
                    translator.PushDGTweeningCoreEnumsUpdateNotice(L, DG.Tweening.Core.Enums.UpdateNotice.None);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "RewindStep"))
                {
                    translator.PushDGTweeningCoreEnumsUpdateNotice(L, DG.Tweening.Core.Enums.UpdateNotice.RewindStep);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for DG.Tweening.Core.Enums.UpdateNotice!");
                }
            }
			else
			{
			    return LuaAPI.luaL_error(L, "invalid lua type for DG.Tweening.Core.Enums.UpdateNotice! Expect number or string, got + " + LuaAPI.lua_type(L, 1));
            }
            return 1;
        }
    }
}
