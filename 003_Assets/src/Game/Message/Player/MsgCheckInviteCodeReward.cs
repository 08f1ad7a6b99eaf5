/*
 * Empty request to player/checkInviteCodeReward. It does not override DoSerialize, so the stream
 * path is whatever GDsMsg provides. Its JSON Serialize adds nothing.
 */
using GLib.Network;

namespace Game.Player
{
    public class CheckInviteCodeRewardMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/checkInviteCodeReward"; } }

        public CheckInviteCodeRewardMsg() : base(SystemID.Player, (int)eSystemMsg.CheckInviteCodeRewardMsgID) { }
        public override GDsSerializable MakeNew() { return new CheckInviteCodeRewardMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            return true;
        }
    }
}
