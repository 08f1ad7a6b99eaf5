/*
 * Logout request to login/logout. DoSerialize and the JSON Serialize both return true with no
 * fields, so only the message id and URL identify it.
 */
using GLib.Network;

namespace Game.Player
{
	public class PlayerLogout : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"login/logout"; } }

		public PlayerLogout() : base(SystemID.Player, (int)eSystemMsg.PlayerLogout) { }
		public override GDsSerializable MakeNew() { return new PlayerLogout(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            return true;
        }
    }
}
