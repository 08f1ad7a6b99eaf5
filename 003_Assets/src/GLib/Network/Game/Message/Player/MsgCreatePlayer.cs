/*
 * Builds the Player-system request for player/createplayer. It carries a name, an integer element
 * and an invite code. Only the JSON path carries data, because DoSerialize returns true without
 * touching the stream.
 */
using GLib.Network;

namespace Game.Player
{
	public class CreatePlayerMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public int m_elementType;
		public string m_playerName = string.Empty;
		public string m_InviteCode = string.Empty;

		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"player/createplayer"; } }

		public CreatePlayerMsg() : base(SystemID.Player, (int)eSystemMsg.CreatePlayerMsg) { }
		public override GDsSerializable MakeNew() { return new CreatePlayerMsg(); }
		public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
		{
			return true;
		}

		public bool Serialize(GLib.GUtJsSerializer serial)
		{
			// The keys name, element and invitecode are the JSON wire names. The strings default
			// to empty, not null, so an unset name or invite code is sent as an empty string.
			serial.Serialize(@"name", ref m_playerName);
			serial.Serialize(@"element", ref m_elementType);
			serial.Serialize(@"invitecode", ref m_InviteCode);

			return true;
		}
	}
}
