/*
 * Server message IDs, each lying in 432 to 491, the span ESvCommon bounds with ESV_MSGID_START and
 * ESV_MSGID_END.
 */
namespace Zalrivio.Server
{
	// Server訊息ID

	public static class ESvAppMsgID
	{
		public const int CMsgIdentityInfo			= 432;
		public const int CMsgServerAddr				= 436;
		public const int CMsgDisconnectReq			= 439;
		public const int CMsgStageReady				= 440;
		public const int CMsgClientReady			= 441;
		public const int CMsgString					= 444;
		public const int CMsgGameWorldTime			= 446;
		public const int CMsgEcho					= 451;
		public const int CMsgServerVirAddrList		= 459;
	}

}
