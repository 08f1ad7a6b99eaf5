namespace Zalrivio.Server
{
	// Enter結果

	public static class EnterResult
	{

		// Enter結果

		public const int ESV_ER_OK						= 0; // 處理成功
		public const int ESV_ER_SERVERLOADING_FULL		= 1; // Server負荷已滿
		public const int ESV_ER_EXIST_ALREADY			= 2; // 連結已存在中
		public const int ESV_ER_CODE_NOT_MATCH			= 3; // 代號不匹配
		public const int ESV_ER_NO_OUTER_ADDRESS		= 4; // Stub 沒有外部位置
		/// <summary>
		/// Both 0 and 5 mean success. A success check has to accept both.
		/// </summary>
		public const int ESV_ER_OK_REPLACE_OLD_ONE		= 5; // 處理成功，並踢掉了已存在的）
		public const int ESV_ER_SERVER_NOT_READY		= 6; // server未準備好
		public const int ESV_ER_WAITING_DISCONNECT		= 7; // 等待舊stub disconnect完成
		public const int ESV_ER_UNKNOW					= 8; // 其他錯誤
	}

}
