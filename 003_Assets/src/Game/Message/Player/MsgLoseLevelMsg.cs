/*
 * Request to level/loselevel. Its JSON Serialize adds no fields and returns true, and it does not
 * override DoSerialize.
 */
using GLib.Network;

namespace Game.Player
{
    public class LoseLevelMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public int m_iRewardCoins;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"level/loselevel"; } }

        public LoseLevelMsg() : base(SystemID.Player, (int)eSystemMsg.LoseLevelID) { }
        public override GDsSerializable MakeNew() { return new LoseLevelMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            return true;
        }
    }
}
