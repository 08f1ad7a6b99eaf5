/*
 * Sends a promo code to player/redeemPromoCode. Serialize writes the code only in write mode, so a
 * reply fills no field of this class.
 */
using GLib.Network;

namespace Game.Player
{
    public class RedeemPromoCodeMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string m_strPromoCode;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/redeemPromoCode"; } }

        public RedeemPromoCodeMsg() : base(SystemID.Player, (int)eSystemMsg.RedeemPromoCodeMsgID) { }
        public override GDsSerializable MakeNew() { return new RedeemPromoCodeMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            bool bWrite = serial.WriteMode();
            if (bWrite)
            {
                // m_strPromoCode has no initializer, unlike the invitation code fields. It stays
                // null until it is assigned before sending.
                serial.Serialize(@"promoCode", ref m_strPromoCode);
            }
            return true;
        }
    }
}
