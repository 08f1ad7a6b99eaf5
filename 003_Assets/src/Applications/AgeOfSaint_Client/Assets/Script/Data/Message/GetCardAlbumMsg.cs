/*
 * Declares the card album request and its result. The request carries no payload of its own, and
 * both messages use the same action path. The result fills m_Total and m_CardList either from the
 * binary stream or from JSON, and it builds each card through MsgHelper.ReadCard.
 */
using System;
using System.Collections.Generic;
using GLib.Network;
using GLib;

namespace Game.Player {
	/// <summary>
	/// 获得卡册
	/// </summary>
	public class GetCardAlbumMsg : GDsMsg,GUtMsg
	{
		///////////////////////////////////////////////////////////////////////

		public GetCardAlbumMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.GetCardAlbumID)
		{
		}
		
		public override GDsSerializable MakeNew()
		{
			return new GetCardAlbumMsg();
		}

		public bool Serialize(GUtJsSerializer serial)
		{
			return true;
		}

		
		public string MsgName
		{
			get
			{ return base.MsgName();}
		}
		
		public string ActionUrl
		{
			get
			{ return "player/getcardalbum";}
		}
		///////////////////////////////////////////////////////////////////////
	}
	

	public class GetCardAlbumResultMsg : GDsMsg, GUtMsg
	{

		public List<Card> m_CardList;
		public int m_Total;

		public GetCardAlbumResultMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.GetCardAlbumResultID)
		{
			// Turns on the base class's compression flag for this reply before any fields are set.
			Compress(true);
			m_CardList = new List<Card>();
			m_Total = 0;
		}
		
		public override GDsSerializable MakeNew()
		{
			return new GetCardAlbumResultMsg();
		}
		
		/// <summary>
		/// Reads in this order: the total, a 32-bit card count, then that many cards. Cards that
		/// ReadCard returns as null are left out, so m_CardList.Count can be lower than the count
		/// read.
		/// </summary>
		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			
			stream.Read(ref m_Total, 32);
			UInt32 nCount = 0;
			stream.Read(ref nCount, 32);
			for(uint i = 0; i < nCount; ++i)
			{
				Card card = MsgHelper.ReadCard(stream);
				if(card != null)
				{
					m_CardList.Add(card);
				}
			}
		}

		/// <summary>
		/// Fills fields only in read mode; in write mode the method does nothing and returns true.
		/// Each entry of "cardlist" is decoded by its own read serializer.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			if(!serial.WriteMode())
			{
				serial.Serialize("total",ref m_Total);
				JSONObject cardlst = new JSONObject();
				serial.Serialize("cardlist",ref cardlst);
				foreach(var jsonCard in cardlst.list)
				{
					var reader = new GUtJsSerializeRead(jsonCard);
					Card card = MsgHelper.ReadCard(reader);
					if(card != null){m_CardList.Add(card);}
				}
			}
			return true;
		}

		public string MsgName
		{
			get
			{
				return base.MsgName ();
			}
		}
		
		public string ActionUrl
		{
			get
			{ return "player/getcardalbum"; }
		}
	}
}
