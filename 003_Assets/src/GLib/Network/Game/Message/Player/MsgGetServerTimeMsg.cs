/*
 * Asks player/gettime for the server time. The request has no fields, so DoSerialize and the JSON
 * Serialize return true without writing anything.
 */
using GLib.Network;

namespace Game.Player
{
	public class GetServerTimeMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"player/gettime"; } }

		public GetServerTimeMsg() : base(SystemID.Player, (int)eSystemMsg.GetServerTimeMsgID) { }
		public override GDsSerializable MakeNew() { return new GetServerTimeMsg(); }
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
