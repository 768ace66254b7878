// Stand-in for xLua (Tencent)'s attributes, LuaException and DelegateBridge, over KeraLua: the attributes only
// mark code (every public type is reachable from Lua by reflection here), DelegateBridgeList is the hotfix table.
using System;

namespace XLua
{
    public enum GenFlag
    {
        No = 0,
        GCOptimize = 1,
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public GenFlag Flag { get; }

        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
            Flag = flag;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class HotfixAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public Type Type { get; }

        public MonoPInvokeCallbackAttribute(Type type)
        {
            Type = type;
        }
    }

    /// <summary>A Lua error met by C# (DoString, a Lua function called through a delegate, LuaTable access).</summary>
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class DelegateBridge
    {
        public static DelegateBridge[] DelegateBridgeList = new DelegateBridge[0];
    }
}
