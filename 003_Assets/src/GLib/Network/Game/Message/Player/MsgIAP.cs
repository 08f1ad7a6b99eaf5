/*
 * Defines the in-app purchase messages, each as a request and result pair that share one store
 * action URL. The pairs cover the item list, purchase verification and the purchase-history count.
 * Within a pair the classes differ by their eSystemMsg id. Requests without fields leave both
 * serializers empty, and result types read server JSON into public fields. Before sending,
 * IAPVerify is filled by one Fill method, which sets the store name and packs store-specific data
 * as Base64 into m_sCode.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Text;
using GLib.Network;

namespace Game.Player
{
    /// <summary>
    /// Request for store/itemlist with no payload. IAPGetItemListResult shares this URL and does
    /// the reading.
    /// </summary>
    public class IAPGetItemList : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/itemlist"; } }

        public IAPGetItemList() : base(SystemID.Player, (int)eSystemMsg.IAPGetItemList) { }
        public override GDsSerializable MakeNew() { return new IAPGetItemList(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            return true;
        }
    }

    /// <summary>
    /// Result of store/itemlist. It holds one map entry per listed product and the separate count
    /// value sent by the server.
    /// </summary>
    public class IAPGetItemListResult : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/itemlist"; } }

        public int m_Count;
        /// <summary>
        /// The key is each entry's ProductID string and the value is its number field. Entries are
        /// only ever added here.
        /// </summary>
        public Dictionary<string, int> m_mapItemList = new Dictionary<string, int>();

        public IAPGetItemListResult() : base(SystemID.Player, (int)eSystemMsg.IAPGetItemListResult) { }
        public override GDsSerializable MakeNew() { return new IAPGetItemListResult(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            // The whole list is read as a raw JSONObject first. Each element is an object with two
            // fields, so it is wrapped in its own GUtJsSerializeRead to reach them.
            JSONObject js = new JSONObject();
            serial.Serialize(@"list", ref js);
            foreach (JSONObject item in js.list)
            {
                string id = string.Empty;
                int num = 0;
                var s = new GLib.GUtJsSerializeRead(item);
                s.Serialize(@"ProductID", ref id);
                s.Serialize(@"number", ref num);
                // Dictionary.Add throws ArgumentException on a duplicate key. For example, a list
                // holding ProductID a with number 1 and then ProductID a with number 2 stops on
                // the second entry.
                m_mapItemList.Add(id, num);
            }

            // The count is read on its own after the list, so m_Count is not derived from the map
            // and need not equal m_mapItemList.Count.
            serial.Serialize(@"count", ref m_Count);

            return true;
        }

    }



    /// <summary>
    /// Purchase verification request to store/verify. m_sStoreName starts as apple, so an instance
    /// sent without a Fill call reports that store with whatever m_sCode was set directly.
    /// </summary>
    public class IAPVerify : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/verify"; } }

        public long m_iItemItemStamp;

        public string m_sCode = string.Empty;
        public string m_sStoreName = "apple";
        public string m_sign = string.Empty;

        public IAPVerify() : base(SystemID.Player, (int)eSystemMsg.IAPVerify) { }
        public override GDsSerializable MakeNew() { return new IAPVerify(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        /// <summary>
        /// Google Play path. The purchase data string is UTF-8 encoded and then Base64 encoded into
        /// m_sCode, and the signature goes separately into m_sign. For example, data {} becomes the
        /// code e30=.
        /// </summary>
        public void FillGooglePlay(string data,string sign)
        {
            m_sStoreName = "googleplay";
            m_sCode = Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
            m_sign = sign;
        }

        /// <summary>
        /// Packs the product and transaction ids as a JSON object, then as UTF-8 Base64, under the
        /// store name twm. m_sign keeps whatever value it already had.
        /// </summary>
        public void FillTWM(string tid, string pid)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "productId", pid },
                { "transID", tid }
            };
            var json = Json.Serialize(dict);
            m_sStoreName = "twm";
            m_sCode = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Same packing as FillTWM, with the receipt and the sandbox flag added, under the store
        /// name cht. Every value, sandbox included, is sent as a JSON string.
        /// </summary>
        public void FillCHT(string tid, string pid, string authReceipt, string sandbox)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "productId", pid },
                { "transID", tid },
                { "authReceipt", authReceipt },
                { "sandbox", sandbox }
            };
            var json = Json.Serialize(dict);
            m_sStoreName = "cht";
            m_sCode = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Packs seven string fields, from the order and payment ids to the amount and item change,
        /// into Base64 JSON for play168. Each Fill overwrites m_sCode and m_sStoreName, so the last
        /// Fill before sending decides both.
        /// </summary>
        public void FillPlay168(string oid, string tid, string pid, string sandbox, string paymentID, string amount, string itemChange)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "productId", pid },
                { "orderID", oid },
                { "transID", tid },
                { "sandbox", sandbox },
                { "paymentID", paymentID },
                { "amount", amount },
                { "itemChange", itemChange }
            };
            var json = Json.Serialize(dict);
            m_sStoreName = "play168";
            m_sCode = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            // These keys, spelled exactly as written including itemitme, make up the JSON sent.
            // Renaming one changes what the server receives.
            serial.Serialize(@"itemitme", ref m_iItemItemStamp);

            serial.Serialize(@"code", ref m_sCode);
            serial.Serialize(@"sign", ref m_sign);
            serial.Serialize(@"storename", ref m_sStoreName);

            return true;
        }
    }

    /// <summary>
    /// Result of store/verify. It reads whether the check succeeded and the granted number from the
    /// keys success and number.
    /// </summary>
    public class IAPVerifyResult : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/verify"; } }

        public bool m_bSuccess;
        public int m_iGetNumber;

        public IAPVerifyResult() : base(SystemID.Player, (int)eSystemMsg.IAPVerifyResult) { }
        public override GDsSerializable MakeNew() { return new IAPVerifyResult(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            serial.Serialize(@"success", ref m_bSuccess);
            serial.Serialize(@"number", ref m_iGetNumber);

            return true;
        }

    }

    /// <summary>
    /// Request for store/historyCount with no payload. IAPHistoryCountResultMsg shares the URL and
    /// reads the key count.
    /// </summary>
    public class IAPHistoryCountMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/historyCount"; } }

        public IAPHistoryCountMsg() : base(SystemID.Player, (int)eSystemMsg.IAPHistoryCount) { }
        public override GDsSerializable MakeNew() { return new IAPHistoryCountMsg(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            return true;
        }
    }

    public class IAPHistoryCountResultMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"store/historyCount"; } }
        public int m_Count;

        public IAPHistoryCountResultMsg() : base(SystemID.Player, (int)eSystemMsg.IAPHistoryCountResult) { }
        public override GDsSerializable MakeNew() { return new IAPHistoryCountResultMsg(); }
        public override bool DoSerialize(GLib.Network.GDsSerializeStream stream)
        {
            return true;
        }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            serial.Serialize(@"count", ref m_Count);
            return true;
        }

    }

}
