using System;

namespace Zalrivio.Server
{
	// Stub types of the servers the client connects to (the stub types of the client connections) and the fixed stub ids it gives them
	public static class GDsStdStubTypes
	{
		public const Int32 _TYPE_MASTEE_LOGIN_SERVER	= Connections.TYPE_OF_CMasterLoginServerStub;
		public const Int32 _TYPE_SLAVE_LOGIN_SERVER		= Connections.TYPE_OF_CSlaveLoginServerStub;
		public const Int32 _TYPE_CELL_SERVER			= Connections.TYPE_OF_CCellServerStub;
		public const Int32 _TYPE_SERVER_MANAGER			= Connections.TYPE_OF_CServerManagerStub;
		public const Int32 _TYPE_GAMEBASE				= Connections.TYPE_OF_CVirGamebaseServerStub;
		public const Int32 _TYPE_REGION					= Connections.TYPE_OF_CVirRegionStub;
		public const Int32 _TYPE_COMMUNITY_SERVER		= Connections.TYPE_OF_CVirCommunityServerStub;

		public const Int32 _STUBID_INVALID				= 0;	// no id yet (CAppBase.SetStubID refuses 0)
		public const Int32 _STUBID_MASTEE_LOGIN_SERVER	= 1;	// the one master login server
		public const Int32 _STUBID_CELLSERVER			= 1;	// the one cell server
	}
}
