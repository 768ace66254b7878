using UnityEngine;
using XLua;

/// <summary>
/// 获取正反面图片回调
/// </summary>
[CSharpCallLua]
public delegate void GetZZImgCallback(byte[] data);
