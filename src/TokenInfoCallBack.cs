using XLua;

/// <summary>
/// 微信登录获取token回调
/// </summary>
[CSharpCallLua]
public delegate void TokenInfoCallBack(string openid, string accessToken, string refreshToken);
