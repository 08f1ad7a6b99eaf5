/*
 * Empty request to player/unbind. DoSerialize and the JSON Serialize add no fields and return
 * true.
 */
using GLib.Network;

namespace Game.Player
{
	public class UnbindMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"player/unbind"; } }

		public UnbindMsg() : base(SystemID.Player, (int)eSystemMsg.UnbindMsgID) { }
		public override GDsSerializable MakeNew() { return new UnbindMsg(); }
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
