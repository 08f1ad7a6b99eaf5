/*
 * Contact message IDs. Msg_SyncRequest is set to 1 and each later member takes the next value,
 * ending with Msg_GetHelperListResult at 11. The enum is internal to its assembly.
 */
namespace Game.Contact
{
    using GLib;
    using GLib.Network;

    internal enum eSystemMsgID
    {
        Msg_SyncRequest = 1,
        Msg_Synchronize,
        Msg_SearchContact,
        Msg_SearchContactResult,
        Msg_InviteFriend,
        Msg_ReplyInviter,
        Msg_ReplyInviterResult,
        Msg_DeleteFriend,
        Msg_DeleteFriendResult,
        Msg_GetHelperList,
        Msg_GetHelperListResult
    }
}
