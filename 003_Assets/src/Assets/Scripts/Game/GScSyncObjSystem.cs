/*
 * Sync object message IDs numbered 1 through 11 with no gaps or repeats. They stay clear of the
 * 101 to 105 used by GScSyncMapMsgID. Each ID is a separate explicit constant, so adding one in
 * the middle means renumbering the rest by hand.
 */
namespace GLib
{
    using GLib;
    using GLib.Network;

    namespace Network
    {
        public static class GScSyncObjMsgID
        {
            public const int GScMsgConnect = 1;
            public const int GScMsgDisconnect = 2;
            public const int GScMsgFirstTimeUpdateAll = 3;
            public const int GScMsgUpdateChanged = 4;
            public const int GScMsgCorrectedChanged = 5;
            public const int GScMsgSyncLevelChanged = 6;
            public const int GScMsgSwitchSyncRoleFromOwner = 7;
            public const int GScMsgSwitchSyncRoleFromProxy = 8;
            public const int GScMsgSwitchSyncRoleFailRslt = 9;
            public const int GScMsgUpdateOneSyncObj = 10;
            public const int GScMsgUpdateOneSyncElement = 11;
        }
    }
}
