/*
 * Sync map message IDs 0x65 to 0x69, which is 101 to 105, clear of the 1 to 11 used by
 * GScSyncObjMsgID.
 */
namespace GLib
{
    using GLib;
    using GLib.Network;

    namespace Network
    {
        public static class GScSyncMapMsgID
        {
            public const int GScMapMsgConnect = 0x65;
            public const int GScMapMsgConnected = 0x66;
            public const int GScMapMsgDisconnect = 0x67;
            public const int GScMapMsgInsertContainers = 0x68;
            public const int GScMapMsgEraseContainers = 0x69;
        }
    }
}
