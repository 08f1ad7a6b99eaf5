namespace GLib.Network
{
    // Error codes (the virtual stubs' disconnect reasons, GDsBase.DISCR_*), message ids (GDsAppMsgID) and the acceptor's registry id.
    public static class GDsBasicDefines
    {
        public const int ERRORCODE_NO_ERROR = GDsBase.DISCR_UNKNOWN;
        public const int ERRORCODE_CONN_WRITE_TIMEOUT = GDsBase.DISCR_CONNECTION_TIMEOUT;
        public const int ERRORCODE_CONN_ROUTE_OP_DELETE = GDsBase.DISCR_DISCONNECT_NO_ROUTE_ANYMORE;
        public const int ERRORCODE_CONN_NO_STDSTUB = GDsBase.DISCR_DISCONNECT_NO_SEND_STUB;
        public const int ERRORCODE_CONN_SEND_NO_STDSTUB = GDsBase.DISCR_DISCONNECT_NO_SEND_STUB;

        public const int MSGID_VIR_STUB_CONNECT = GDsAppMsgID.GDsMsgVirStubConnect;
        public const int MSGID_VIR_STUB_CONNECT_ACCEPT = GDsAppMsgID.GDsMsgVirStubAcceptConnect;
        public const int MSGID_VIR_STUB_RESET_PEER_ADDR = GDsAppMsgID.GDsMsgVirResetPeerAddr;

        // the accept listener is the first stub an acceptor registers
        public const int ACCEPTOR_STUB_REG_ID = GDsBase.GDS_VIR_STUB_MIN_REG_ID;
    }
}
