/*
 * Mail message IDs. Each request is odd and its result is the next even value, from 1/2 through
 * 7/8. END is 9, one past the last.
 */
namespace Game
{
    using GLib;
    using GLib.Network;

    internal enum MailSystemMsgID
    {
        GetPersonalInboxMsgID = 1,
        GetPersonalInboxResultMsgID = 2,
        ReadMailMsgID = 3,
        ReadMailResultMsgID = 4,
        GetAttachmentMsgID = 5,
        GetAttachmentResultMsgID = 6,
        DeleteMailMsgID = 7,
        DeleteMailResultMsgID = 8,
        MailSystemMsgID_END = 9
    }
}
