using XLua;

/// <summary>
/// 上传录音文件完成回调
/// </summary>
[CSharpCallLua]
public delegate void UpLoadFileCallBack(string fileName, string fileID);
