/*
 * Lets C# code call a Lua function taking no arguments, bridged by XLua.
 */
using XLua;

[CSharpCallLua]
public delegate void BackKeyDownCallBack();
