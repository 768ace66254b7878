using XLua;
using MelmeLix;

/// <summary>
/// The game's one Lua env, the same that XLuaManager holds, also after a restart.
/// </summary>
public static class LuaBehaviour
{
    public static LuaEnv luaEnv
    {
        get { return XLuaManager.Instance.GetLuaEnv(); }
    }
}
