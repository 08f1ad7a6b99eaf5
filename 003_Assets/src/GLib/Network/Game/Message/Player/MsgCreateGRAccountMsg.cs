/*
 * Carries an account name and password as a Player-system request to the level/creategraccount
 * action.
 */
using GLib.Network;

namespace Game.Player
{
	public class CreateGRAccountMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string m_AccountName = string.Empty;
		public string m_Password = string.Empty;

		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"level/creategraccount"; } }

		public CreateGRAccountMsg() : base(SystemID.Player, (int)eSystemMsg.CreateGRAccountID) { }
		public override GDsSerializable MakeNew() { return new CreateGRAccountMsg(); }
		/// <summary>
		/// The stream path writes nothing and returns true. The two fields travel only through the
		/// JSON Serialize, under the keys account and password.
		/// </summary>
		public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
		{
			return true;
		}

		public bool Serialize(GLib.GUtJsSerializer serial)
		{
			serial.Serialize(@"account", ref m_AccountName);
			serial.Serialize(@"password", ref m_Password);

			return true;
		}
	}
}
