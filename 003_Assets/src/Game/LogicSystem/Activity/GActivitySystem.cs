/*
 * Activity message IDs 1 to 4. ActivitySystemMsgID_END (5) is one past the last.
 */
namespace Game
{
    using GLib;
    using GLib.Network;

    internal enum ActivitySystemMsgID
    {
        UpdateActivitiesMsgID = 1,
        GetActivateActivitiesMsgID = 2,
        ActivateActivitiesMsgID = 3,
        ActivityClientCmdMsgID = 4,
        ActivitySystemMsgID_END = 5
    }
}
