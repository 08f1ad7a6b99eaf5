/*
 * Login request to login/login carrying a login name, an integer login type and a password. Both
 * paths carry data here: DoSerialize writes the three fields to the stream, and Serialize maps
 * them to JSON keys.
 */
using GLib.Network;

namespace Game.Player
{
	public class PlayerLogin : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string m_sLoginName = string.Empty;
		public int m_iLoginType;
		public string m_sPassword = string.Empty;

		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"login/login"; } }

		public PlayerLogin() : base(SystemID.Player, (int)eSystemMsg.PlayerLogin) { }
		public override GDsSerializable MakeNew() { return new PlayerLogin(); }

		public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
		{
			// With guard bytes off, the stream order is name, type, password. The reader must use
			// the same order, while the keyed JSON below may list them differently.
			stream.EnableGuardByte(false);
			stream.Serialize(ref m_sLoginName, false);
			stream.Serialize(ref m_iLoginType, 32);
			stream.Serialize(ref m_sPassword, false);
			return true;
		}

		public bool Serialize(GLib.GUtJsSerializer serial)
		{
			serial.Serialize(@"username", ref m_sLoginName);
			serial.Serialize(@"password", ref m_sPassword);
			serial.Serialize(@"logintype", ref m_iLoginType);

			return true;
		}
	}
}
