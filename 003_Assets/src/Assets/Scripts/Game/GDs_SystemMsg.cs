/*
 * Message ID numbers for two groups: block messages 1 to 5 and route messages 1 to 7.
 */
namespace GLib
{
    using GLib;
    using GLib.Network;

    namespace Network
    {
        public static class GDsBlockSystemMsgID
        {
            public const int GDsBkQueryBlock = 1;
            public const int GDsBkCreateBlock = 2;
            public const int GDsBkQueryPiece = 3;
            public const int GDsBkPiece = 4;
            public const int GDsBkEndBlock = 5;
        }

        /// <summary>
        /// This class is internal, so it is visible only inside its assembly. Its IDs reuse 1
        /// upward, as GDsBlockSystemMsgID does, so an ID alone does not show which set it comes
        /// from.
        /// </summary>
        internal static class GDsRouteMsgID
        {
            internal const int GDsMsgRouteQuery = 1;
            internal const int GDsMsgRouteResponse = 2;
            internal const int GDsMsgRouteLink = 3;
            internal const int GDsMsgRouteQuest = 4;
            internal const int GDsMsgRouteQuestEntity = 5;
            internal const int GDsMsgRouteLoadReq = 6;
            internal const int GDsMsgRouteLoad = 7;
        }
    }
}
