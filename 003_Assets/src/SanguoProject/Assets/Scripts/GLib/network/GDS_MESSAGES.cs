/*
 * Gives eleven GDsAppMsgID system message ids second names with a GSMI_ prefix; each holds the
 * same value, so either name matches the same message.
 */
namespace GLib.Network
{
    // The system message ids as the system messages name them; the values are GDsAppMsgID's.
    public static class GDS_MESSAGES
    {
        /// <summary>
        /// Being const, each alias is fixed when compiled and can serve as a switch case label,
        /// like the GDsAppMsgID value it copies.
        /// </summary>
        public const int GSMI_STUB_CONNECTED = GDsAppMsgID.GDsMsgStubConnected;
        public const int GSMI_STUB_DISCONNECTED = GDsAppMsgID.GDsMsgStubDisconnected;
        public const int GSMI_STUB_DISCONNECT = GDsAppMsgID.GDsMsgStubDisconnect;
        public const int GSMI_PING_MSG = GDsAppMsgID.GDsMsgPingMsg;
        public const int GSMI_NET_ERROR_MSG = GDsAppMsgID.GDsMsgNetErrorMsg;
        public const int GSMI_ROUTE_MSG = GDsAppMsgID.GDsMsgRouteMsg;
        public const int GSMI_STUB_CONNECT_CHECKING = GDsAppMsgID.GDsMsgStubConnectChecking;
        public const int GSMI_STUB_CONNECT_SETTING = GDsAppMsgID.GDsMsgStubConnectSetting;
        public const int GSMI_STUB_VIR_STUB_CONNECT = GDsAppMsgID.GDsMsgVirStubConnect;
        public const int GSMI_STUB_VIR_STUB_ACCEPT_CONNECT = GDsAppMsgID.GDsMsgVirStubAcceptConnect;
        public const int GSMI_SEND_CLOCK_MSG = GDsAppMsgID.GDsMsgSendClockMsg;
    }
}
