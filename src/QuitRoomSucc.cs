using XLua;

/// <summary>
/// 退出房间成功
/// </summary>
[CSharpCallLua]
public delegate void QuitRoomSucc();
