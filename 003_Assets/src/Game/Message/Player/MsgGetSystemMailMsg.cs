/*
 * Request to player/getSystemMail. Serialize calls WriteMode but acts on neither result and
 * returns true, so no key is written or read and m_iRewardCoins is not touched.
 */
using GLib.Network;

namespace Game.Player
{
    public class GetSystemMailMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public int m_iRewardCoins;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/getSystemMail"; } }

        public GetSystemMailMsg() : base(SystemID.Player, (int)eSystemMsg.GetSystemMailMsgID) { }
        public override GDsSerializable MakeNew() { return new GetSystemMailMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            serial.WriteMode();
            return true;
        }
    }
}
