/*
 * Empty request to player/syncstamina. Both serializers return true without adding fields, so the
 * message id and action URL are its only content.
 */
using GLib.Network;

namespace Game.Player
{
	public class SyncStaminaMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"player/syncstamina"; } }

		public SyncStaminaMsg() : base(SystemID.Player, (int)eSystemMsg.SyncStaminaID) { }
		public override GDsSerializable MakeNew() { return new SyncStaminaMsg(); }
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
