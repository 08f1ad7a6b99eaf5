/*
 * Fixes the numeric connection types and stub types for the client side and builds
 * GDsConnectionDefine instances from them. Each definition joins a connection name and type with a
 * client stub name and type and a server stub name and type. Connection types and stub types are
 * separate sets, and some numbers (232, 233, 235) appear in both.
 */
using GLib;
using GLib.Network;

namespace Zalrivio.Server
{
    /// <summary>
    /// 定義整個Client server之網路連線SID類型。
    /// </summary>
    public static class Connections
    {
        /// <summary>
        /// Connection type numbers, passed as the second argument of each GDsConnectionDefine.
        /// </summary>
        public const int TYPE_OF_CGamebaseFromClientConnection = 213;
        public const int TYPE_OF_CServerManagerFromClientConnection = 221;
        public const int TYPE_OF_CSlaveLoginFromClientConnection = 227;
        public const int TYPE_OF_CCellServerFromClientConnection = 228;
        public const int TYPE_OF_CGamebaseFromClientVirConnection = 232;
        public const int TYPE_OF_CRegionFromClientVirConnection = 233;
        public const int TYPE_OF_CCommunityFromClientVirConnection = 235;
        public const int TYPE_OF_CMasterLoginFromClientConnection = 242;


        /// <summary>
        /// Stub types for the plain connections; each of these definitions uses TYPE_OF_CClientStub
        /// on the client side.
        /// </summary>
        public const int TYPE_OF_CServerManagerStub = 229;
        public const int TYPE_OF_CGamebaseServerStub = 231;
        public const int TYPE_OF_CSlaveLoginServerStub = 232;
        public const int TYPE_OF_CSyncServerStub = 233;
        public const int TYPE_OF_CCellServerStub = 234;
        public const int TYPE_OF_CCommunityServerStub = 235;
        public const int TYPE_OF_CClientStub = 237;
        public const int TYPE_OF_CMasterLoginServerStub = 241;

        /// <summary>
        /// Stub types for the virtual connections; each Vir definition pairs TYPE_OF_CVirClientStub
        /// with one of these as its server side.
        /// </summary>
        public const int TYPE_OF_CVirGamebaseServerStub = 243;
        public const int TYPE_OF_CVirClientStub = 244;
        public const int TYPE_OF_CVirRegionStub = 245;
        public const int TYPE_OF_CVirCommunityServerStub = 247;
        public const int TYPE_OF_CVirSyncServerStub = 249;

        /// <summary>
        /// 登入主機間之連線。
        /// </summary>
        public static readonly GDsConnectionDefine MasterLoginServerFromClientConnection = new GDsConnectionDefine("MasterLoginServerFromClientConnection", TYPE_OF_CMasterLoginFromClientConnection, "ClientStub", TYPE_OF_CClientStub, "MasterLoginServerStub", TYPE_OF_CMasterLoginServerStub);
        public static readonly GDsConnectionDefine SlaveLoginServerFromClientConnection = new GDsConnectionDefine("SlaveLoginServerFromClientConnection", TYPE_OF_CSlaveLoginFromClientConnection, "ClientStub", TYPE_OF_CClientStub, "SlaveLoginServerStub", TYPE_OF_CSlaveLoginServerStub);
        public static readonly GDsConnectionDefine CellServerFromClientConnection = new GDsConnectionDefine("CellServerFromClientConnection", TYPE_OF_CCellServerFromClientConnection, "ClientStub", TYPE_OF_CClientStub, "CellServerStub", TYPE_OF_CCellServerStub); // 無直接發送訊息關係，假掛
        public static readonly GDsConnectionDefine GamebaseFromClientVirConnection = new GDsConnectionDefine("GamebaseServerFromClientConnection", TYPE_OF_CGamebaseFromClientVirConnection, "ClientStub", TYPE_OF_CVirClientStub, "GamebaseServerStub", TYPE_OF_CVirGamebaseServerStub);
        public static readonly GDsConnectionDefine RegionFromClientVirConnection = new GDsConnectionDefine("RegionFromClientVirConnection", TYPE_OF_CRegionFromClientVirConnection, "ClientStub", TYPE_OF_CVirClientStub, "RegionServerStub", TYPE_OF_CVirRegionStub);
        /// <summary>
        /// The only definition that passes three extra arguments to GDsConnectionDefine; the others
        /// use the shorter overload.
        /// </summary>
        public static readonly GDsConnectionDefine ServerManagerFromClientConnection = new GDsConnectionDefine("ServerManagerFromClientConnection", TYPE_OF_CServerManagerFromClientConnection, "ClientStub", TYPE_OF_CClientStub, "ServerManagerStub", TYPE_OF_CServerManagerStub, 12288, 120, 300);
        public static readonly GDsConnectionDefine CommunityServerFromClientVirConnection = new GDsConnectionDefine("CommunityServerFromClientVirConnection", TYPE_OF_CCommunityFromClientVirConnection, "ClientStub", TYPE_OF_CVirClientStub, "CommunityServerStub", TYPE_OF_CVirCommunityServerStub);
    }
}
