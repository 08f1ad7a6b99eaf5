using System;

namespace Zalrivio.Server
{
	// Reasons the client gives when it drops a connection itself: it leaves (self) or it gives the connection up for another (passive)
	public static class GDsMsgIDs
	{
		public const Int32 GDS_MSG_SYSTEM_SELF_LOGOUT		= ESvCommon.ESV_DISCONNECT_EXIT;
		public const Int32 GDS_MSG_SYSTEM_PASSIVE_LOGOUT	= ESvCommon.ESV_DISCONNECT_CLOSE;
	}
}
