using XLua;

/// <summary>
/// 上传正反面图片结果回调: 0 成功, 1 失败
/// </summary>
[CSharpCallLua]
public delegate void UploadZZImgCallback(int result);
