using XLua;
/// <summary>
/// 充值回调
/// </summary>
[CSharpCallLua]
public delegate void PurchaseSucc(string result,string itemID);
