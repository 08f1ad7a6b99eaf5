/*
 * Buys cards through card/purchaseCard by sending a list of card ids as a JSON array. Data is
 * written only in write mode, so reading a reply leaves the list unchanged.
 */
using GLib.Network;

namespace Game.Player
{
    public class PurchaseCardMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public System.Collections.Generic.List<int> m_CardIDList;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"card/purchaseCard"; } }

        public PurchaseCardMsg() : base(SystemID.Player, (int)eSystemMsg.PurchaseCardMsgID) { }
        public override GDsSerializable MakeNew() { return new PurchaseCardMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            bool bWrite = serial.WriteMode();
            if (bWrite)
            {
                JSONObject jsCardID = new JSONObject();
                // m_CardIDList has no initializer and must be assigned before sending, because a
                // null list throws here. Each id is appended in list order, so ids 3 and 7 become
                // [3,7].
                m_CardIDList.ForEach(i => jsCardID.AddField(i));
                serial.Serialize("cardIDList", ref jsCardID);
            }
            return true;
        }
    }
}
