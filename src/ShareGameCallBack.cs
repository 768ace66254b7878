using XLua;

/// <summary>
/// 分享结果回调
/// </summary>
[CSharpCallLua]
public delegate void ShareGameCallBack(string result);
