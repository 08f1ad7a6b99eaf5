public enum ErrorCode
{
	OK,
	ReLogin, //需要重新要求登入權限
	Update, //需要重新下載新版
	GetPlayerDate, //應該是失去Player的Session了
	Unkonw, //其它問題
	NetworkError, //網路斷線. 超時
	/// <summary>
	/// Success is an alias of OK, so the two compare equal.
	/// </summary>
	Success = OK, //同 OK
}
