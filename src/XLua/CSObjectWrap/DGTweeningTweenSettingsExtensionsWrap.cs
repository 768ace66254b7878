/*
 * Makes DG.Tweening.TweenSettingsExtensions reachable from an xLua state as a class table with
 * only an UnderlyingSystemType field; calling it as a constructor raises a Lua error.
 */
using System;
using UnityEngine;
using XLua;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class DGTweeningTweenSettingsExtensionsWrap 
    {
        public DGTweeningTweenSettingsExtensionsWrap()
        {
        }
        
        public static void __Register(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The zero counts here and the null arrays on the next line register no instance
            // members for this type.
            Utils.BeginObjectRegister(typeof(DG.Tweening.TweenSettingsExtensions), L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(typeof(DG.Tweening.TweenSettingsExtensions), L, translator, null, null, null, null, null);
            
            Utils.BeginClassRegister(typeof(DG.Tweening.TweenSettingsExtensions), L, __CreateInstance, 1, 0, 0);
            // CLS_IDX targets the class table pushed by BeginClassRegister, whose count of 1
            // reserves this one field.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(DG.Tweening.TweenSettingsExtensions));
            
            Utils.EndClassRegister(typeof(DG.Tweening.TweenSettingsExtensions), L, translator);
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L)
        {
            // luaL_error raises a Lua error in the calling script, so any Lua attempt to construct
            // this type fails with this message.
            return XLua.LuaDLL.Lua.luaL_error(L, "DG.Tweening.TweenSettingsExtensions does not have a constructor!");
        }
    }
}
