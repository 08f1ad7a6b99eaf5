/*
 * Defines the request and result messages for card groups, selling, rank-up, feeding, gacha, level
 * and card records, product purchase and online gifts; every class derives from GDsMsg and all but
 * CardListMsg also implement GUtMsg. Each class can carry two encodings: a binary one through
 * SerializeTo/SerializeFrom (or DoSerialize) on a stream with guard bytes switched off, and a JSON
 * one through Serialize(GUtJsSerializer) with named keys, next to a fixed ActionUrl path string.
 * Binary fields are positional, so a reader must take them in exactly the order and widths the
 * writer used. Lists go out as a count followed by the items, and readers append to the lists the
 * constructor created. Result messages turn a numeric code into their enum and read the payload
 * fields only when that code means OK.
 */
using System;
using System.Collections.Generic;
using GLib.Network;
using GLib;
using UnityEngine;

namespace Game.Player
{
    /// <summary>
    /// 形成卡片组消息
    /// </summary>
    public class FormCardGroupMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Passes 4 and 11 to the base. Request/result pairs here use consecutive second numbers
        /// (11/12, 13/14, 15/16, 17/18, 19/20, 21/22, 25/26, 29/30, 31/32, 34/35), and no two
        /// classes in this file share a pair.
        /// </summary>
        public FormCardGroupMsg()
            :base(4, 11)
        {
            // The list is created up front so SerializeFrom and the JSON read branch can append to
            // it without a null check.
            m_CardIDs = new List<string>();
        }
        
        //形成卡片组消息
        public List<string> m_CardIDs;

        /// <summary>
        /// Returns a new instance whose list is empty, unlike a reused instance, whose list still
        /// holds entries from an earlier read.
        /// </summary>
        public override GDsSerializable MakeNew()
        {
            return new FormCardGroupMsg();
        }

        /// <summary>
        /// Wire layout: the count with width 32, then each ID with the arguments 1024 and false.
        /// Example: ["a","b"] goes out as 2, "a", "b". SerializeFrom expects this exact layout, so
        /// a change on one side needs the same change on the other.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            // Every binary method in this file switches guard bytes off before touching a field,
            // and the matching reader or writer has to do the same.
            stream.EnableGuardByte(false);
            stream.Write((uint)m_CardIDs.Count, 32);
            m_CardIDs.ForEach(i => stream.Write(i, 1024, false));
        }
        /// <summary>
        /// Reads the count, then that many IDs, and appends them. A count of 0 leaves the list
        /// unchanged, and reading twice into one instance keeps the first batch as well.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                string cardID = string.Empty;
                stream.Read(ref cardID, 1024, false);
                m_CardIDs.Add(cardID);
            }
        }


        /// <summary>
        /// In write mode the IDs are turned into a JSON array under "cardlist"; in read mode the
        /// same key is read back and each element's string value is appended. The result is true in
        /// both branches.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            if (serial.WriteMode())
            {
                JSONObject jsoList = new JSONObject();
                m_CardIDs.ForEach(s => jsoList.AddField(s));
                serial.Serialize("cardlist", ref jsoList);
            }
            else
            {
                JSONObject jsoList=new JSONObject();
                serial.Serialize("cardlist", ref jsoList);
                foreach (var i in jsoList.list)
                {
                    m_CardIDs.Add(i.str);
                }
            }

            return true;
        }

        /// <summary>
        /// Forwards to the base class's MsgName method; every GUtMsg class in this file does the
        /// same.
        /// </summary>
        public string MsgName
        {
            get
            { return base.MsgName();}

        }

        /// <summary>
        /// Fixed path string returned for this message; each class hard-codes its own.
        /// </summary>
        public string ActionUrl
        {
            get { return "player/cardformgroup"; }
        }
    }

    /// <summary>
    /// 形成卡片组消息结果
    /// </summary>
    public class FormCardGroupResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Starts as UnknownFault, so the field keeps that value until a DoSerialize or Serialize
        /// call replaces it.
        /// </summary>
        public FormCardGroupResultMsg()
            :base(4, 12)
        {
            m_Result = eFormCardGroupResult.UnknownFault;
        }

        public eFormCardGroupResult m_Result;

        public override GDsSerializable MakeNew()
        {
            return new FormCardGroupResultMsg();
        }

        /// <summary>
        /// One method serves both directions. The enum is copied into an int, passed by ref with
        /// width 4, and cast back. On write the cast restores the value it already had; on read it
        /// takes the value from the stream.
        /// </summary>
        public override bool DoSerialize(GDsSerializeStream stream)
        {
            stream.EnableGuardByte(false);
            int rs = (int)m_Result;
            stream.Serialize(ref rs, 4);
            m_Result = (eFormCardGroupResult)rs;
            return true;
        }


        /// <summary>
        /// Reads "result" as an int and casts it to the enum without checking the range, so a code
        /// with no matching member is kept as a bare number.
        /// </summary>
        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            int rs = 0;
            serial.Serialize("result", ref rs);
            m_Result = (eFormCardGroupResult)rs;
            return true;
        }


        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "login/logout"; }
        }
    }

    /// <summary>
    /// 卖出卡片消息
    /// </summary>
    public class SaleCardsMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Request with the second number 13; its binary layout is the same as FormCardGroupMsg: a
        /// count, then the IDs.
        /// </summary>
        public SaleCardsMsg()
            :base(4, 13)
        {
            m_CardIDs = new List<string>();
        }
        
        /// <summary>
        /// IDs of the cards to sell, filled by the caller before sending or appended by
        /// SerializeFrom.
        /// </summary>
        public List<string> m_CardIDs;

        public override GDsSerializable MakeNew()
        {
            return new SaleCardsMsg();
        }

        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((uint)m_CardIDs.Count, 32);
            m_CardIDs.ForEach(i => stream.Write(i, 1024, false));
        }
        /// <summary>
        /// Appends IDs in the order they appear on the stream, so a duplicate ID on the wire shows
        /// up twice in the list.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                string strCardID=string.Empty;
                stream.Read(ref strCardID, 1024, false);
                m_CardIDs.Add(strCardID);
            }
        }


        /// <summary>
        /// Same array pattern as FormCardGroupMsg, but under the key "cardids" instead of
        /// "cardlist".
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            if (serial.WriteMode())
            {
                JSONObject jsoList = new JSONObject();
                foreach (var cardID in m_CardIDs)
                {
                    jsoList.AddField(cardID);
                }
                serial.Serialize("cardids", ref jsoList);
            }
            else
            {
                JSONObject jsoList = new JSONObject();
                serial.Serialize("cardids", ref jsoList);
                foreach (var block in jsoList.list)
                {
                    m_CardIDs.Add(block.str);
                }
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/soldCard"; }
        }
    }

    /// <summary>
    /// 卖出卡片消息结果
    /// </summary>
    public class SaleCardsResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Defaults to Failed with a price of 0, which is what a JSON reply with a non-zero error
        /// code leaves in place.
        /// </summary>
        public SaleCardsResultMsg()
            :base(4, 14)
        {
            m_Result = eSaleCardResult.Failed;
            m_TotalSalePrice = 0;
            m_CardIDs = new List<string>();
        }

        public eSaleCardResult m_Result;
        public int m_TotalSalePrice;
        public List<string> m_CardIDs;

        public override GDsSerializable MakeNew()
        {
            return new SaleCardsResultMsg();
        }

        /// <summary>
        /// Binary order: total price (width 32), result (width 4), ID count (width 32), then the
        /// IDs. SerializeFrom reads in that same order.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write(m_TotalSalePrice, 32);
            stream.Write((int)m_Result, 4);
            stream.Write((uint)m_CardIDs.Count, 32);
            m_CardIDs.ForEach(i => stream.Write(i, 1024, false));
        }

        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Read(ref m_TotalSalePrice, 32);
            // The local starts from the current result, and the Read call then overwrites it with
            // the value from the stream.
            int rst = (int)m_Result;
            stream.Read(ref rst, 4);
            m_Result = (eSaleCardResult)rst;

            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                string cardID = string.Empty;
                stream.Read(ref cardID, 1024, false);
                m_CardIDs.Add(cardID);
            }
        }


        /// <summary>
        /// JSON fills only the result and the price: errorcode 0 gives OK and "totalprice" is read,
        /// while any other code, say 2, gives Failed and the price stays 0. m_CardIDs is never
        /// filled on this path.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            int rs = 0;
            serial.Serialize("errorcode", ref rs);
            m_Result = rs == 0 ? eSaleCardResult.OK : eSaleCardResult.Failed;
            if(m_Result==eSaleCardResult.OK)
                serial.Serialize("totalprice", ref m_TotalSalePrice);
            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }
        }

        public string ActionUrl
        {
            get { return "card/sell"; }
        }
    }

    /// <summary>
    /// 取得卡片组消息
    /// </summary>
    public class GetCardGroupMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The request has no payload. There is no binary override, and the JSON Serialize writes
        /// nothing and returns true.
        /// </summary>
        public GetCardGroupMsg()
            :base(4, 15)
        {
        }
        

        public override GDsSerializable MakeNew()
        {
            return new GetCardGroupMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/getcardgroup"; }
        }
    }

    /// <summary>
    /// 取得卡片组消息结果
    /// </summary>
    public class GetCardGroupResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Reply with the second number 16. It carries the group as a list of IDs in both
        /// encodings.
        /// </summary>
        public GetCardGroupResultMsg()
            :base(4, 16)
        {
            m_CardIDs = new List<string>();
        }

        //卡片组
        public List<string> m_CardIDs;

        public override GDsSerializable MakeNew()
        {
            return new GetCardGroupResultMsg();
        }

        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((uint)m_CardIDs.Count, 32);
            m_CardIDs.ForEach(i => stream.Write(i, 1024, false));
        }

        /// <summary>
        /// Same count-then-IDs layout as the request-side list messages above.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                string cardID = string.Empty;
                stream.Read(ref cardID, 1024, false);
                m_CardIDs.Add(cardID);
            }
        }


        /// <summary>
        /// Read only: no WriteMode check is made. Elements of "cardlist" that are not JSON strings
        /// are skipped, so an array like ["x", 5] yields a single ID "x".
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            JSONObject jsoList = new JSONObject();
            serial.Serialize("cardlist", ref jsoList);
            foreach (var i in jsoList.list)
            {
                if (i.type == JSONObject.Type.STRING)
                {
                    string strID = i.str;
                    m_CardIDs.Add(strID);
                }
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/getcardgroup"; }
        }
    }

    /// <summary>
    /// 卡片升级消息
    /// </summary>
    public class CardRankupMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Both fields start empty, so sending without setting them puts an empty target ID and a
        /// zero count on the wire.
        /// </summary>
        public CardRankupMsg()
            :base(4, 17)
        {
            m_CurrentCardID = string.Empty;
            m_MaterialIDs = new List<string>();
        }
        
        //要升级的卡片
        public string m_CurrentCardID;
        //素材卡片ID
        public List<string> m_MaterialIDs;

        public override GDsSerializable MakeNew()
        {
            return new CardRankupMsg();
        }

        /// <summary>
        /// Binary write only, since this class overrides no SerializeFrom. The order is the target
        /// ID, then the material count (width 32), then each material ID.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write(m_CurrentCardID, 1024, false);
            stream.Write((uint)m_MaterialIDs.Count, 32);
            m_MaterialIDs.ForEach(i => stream.Write(i, 1024, false));
        }

        /// <summary>
        /// "cardid" is passed by ref, so the same call would also work on read. The material list,
        /// however, is always rebuilt from m_MaterialIDs into a new array under "matid".
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("cardid", ref m_CurrentCardID);
            JSONObject jsoList = new JSONObject();
            m_MaterialIDs.ForEach(i => jsoList.AddField(i));
            serial.Serialize("matid", ref jsoList);

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/rankupCard"; }
        }
    }

    /// <summary>
    /// 卡片升级消息结果
    /// </summary>
    public class CardRankupResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The defaults (Error, no card, no materials, charge 0) are exactly what a non-OK reply
        /// leaves behind in both encodings.
        /// </summary>
        public CardRankupResultMsg()
            :base(4, 18)
        {
            m_Result = eCardRankupResult.Error;
            m_MaterialIDs = new List<string>();
            m_RanupkCard = null;
            m_Charge = 0;
        }

        public eCardRankupResult m_Result;
        public List<string> m_MaterialIDs;
        public Card m_RanupkCard;
        public int m_Charge;

        public override GDsSerializable MakeNew()
        {
            return new CardRankupResultMsg();
        }

        /// <summary>
        /// Reads the result with MsgHelper.ReadEnum, passing Error as its default argument. Only an
        /// OK result is followed by a payload, in this order: the card, the material count and IDs,
        /// and then the charge with width 32.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            m_Result = MsgHelper.ReadEnum(stream, eCardRankupResult.Error, 4);
            if (m_Result == eCardRankupResult.OK)
            {
                m_RanupkCard = MsgHelper.ReadCard(stream);
                //本次消耗的素材
                uint count = 0;
                stream.Read(ref count, 32);
                for (uint i = 0; i < count; i++)
                {
                    string cardID = string.Empty;
                    stream.Read(ref cardID, 1024, false);
                    m_MaterialIDs.Add(cardID);
                }
                stream.Read(ref m_Charge, 32);
                
            }
        }


        /// <summary>
        /// Error codes map as 0 to OK, 3 to ChargeFailed, and any other value to Error. Example:
        /// errorcode 3 gives ChargeFailed with the card still null and the charge 0. On the OK
        /// path, JSON reads the card and the charge but never fills m_MaterialIDs.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            int rs = 0;
            serial.Serialize("errorcode", ref rs);
            if (rs == 0)
            {
                m_Result = eCardRankupResult.OK;
            }
            else if (rs == 3)
            {
                m_Result = eCardRankupResult.ChargeFailed;
            }
            else
            {
                m_Result = eCardRankupResult.Error;
            }

            if (m_Result == eCardRankupResult.OK)
            {
                //卡片
                JSONObject jsoCard = new JSONObject();
                // The "targetcard" object is wrapped in its own GUtJsSerializeRead so that
                // MsgHelper.ReadCard reads its fields relative to that object rather than the
                // outer reply.
                serial.Serialize("targetcard", ref jsoCard);
                GUtJsSerializeRead jssr = new GUtJsSerializeRead(jsoCard);
                m_RanupkCard = MsgHelper.ReadCard(jssr);
                serial.Serialize("charge", ref m_Charge);
                
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/rankup"; }
        }
    }

    /// <summary>
    /// 卡片喂经验消息
    /// </summary>
    public class FeedCardMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Starts with an empty target ID and an empty feed list; the caller sets both before
        /// sending.
        /// </summary>
        public FeedCardMsg()
            :base(4, 19)
        {
            m_FedCardID = string.Empty;
            m_FeedIDs = new List<string>();
        }
        
        //被喂的卡片
        public string m_FedCardID;
        //喂经验用卡片列表
        public List<string> m_FeedIDs;

        public override GDsSerializable MakeNew()
        {
            return new FeedCardMsg();
        }

        /// <summary>
        /// Write-only binary layout: the fed card's ID, then the feed count (width 32) and each
        /// feed ID. It has the same shape as CardRankupMsg.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write(m_FedCardID, 1024, false);
            stream.Write((uint)m_FeedIDs.Count, 32);
            m_FeedIDs.ForEach(i => stream.Write(i, 1024, false));
        }

        /// <summary>
        /// "cardid" goes by ref; the feed IDs are always collected from m_FeedIDs into an array
        /// under "feedcardid".
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("cardid", ref m_FedCardID);
            JSONObject jsoList = new JSONObject();
            foreach (var block in m_FeedIDs)
            {
                jsoList.AddField(block);
            }
            serial.Serialize("feedcardid", ref jsoList);
            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/feedCard"; }
        }
    }

    /// <summary>
    /// 喂经验结果
    /// </summary>
    public class FeedCardResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The ratio starts at 1.0 and keeps that value whenever the reply is not OK or carries no
        /// payload.
        /// </summary>
        public FeedCardResultMsg()
            :base(4, 20)
        {
            m_Result = eFeedCardResult.Error;
            m_FedCard = null;
            m_FeedList = new List<string>();
            m_Charge = 0;
            m_ExpRatio = 1.0f;
        }

        public eFeedCardResult m_Result;

        //喂完经验后的卡片
        public Card m_FedCard;
        //本次消耗的卡片
        public List<string> m_FeedList;
        public int m_Charge;
        //经验加成比例
        public float m_ExpRatio;

        public override GDsSerializable MakeNew()
        {
            return new FeedCardResultMsg();
        }

        /// <summary>
        /// Payload order differs from CardRankupResultMsg. The consumed IDs come first, then the
        /// charge and the ratio (both with width 32, the ratio as a float), and the card comes
        /// last. The payload is read only when the result is OK.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            m_Result = MsgHelper.ReadEnum(stream, eFeedCardResult.Error, 4);
            if (m_Result == eFeedCardResult.OK)
            {
                //本次消耗的卡片
                uint count = 0;
                stream.Read(ref count, 32);
                for (uint i = 0; i < count; i++)
                {
                    string cardID = string.Empty;
                    stream.Read(ref cardID, 1024, false);
                    m_FeedList.Add(cardID);
                }
                stream.Read(ref m_Charge, 32);
                stream.Read(ref m_ExpRatio, 32);
                m_FedCard = MsgHelper.ReadCard(stream);
                
            }
        }


        /// <summary>
        /// Uses the same code mapping as rank-up (0 OK, 3 ChargeFailed, otherwise Error). An OK
        /// reply reads "charge", "expratio" and "targetcard", but m_FeedList is never filled from
        /// JSON.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            int rs = 0;
            serial.Serialize("errorcode", ref rs);
            if (rs == 0)
            {
                m_Result = eFeedCardResult.OK;
            }
            else if (rs == 3)
            {
                m_Result = eFeedCardResult.ChargeFailed;
            }
            else
            {
                m_Result = eFeedCardResult.Error;
            }

            if (m_Result == eFeedCardResult.OK)
            {
                serial.Serialize("charge", ref m_Charge);
                serial.Serialize("expratio", ref m_ExpRatio);
                JSONObject jsoCard = new JSONObject();
                serial.Serialize("targetcard", ref jsoCard);
                GUtJsSerializeRead jssr = new GUtJsSerializeRead(jsoCard);
                m_FedCard = MsgHelper.ReadCard(jssr);
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/feed"; }
        }
    }

    /// <summary>
    /// 买卡包消息
    /// </summary>
    public class BuyGachaMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Both values start at 0; the caller sets the count and the type before sending.
        /// </summary>
        public BuyGachaMsg()
            : base(4, 21)
        {
            m_Num = 0;
            m_GachaType = 0;
        }

        //买包的数量
        public int m_Num;
        //买包的种类
        public int m_GachaType;

        public override GDsSerializable MakeNew()
        {
            return new BuyGachaMsg();
        }

        /// <summary>
        /// The type goes before the count on the wire, while JSON uses the keys "gachatype" and
        /// "num".
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write(m_GachaType, 32);
            stream.Write(m_Num, 32);

        }

        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("gachatype", ref m_GachaType);
            serial.Serialize("num", ref m_Num);

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/getGacha"; }
        }
    }

    /// <summary>
    /// 买卡包结果
    /// </summary>
    public class BuyGachaResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The result starts as OK and the type as 1. A binary read overwrites both. A JSON read
        /// overwrites the result but never touches the type, so it stays 1 after a JSON reply.
        /// </summary>
        public BuyGachaResultMsg()
            : base(4, 22)
        {
            m_Result = eBuyGachaResult.OK;
            m_Charge = 0;
            m_GachaType = 1;
            m_CardList = new List<Card>();
        }

        //买包结果
        public eBuyGachaResult m_Result;

        //本次消耗
        public int m_Charge;

        //包的类型
        public int m_GachaType;

        //买到的卡片
        public List<Card> m_CardList;

        public override GDsSerializable MakeNew()
        {
            return new BuyGachaResultMsg();
        }

        /// <summary>
        /// The gacha type is read whatever the result. The charge, count and cards follow only for
        /// OK. A card for which ReadCard returns null is dropped, so a count of 3 with one null
        /// card leaves two entries in m_CardList.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            m_Result = MsgHelper.ReadEnum(stream, eBuyGachaResult.Error, 4);
            stream.Read(ref m_GachaType, 32);
            if (m_Result == eBuyGachaResult.OK)
            {

                stream.Read(ref m_Charge, 32);
                uint count = 0;
                stream.Read(ref count, 32);
                for (uint i = 0; i < count; i++)
                {
                    Card card = MsgHelper.ReadCard(stream);
                    if (card != null)
                    {
                        m_CardList.Add(card);
                    }

                }
                
            }
        }


        /// <summary>
        /// Error codes map as 0 to OK, 3 to AlbumFull, and anything else to Error. Only OK reads
        /// "charge" and the "cardlist" array.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            int rs = 0;
            serial.Serialize("errorcode", ref rs);
            if (rs == 0)
            {
                m_Result = eBuyGachaResult.OK;
            }
            else if (rs == 3)
            {
                m_Result = eBuyGachaResult.AlbumFull;
            }
            else
            {
                m_Result = eBuyGachaResult.Error;
            }

            if (m_Result == eBuyGachaResult.OK)
            {
                serial.Serialize("charge", ref m_Charge);
                //买到的卡片
                JSONObject jsoCardList = new JSONObject();
                serial.Serialize("cardlist", ref jsoCardList);
                // Each array element is read as a separate card object through its own
                // GUtJsSerializeRead, and null results are skipped as in the binary path.
                foreach (var cl in jsoCardList.list)
                {
                    JSONObject jsoCard = cl;
                    GUtJsSerializeRead jssr = new GUtJsSerializeRead(jsoCard);
                    Card card = MsgHelper.ReadCard(jssr);
                    if (card != null)
                    {
                        m_CardList.Add(card);
                    }
                }
                
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "login/logout"; }
        }
    }

    /// <summary>
    /// 取得关卡状态
    /// </summary>
    public class GetLevelRecordsMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The request carries nothing beyond the numbers passed to the base.
        /// </summary>
        public GetLevelRecordsMsg()
            : base(4, 25)
        {

        }

        public override GDsSerializable MakeNew()
        {
            return new GetLevelRecordsMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/levelrecord"; }
        }
    }

    /// <summary>
    /// 取得关卡状态结果
    /// </summary>
    public class GetLevelRecordsResultMsg : GDsMsg, GUtMsg
    {
        public GetLevelRecordsResultMsg()
            :base(4, 26)
        {
            m_Data = new Dictionary<int, int>();
        }

        /// <summary>
        /// Keys come from "id" and values from "status" in JSON, or from consecutive width-32 pairs
        /// in binary.
        /// </summary>
        public Dictionary<int, int> m_Data;

        public override GDsSerializable MakeNew()
        {
            return new GetLevelRecordsResultMsg();
        }

        /// <summary>
        /// Reads count pairs of ID and value. Dictionary.Add throws ArgumentException on a repeated
        /// ID, which stops the read partway and leaves the earlier pairs in place.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                int itemID = 0;
                int itemValue = 0;
                stream.Read(ref itemID, 32);
                stream.Read(ref itemValue, 32);
                m_Data.Add(itemID,itemValue);
            }
        }


        /// <summary>
        /// Each element of "records" is read through its own GUtJsSerializeRead for "id" and
        /// "status", and it is subject to the same duplicate-key rule as the binary read.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            JSONObject jsoList = new JSONObject();
            serial.Serialize("records", ref jsoList);
            foreach (var block in jsoList.list)
            {
                int itemID = 0;
                int itemValue = 0;
                GUtJsSerializeRead jssr=new GUtJsSerializeRead(block);
                jssr.Serialize("id", ref itemID);
                jssr.Serialize("status", ref itemValue);
                m_Data.Add(itemID, itemValue);
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/levelrecord"; }
        }
    }

    /// <summary>
    /// 卡片列表消息
    /// </summary>
    public class CardListMsg : GDsMsg
    {

        /// <summary>
        /// Only a GDsMsg, not a GUtMsg, so it has no JSON form and no ActionUrl. It decodes only
        /// the binary list.
        /// </summary>
        public CardListMsg()
            : base(4, 27)
        {

            m_CardList = new List<Card>();

        }
        public List<Card> m_CardList;

        public override GDsSerializable MakeNew()
        {
            return new CardListMsg();
        }

        /// <summary>
        /// Reads count cards through MsgHelper.ReadCard and drops any null result, so the list can
        /// be shorter than the count sent.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                Card card = MsgHelper.ReadCard(stream);
                if (card != null)
                {
                    m_CardList.Add(card);
                }
            }

        }
    }

    /// <summary>
    /// 更新限定卡片消息
    /// </summary>
    public class UpdateValuableCardsMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Two parallel lists: entry i of m_Values belongs to entry i of m_CardIDs.
        /// </summary>
        public UpdateValuableCardsMsg()
            :base(4, 28)
        {
            m_CardIDs = new List<string>();
            m_Values = new List<bool>();
        }

        /// <summary>
        /// Adds the card's ID and Valuable flag together, so both lists stay the same length. Once
        /// 25 entries are present, it returns false and changes nothing. Example: the 26th call
        /// fails and the caller has to send this message and start a new one. A null card throws on
        /// card.ID.
        /// </summary>
        public bool AddCard(Card card)
        {
            if (m_CardIDs.Count >= 25)
            {
                return false;
            }
            m_CardIDs.Add(card.ID);
            m_Values.Add(card.Valuable);
            return true;
            
        }
        
        //卡片组
        public List<string> m_CardIDs;
        public List<bool> m_Values;

        public override GDsSerializable MakeNew()
        {
            return new UpdateValuableCardsMsg();
        }

        /// <summary>
        /// Binary layout: the count taken from m_CardIDs, then all IDs, then all flags, with no
        /// interleaving. The reader relies on the flag list having exactly that count, which only
        /// holds while entries are added through AddCard.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((uint)m_CardIDs.Count, 32);
            m_CardIDs.ForEach(i => stream.Write(i, 1024, false));
            m_Values.ForEach(i => stream.Write(i));
        }

        /// <summary>
        /// The single count drives both loops: first all IDs, then the same number of flags.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                string cardID = string.Empty;
                stream.Read(ref cardID, 1024, false);
                m_CardIDs.Add(cardID);
            }

            for (uint i = 0; i < count; i++)
            {
                bool v = false;
                stream.Read(ref v);
                m_Values.Add(v);
            }
        }


        /// <summary>
        /// In JSON the two lists go out as separate arrays, "cardids" and "values". On read each ID
        /// is taken from the element's string value and each flag from its boolean value.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            if (serial.WriteMode())
            {
                JSONObject jsCardID = new JSONObject();
                m_CardIDs.ForEach(i=>jsCardID.AddField(i));
                serial.Serialize("cardids", ref jsCardID);

                JSONObject jsValuse = new JSONObject();
                m_Values.ForEach(i=>jsValuse.AddField(i));
                serial.Serialize("values", ref jsValuse);
            }
            else
            {
                JSONObject jsoList = new JSONObject();
                serial.Serialize("cardids", ref jsoList);
                foreach (var i in jsoList.list)
                {
                    m_CardIDs.Add(i.str);
                }

                JSONObject jsoValues = new JSONObject();
                serial.Serialize("values", ref jsoValues);
                foreach (var i in jsoValues.list)
                {
                    m_Values.Add(i.b);
                }
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/updateValuableCard"; }
        }
    }

    /// <summary>
    /// 购买道具
    /// </summary>
    public class PurchaseProductMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The product type starts as None until the caller sets it.
        /// </summary>
        public PurchaseProductMsg()
            :base(4, 29)
        {
            m_Type = eProductType.None;
        }
        
        //要购买的道具类型
        public eProductType m_Type;

        public override GDsSerializable MakeNew()
        {
            return new PurchaseProductMsg();
        }

        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((int)m_Type, 4);
        }

        /// <summary>
        /// Reads the type with width 4 through MsgHelper.ReadEnum, passing None as its default
        /// argument.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            m_Type = MsgHelper.ReadEnum(stream, eProductType.None, 4);
        }


        /// <summary>
        /// One path serves both directions. The type is copied into an int, passed by ref under
        /// "purchasetype", and cast back, so a write leaves it unchanged and a read replaces it.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            int tmp = (int)m_Type;
            serial.Serialize("purchasetype", ref tmp);
            m_Type = (eProductType)tmp;

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/purchaseProduct"; }
        }
    }

    /// <summary>
    /// 购买结果
    /// </summary>
    public class PurchaseProductResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The defaults (no type, Error, price 0) stand until a read replaces them.
        /// </summary>
        public PurchaseProductResultMsg()
            :base(4, 30)
        {
            m_Type = eProductType.None;
            m_Result = ePurchaseProduct.Error;
            m_Price = 0;
        }
        
        //要购买的道具类型
        public eProductType m_Type;

        public ePurchaseProduct m_Result;
        public int m_Price;

        public override GDsSerializable MakeNew()
        {
            return new PurchaseProductResultMsg();
        }

        /// <summary>
        /// Binary order: the result (width 4), the type (width 4), then the price (width 32).
        /// SerializeFrom reads them back in that order.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((int)m_Result, 4);
            stream.Write((int)m_Type, 4);
            stream.Write(m_Price, 32);
        }

        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);

            m_Result = MsgHelper.ReadEnum(stream, ePurchaseProduct.Error, 4);
            m_Type = MsgHelper.ReadEnum(stream, eProductType.None, 4);
            stream.Read(ref m_Price, 32);
        }


        /// <summary>
        /// The int local is reused for the result and then the type, each copied out and cast back
        /// in turn. The price goes straight by ref under "price".
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            int tmp = (int)m_Result;
            serial.Serialize("result", ref tmp);
            m_Result = (ePurchaseProduct)tmp;

            tmp = (int)m_Type;
            serial.Serialize("purchasetype", ref tmp);
            m_Type = (eProductType)tmp;
            serial.Serialize("price", ref m_Price);
            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/purchaseProduct"; }
        }
    }

    /// <summary>
    /// 取得卡片记录
    /// </summary>
    public class GetCardRecordsMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Request with no payload; its JSON Serialize returns true without writing anything.
        /// </summary>
        public GetCardRecordsMsg()
            : base(4, 31)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GetCardRecordsMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            return true;
        }

        public string MsgName
        {
            get { return base.MsgName(); }
        }

        public string ActionUrl
        {
            get { return "card/records"; }
        }
    }

    /// <summary>
    /// 取得卡片记录
    /// </summary>
    public class GetCardRecordsResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The map is used as a set of card IDs: every key read is stored with the value 1.
        /// </summary>
        public GetCardRecordsResultMsg()
            : base(4, 32)
        {
            m_Records = new Dictionary<int, int>();
        }

        /// <summary>
        /// key==ID
        /// </summary>
        public Dictionary<int, int> m_Records;

        public override GDsSerializable MakeNew()
        {
            return new GetCardRecordsResultMsg();
        }

        /// <summary>
        /// Reads count IDs with width 32 and stores each one with the value 1. A repeated ID throws
        /// from Dictionary.Add.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                int cardID = 0;
                stream.Read(ref cardID, 32);

                m_Records.Add(cardID, 1);
            }
        }


        /// <summary>
        /// Read only. In write mode it returns false without writing anything. Each "idlist"
        /// element's number is cast to int, so 12.0 becomes 12 and any fractional part is dropped.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            if (serial.WriteMode())
            {
                return false;
            }
            JSONObject jsoList = new JSONObject();
            serial.Serialize("idlist", ref jsoList);
            foreach (var block in jsoList.list)
            {
                m_Records.Add((int)block.n, 1);
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }
        }

        public string ActionUrl
        {
            get { return "card/records"; }
        }
    }

    /// <summary>
    /// 清除New标记消息
    /// </summary>
    public class ClearNewGotCardsMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// Carries only IDs, with no flag list, unlike UpdateValuableCardsMsg.
        /// </summary>
        public ClearNewGotCardsMsg()
            :base(4, 33)
        {
            m_CardIDs = new List<string>();
        }

        /// <summary>
        /// Same limit of 25 as UpdateValuableCardsMsg.AddCard: at 25 entries it returns false and
        /// adds nothing, so callers split larger batches across several messages.
        /// </summary>
        public bool AddCard(Card card)
        {
            if (m_CardIDs.Count >= 25)
            {
                return false;
            }
            m_CardIDs.Add(card.ID);
            return true;

        }

        //卡片组
        public List<string> m_CardIDs;

        public override GDsSerializable MakeNew()
        {
            return new ClearNewGotCardsMsg();
        }

        /// <summary>
        /// Binary layout is the count followed by the IDs, and SerializeFrom reads it back the same
        /// way.
        /// </summary>
        public override void SerializeTo(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Write((uint)m_CardIDs.Count, 32);
            m_CardIDs.ForEach(i => stream.Write(i, 1024, false));
        }

        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            uint count = 0;
            stream.Read(ref count, 32);
            for (uint i = 0; i < count; i++)
            {
                string cardID = string.Empty;
                stream.Read(ref cardID, 1024, false);
                m_CardIDs.Add(cardID);
            }
        }


        /// <summary>
        /// Writes or reads the IDs as the single array "cardids", depending on WriteMode.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            if (serial.WriteMode())
            {
                JSONObject jsCardID = new JSONObject();
                m_CardIDs.ForEach(i => jsCardID.AddField(i));
                serial.Serialize("cardids", ref jsCardID);
            }
            else
            {
                JSONObject jsoList = new JSONObject();
                serial.Serialize("cardids", ref jsoList);
                foreach (var i in jsoList.list)
                {
                    m_CardIDs.Add(i.str);
                }
            }

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "card/updateNewCard"; }
        }
    }

    /// <summary>
    /// 取得在线礼物消息
    /// </summary>
    public class GetOnlineGiftMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The request has no payload; only the base numbers and ActionUrl identify it.
        /// </summary>
        public GetOnlineGiftMsg()
            : base(4, 34)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GetOnlineGiftMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/onlinegift"; }
        }
    }

    /// <summary>
    /// 取得在线礼物结果
    /// </summary>
    public class GetOnlineGiftResultMsg : GDsMsg, GUtMsg
    {
        /// <summary>
        /// The fields are initialized where they are declared, so the constructor only passes the
        /// numbers to the base.
        /// </summary>
        public GetOnlineGiftResultMsg()
            :base(4, 35)
        {
        }

        //邮件的序列号
        public int m_MailIndex = 0;
        //进度 -1：错误 0：发邮件失败 1：发邮件成功
        public int m_Step = -1;

        public override GDsSerializable MakeNew()
        {
            return new GetOnlineGiftResultMsg();
        }

        /// <summary>
        /// Reads the mail index and then the step, each with width 32; a sender must use the same
        /// order.
        /// </summary>
        public override void SerializeFrom(GUtStream stream)
        {
            stream.EnableGuardByte(false);
            stream.Read(ref m_MailIndex, 32);
            stream.Read(ref m_Step, 32);
        }


        /// <summary>
        /// Both fields go by ref under "mailindex" and "step", so one method covers reading and
        /// writing.
        /// </summary>
        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("mailindex", ref this.m_MailIndex);
            serial.Serialize("step", ref this.m_Step);

            return true;
        }

        public string MsgName
        {
            get
            { return base.MsgName(); }

        }

        public string ActionUrl
        {
            get { return "player/onlinegift"; }
        }
    }
}
