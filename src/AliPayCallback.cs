using XLua;

/// <summary>
/// 支付宝支付回调
/// </summary>
[CSharpCallLua]
public delegate void AliPayCallback(string result);
