namespace GLib.Network
{
    // The route messages' type (the router system's id) and ids, as GDsRouter names them.
    public static class GDsMsgType
    {
        public const int eGDMT__ROUTE = GDsSystemID.GDS_INNER_SYSTEM_ID_ROUTER;

        public const int eGDMI__QUERY = GDsRouteMsgID.GDsMsgRouteQuery;
        public const int eGDMI__RESPONSE = GDsRouteMsgID.GDsMsgRouteResponse;
        public const int eGDMI__LINK = GDsRouteMsgID.GDsMsgRouteLink;
        public const int eGDMI__QUEST = GDsRouteMsgID.GDsMsgRouteQuest;
        public const int eGDMI__QUESTENTITY = GDsRouteMsgID.GDsMsgRouteQuestEntity;
        public const int eGDMI__LOADREQ = GDsRouteMsgID.GDsMsgRouteLoadReq;
        public const int eGDMI__LOAD = GDsRouteMsgID.GDsMsgRouteLoad;
    }
}
