/*
 * Empty request to player/getInviteCode. It does not override DoSerialize, and its JSON Serialize
 * adds no fields.
 */
using GLib.Network;

namespace Game.Player
{
    public class GetInviteCodeMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/getInviteCode"; } }

        public GetInviteCodeMsg() : base(SystemID.Player, (int)eSystemMsg.GetInviteCodeMsgID) { }
        public override GDsSerializable MakeNew() { return new GetInviteCodeMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            return true;
        }
    }
}
