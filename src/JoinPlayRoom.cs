using XLua;

/// <summary>
/// 加入游戏房间
/// </summary>
[CSharpCallLua]
public delegate void JoinPlayRoom(string roomID);

/// <summary>
/// 成功进入房间
/// </summary>
[CSharpCallLua]
public delegate void JoinRoomSucc(string roomName, int memID);
