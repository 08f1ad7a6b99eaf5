/*
 * Checks an invitation code through player/validateInvitationCode. It sends one string through the
 * JSON Serialize and does not override DoSerialize.
 */
using GLib.Network;

namespace Game.Player
{
    public class ValidateInvitationCodeMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string m_InvitationCode = string.Empty;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/validateInvitationCode"; } }

        public ValidateInvitationCodeMsg() : base(SystemID.Player, (int)eSystemMsg.ValidateInvitationCodeMsgID) { }
        public override GDsSerializable MakeNew() { return new ValidateInvitationCodeMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            // The key invitationcode is the same one EnterInvitationCodeMsg uses. Only the action
            // URL and message id tell the two apart.
            serial.Serialize(@"invitationcode", ref m_InvitationCode);

            return true;
        }
    }
}
