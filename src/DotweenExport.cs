/*
 * XLua configuration. TweenCallback is listed so Lua functions can be passed where DOTween expects
 * that delegate. The two properties load the DOTween and DOTween46 assemblies by name and export
 * all of their public types to Lua.
 */
using XLua;
using System;
using System.Collections.Generic;

public static class DotweenExport {


    [CSharpCallLua]
    public static List<Type> CSharpCallLua = new List<Type>()
    {
        typeof(DG.Tweening.TweenCallback),
    };

    [LuaCallCSharp(GenFlag.No)]
    public static IEnumerable<Type> LuaCallCSharp
    {
        get
        {
            return System.Reflection.Assembly.Load("DOTween").GetExportedTypes();
        }
    }
    [LuaCallCSharp(GenFlag.No)]
    public static IEnumerable<Type> LuaCallCSharp2
    {
        get
        {
            return System.Reflection.Assembly.Load("DOTween46").GetExportedTypes();
        }
    }
}
