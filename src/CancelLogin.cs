using XLua;

/// <summary>
/// 取消登录
/// </summary>
[CSharpCallLua]
public delegate void CancelLogin();
