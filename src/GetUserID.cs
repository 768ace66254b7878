using XLua;

/// <summary>
/// 获取用户ID
/// </summary>
[CSharpCallLua]
public delegate string GetUserID();
