using XLua;

/// <summary>
/// 加入游戏房间
/// </summary>
[CSharpCallLua]
public delegate void JoinGameGroup(string groupID);
