/*
 * Calls store/getRewardCoins and reads the awarded coin count back into m_iRewardCoins.
 */
using GLib.Network;

namespace Game.Player
{
    public class GetRewardCoinsMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public int m_iRewardCoins;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/getRewardCoins"; } }

        public GetRewardCoinsMsg() : base(SystemID.Player, (int)eSystemMsg.GetRewardCoinsMsgID) { }
        public override GDsSerializable MakeNew() { return new GetRewardCoinsMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            // The key is handled only when reading, so an outgoing request sends no rewardCoins. A
            // response fills m_iRewardCoins from that key.
            if (!serial.WriteMode())
            {
                serial.Serialize(@"rewardCoins", ref m_iRewardCoins);
            }
            return true;
        }
    }
}
