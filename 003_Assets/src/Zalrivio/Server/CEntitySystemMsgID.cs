/*
 * Integer IDs for entity system messages, running from 1 to 19 with no constant for 5. Several
 * come as request, result or cancel sets, such as RemoveObject (8), RemoveObjectResult (9) and
 * RemoveObjectCancel (14).
 */
namespace Zalrivio.Server
{
	// Entity系統訊息ID

	public static class CEntitySystemMsgID
	{
		public const int CScMsgCreateObject					= 1;
		public const int CScMsgCreateMap					= 2;
		public const int CScMsgCreateResult					= 3;
		public const int CScMsgTranslateEntity				= 4;
		public const int CScMsgTranslateFail				= 6;
		public const int CScMsgConnectObjEntity				= 7;
		public const int CScMsgRemoveObject					= 8;
		public const int CScMsgRemoveObjectResult			= 9;
		public const int CScMsgSwitchGhost					= 10;
		public const int CScMsgQueryAuthor					= 11;
		public const int CScMsgAuthor						= 12;
		public const int CScMsgLostConnection				= 13;
		public const int CScMsgRemoveObjectCancel			= 14;
		public const int CScMsgTranslateState				= 15;
		public const int CScMsgExitGameWorld				= 16;
		public const int CScMsgExitGameWorldCancel			= 17;
		/// <summary>
		/// Paired with the response ID one above it, 19.
		/// </summary>
		public const int CScMsgConnectStateCheck			= 18;
		public const int CScMsgConnectStateCheckResponse	= 19;
	}

}
