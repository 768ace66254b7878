using XLua;

/// <summary>
/// 支付回调
/// </summary>
[CSharpCallLua]
public delegate void PayCallBack(string result);
