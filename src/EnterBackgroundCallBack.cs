/*
 * Lets C# code pass one boolean to a Lua function through XLua.
 */
using UnityEngine;
using XLua;

[CSharpCallLua]
public delegate void EnterBackgroundCallBack(bool result);
