/*
 * System ID ranges: user systems take 1 to 101 and inner systems take 102 to 117. The inner START
 * and END each equal the first and last named ID, so both bounds are inclusive.
 */
namespace Zalrivio.Server
{
	// 系統ID

	public static class ESvSystemID
	{
		/// <summary>
		/// 16 is the number of inner IDs from 102 to 117: 117 − 102 + 1.
		/// </summary>
		public const int ESV_INNER_SYSTEM_ID_RESERVED			= 16;
		public const int ESV_USER_SYSTEM_ID_START				= 1;
		public const int ESV_USER_SYSTEM_ID_END					= 101;
		public const int ESV_INNER_SYSTEM_ID_START				= 102;
		public const int ESV_INNER_SYSTEM_ID_CLIENT_CONNECT		= 102;
		public const int ESV_INNER_SYSTEM_ID_REGION				= 103;
		public const int ESV_INNER_SYSTEM_ID_ENTITY				= 104;
		public const int ESV_INNER_SYSTEM_ID_CHAT				= 105;
		public const int ESV_INNER_SYSTEM_ID_FRIEND				= 106;
		public const int ESV_INNER_SYSTEM_ID_CLUB				= 107;
		public const int ESV_INNER_SYSTEM_ID_MAIL				= 108;
		public const int ESV_INNER_SYSTEM_ID_PARTY				= 109;
		public const int ESV_INNER_SYSTEM_ID_BAZAAR				= 110;
		public const int ESV_INNER_SYSTEM_ID_AUCTION			= 111;
		public const int ESV_INNER_SYSTEM_ID_GM					= 112;
		public const int ESV_INNER_SYSTEM_ID_SEARCH				= 113;
		public const int ESV_INNER_SYSTEM_ID_GAMEAI				= 114;
		public const int ESV_INNER_SYSTEM_ID_NETLOG				= 115;
		public const int ESV_INNER_SYSTEM_ID_LOGMONITOR			= 116;
		public const int ESV_INNER_SYSTEM_ID_DATAPROXY			= 117;
		public const int ESV_INNER_SYSTEM_ID_END				= 117;
	}

}
