/*
 * Shared server limits: the server message ID span, the login code ceiling and the numbered
 * disconnect reasons.
 */
namespace Zalrivio.Server
{
	// Server共用定義

	public static class ESvCommon
	{
		/// <summary>
		/// 60 equals the count of IDs from 432 to 491 inclusive: 491 − 432 + 1.
		/// </summary>
		public const int ESV_MSGID_RESERVED							= 60;
		public const int ESV_MSGID_START							= 432;
		/// <summary>
		/// The GDs client system IDs start at 492, right after this end.
		/// </summary>
		public const int ESV_MSGID_END								= 491;
		/// <summary>
		/// 65535 is 2^16 − 1, the largest value that fits in the 16 bits given below.
		/// </summary>
		public const int ESV_MAXIMUM_LOGINCODE						= 65535;
		public const int ESV_MAXIMUM_LOGINCODE_BIT_LEN				= 16;

		// 斷線原因
		public const int ESV_DISCONNECT_NULL						= 0;
		/// <summary>
		/// Named reasons begin at 14, a value this reserved marker shares with NO_SERVERMANAGER; 1
		/// to 13 have no name here.
		/// </summary>
		public const int ESV_DISCONNECT_RESERVED					= 14;
		public const int ESV_DISCONNECT_NO_SERVERMANAGER			= 14;
		public const int ESV_DISCONNECT_NO_SERVICE_FOR_CLIENT		= 15;
		public const int ESV_DISCONNECT_SERVICE_FULL				= 16;
		public const int ESV_DISCONNECT_SERVICE_BUSY				= 17;
		public const int ESV_DISCONNECT_LOGINCODE_MISMATCH			= 18;
		public const int ESV_DISCONNECT_ACCOUNT_NOT_FOUND			= 19;
		public const int ESV_DISCONNECT_NEW_CONNECT					= 20;
		public const int ESV_DISCONNECT_DUPLICATE					= 21;
		public const int ESV_DISCONNECT_ENTITY_ERROR				= 22;
		public const int ESV_DISCONNECT_OUT_OF_BILLING				= 23;
		public const int ESV_DISCONNECT_SERVICE_DOWN				= 24;
		public const int ESV_DISCONNECT_OUT_OF_QUOTA				= 25;
		public const int ESV_DISCONNECT_INVALID_CONNECTION			= 26;
		public const int ESV_DISCONNECT_CLOSE						= 27;
		public const int ESV_DISCONNECT_TRANSLATE					= 28;
		public const int ESV_DISCONNECT_REMOTE_ONE_DISCONNECTED		= 29;
		public const int ESV_DISCONNECT_EXIT						= 30;
		public const int ESV_DISCONNECT_VERSION_ERROR				= 31;
		public const int ESV_DISCONNECT_REMOTE_ONE_DISCONNECTING	= 32;
		public const int ESV_DISCONNECT_TIMEOUT						= 33;
		public const int ESV_DISCONNECT_MSG_FILTER					= 34;
		public const int ESV_DISCONNECT_ILLEGAL_OPERATION			= 35;
		/// <summary>
		/// One past the last reason, 35.
		/// </summary>
		public const int ESV_DISCONNECT_COUNT						= 36;
	}

}
