/*
 * Empty Player-system request to player/getbindinfo. DoSerialize and the JSON Serialize each add
 * no fields and return true, so the message id and action URL are its only content.
 */
using GLib.Network;

namespace Game.Player
{
	public class GetBindInfoMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"player/getbindinfo"; } }

		public GetBindInfoMsg() : base(SystemID.Player, (int)eSystemMsg.GetBindInfoID) { }
		public override GDsSerializable MakeNew() { return new GetBindInfoMsg(); }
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
