namespace GLib.Network
{
    // The composition (route) message: a message of type 0 carrying other messages.
    public static class GDsBasicMessages
    {
        public const int GDS_MSG_CLASS_TYPE_COMPOSITION = 0;
        public const int GDS_MSG_COMPOSITION_ROUTE_MSG = GDsAppMsgID.GDsMsgRouteMsg;
    }
}
