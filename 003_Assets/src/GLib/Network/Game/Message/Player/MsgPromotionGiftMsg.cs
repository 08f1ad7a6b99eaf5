/*
 * Requests a promotion gift from player/givePromotionGift. Its single string field is sent only
 * through the JSON Serialize, because DoSerialize writes nothing.
 */
using GLib.Network;

namespace Game.Player
{
	public class PromotionGiftMsg : GLib.Network.GDsMsg, GLib.GUtMsg
	{
		public string m_GiftType = string.Empty;

		public string MsgName { get { return base.MsgName(); } }
		public string ActionUrl { get { return @"player/givePromotionGift"; } }

		public PromotionGiftMsg() : base(SystemID.Player, (int)eSystemMsg.PromotionGiftID) { }
		public override GDsSerializable MakeNew() { return new PromotionGiftMsg(); }
		public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
		{
			return true;
		}

		public bool Serialize(GLib.GUtJsSerializer serial)
		{
			// The field m_GiftType is sent under the key target_platform, so the field name and
			// wire name differ.
			serial.Serialize(@"target_platform", ref m_GiftType);

			return true;
		}
	}
}
