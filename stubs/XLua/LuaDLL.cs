// Stand-in for xLua (Tencent)'s XLua.LuaDLL.Lua, the Lua C API the generated wraps call, over the KeraLua package
// (real Lua 5.4). Strings cross as UTF-8; luaL_error returns an error marker that the Lua-side trampoline of
// every C# function raises as an ordinary Lua error, so nothing longjmps through .NET frames.
using System;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        public const int LUA_REGISTRYINDEX = (int)LuaRegistry.Index;

        /// <summary>The light userdata a C# function returns first to say "raise the message that follows".</summary>
        internal static readonly IntPtr ErrorMarker = new IntPtr(0x584C7561);

        internal static KLua S(IntPtr L)
        {
            return KLua.FromIntPtr(L);
        }

        public static int lua_gettop(IntPtr L)
        {
            return S(L).GetTop();
        }

        public static LuaTypes lua_type(IntPtr L, int index)
        {
            return (LuaTypes)(int)S(L).Type(index);
        }

        /// <summary>A string or number as text (numbers convert as in Lua), else null.</summary>
        public static string lua_tostring(IntPtr L, int index)
        {
            byte[] bytes = S(L).ToBuffer(index, false);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public static bool lua_toboolean(IntPtr L, int index)
        {
            return S(L).ToBoolean(index);
        }

        public static double lua_tonumber(IntPtr L, int index)
        {
            return S(L).ToNumber(index);
        }

        public static int xlua_tointeger(IntPtr L, int index)
        {
            KLua s = S(L);
            return s.IsInteger(index) ? (int)s.ToInteger(index) : (int)s.ToNumber(index);
        }

        public static uint xlua_touint(IntPtr L, int index)
        {
            KLua s = S(L);
            return s.IsInteger(index) ? (uint)s.ToInteger(index) : (uint)(long)s.ToNumber(index);
        }

        public static bool xlua_is_eq_str(IntPtr L, int index, string str)
        {
            return lua_type(L, index) == LuaTypes.LUA_TSTRING && lua_tostring(L, index) == str;
        }

        public static void lua_pushstring(IntPtr L, string str)
        {
            lua_pushstring(L, str == null ? null : Encoding.UTF8.GetBytes(str));
        }

        public static void lua_pushstring(IntPtr L, byte[] str)
        {
            if (str == null)
            {
                S(L).PushNil();
            }
            else
            {
                S(L).PushBuffer(str);
            }
        }

        public static void lua_pushnumber(IntPtr L, double number)
        {
            S(L).PushNumber(number);
        }

        public static void xlua_pushuint(IntPtr L, uint number)
        {
            S(L).PushInteger(number);
        }

        /// <summary>Returned by a C# function: its caller in Lua gets the error <paramref name="message"/>.</summary>
        public static int luaL_error(IntPtr L, string message)
        {
            S(L).PushLightUserData(ErrorMarker);
            lua_pushstring(L, message);
            return 2;
        }
    }
}

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
    }
}
