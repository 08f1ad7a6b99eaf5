/*
 * Requests player data from player/getplayer using one integer, m_iDetail. Unlike its sibling
 * messages, it overrides SerializeFrom and SerializeTo on a GUtStream. It also maps the same field
 * to the JSON key detail.
 */
using GLib.Network;

namespace Game.Player
{
	public class MsgGetPlayer : GLib.Network.GDsMsg, GLib.GUtMsg
	{
        public int m_iDetail;
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/getplayer"; } }

        public MsgGetPlayer() : base(SystemID.Player, (int)eSystemMsg.GetPlayer) { }
        public override GLib.Network.GDsSerializable MakeNew() { return new MsgGetPlayer(); }
        public override void SerializeFrom(GLib.GUtStream stream)
        {
            // Both directions turn guard bytes off and use a 32-bit width for the field. Changing
            // this on one side alone would make reads and writes disagree on the layout.
            stream.EnableGuardByte(false);
            stream.Read(ref m_iDetail, 32);
        }
        public override void SerializeTo(GLib.GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write(m_iDetail, 32);
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            serial.Serialize(@"detail", ref m_iDetail);

            return true;
        }
    }
}
