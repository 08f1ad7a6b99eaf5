/*
 * Defines the level messages that pass between client and server: fetching the level instance,
 * entering a level, leaving it, and exploring it, each with a matching result. Requests send their
 * ids and other values through DoSerialize or JSON. Results rebuild a Level or a list of Cards
 * through MsgHelper. When a field cannot be read, each result type leaves its defaults in place: a
 * null level, an UnknownFault result and an empty card list.
 */
using System;
using System.Collections.Generic;
using GLib.Network;
using GLib;
using Game;

namespace Game.Player
{
	/// <summary>
	/// 获得关卡实例
	/// </summary>
	public class GetLevelInstanceMsg : GDsMsg,GUtMsg
	{
		///////////////////////////////////////////////////////////////////////

		public GetLevelInstanceMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.GetLevelInstanceID)
		{
		}
		
		public override GDsSerializable MakeNew()
		{
			return new GetLevelInstanceMsg();
		}

		/// <summary>
		/// The request has no fields to send, so JSON serialization adds nothing.
		/// </summary>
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
			{ return "player/getlevelinstance";}
		}
		///////////////////////////////////////////////////////////////////////
	}

	/// <summary>
	/// 获得关卡实例结果
	/// </summary>
	public class GetLevelInstanceResultMsg : GDsMsg,GUtMsg
	{
		///////////////////////////////////////////////////////////////////////

		public Level m_Level;

		public GetLevelInstanceResultMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.GetLevelInstanceResultID)
		{
			m_Level = null;
		}

		public override GDsSerializable MakeNew()
		{
			return new GetLevelInstanceResultMsg();
		}

		/// <summary>
		/// A leading bool says whether a level follows. When it is false nothing more is read and
		/// m_Level stays null.
		/// </summary>
		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);  

			bool bLevelExist = false; 
			stream.Read(ref bLevelExist);   

			if(bLevelExist)
			{ 
				m_Level = MsgHelper.ReadLevel(stream); 
			}     
		}

		/// <summary>
		/// A null "instance" object leaves m_Level null. Otherwise the level is decoded from that
		/// object.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			JSONObject instance = new JSONObject();
			serial.Serialize("instance",ref instance);
			if(!instance.IsNull())
			{
				var reader = new GUtJsSerializeRead(instance);
				m_Level = MsgHelper.ReadLevel(reader);
			}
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
			{ return "player/getlevelinstance";}
		}
		///////////////////////////////////////////////////////////////////////
	}

	/// <summary>
	/// 尝试进入关卡
	/// </summary>
	public class EnterLevelMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////
		public int m_LevelID;
		public string m_Assistant = string.Empty;
		
		public EnterLevelMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.EnterLevelID)
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new EnterLevelMsg();
		}

		/// <summary>
		/// The same method handles both directions. The level id goes as 32 bits, followed by the
		/// assistant string.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);
			stream.Serialize(ref m_LevelID, 32);
			stream.Serialize(ref m_Assistant, false);
			return true;
		}

		/// <summary>
		/// Sends the level id and the assistant under "levelID" and "assistant".
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			serial.Serialize("levelID", ref m_LevelID);
			serial.Serialize("assistant",ref m_Assistant);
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
			{ return "level/enterlevel";}
		}

		///////////////////////////////////////////////////////////////////////

	}
	/// <summary>
	/// 玩家退出关卡.
	/// </summary>
	public class LeaveLevelMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////

		public int m_LevelID;
		public int m_Rank;

		public LeaveLevelMsg()
			:base((int)SystemID.Player,(int)eSystemMsg.LeaveLevelID)
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new LeaveLevelMsg();
		}

		/// <summary>
		/// The binary form sends the level id and then the rank, each as 32 bits.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			stream.EnableGuardByte(false);
			stream.Serialize(ref m_LevelID,32);
			stream.Serialize(ref m_Rank,32);
			return true;
		}

		/// <summary>
		/// The JSON form carries only the rank.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			serial.Serialize("rank", ref m_Rank);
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
			{ return "level/leavelevel"; }
		}

		///////////////////////////////////////////////////////////////////////
	}
	/// <summary>
	/// 尝试进入关卡结果
	/// </summary>
	public class EnterLevelResultMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////
		public Level m_Level;		
		public eEnterLevelResult m_Result;
		public long m_LastStaminaUpdateTime;
		public int m_Stamina;
		
		public EnterLevelResultMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.EnterLevelResultID)
		{
			m_Level = null;
			m_Result = eEnterLevelResult.UnknownFault;
		}

		public override GDsSerializable MakeNew()
		{
			return new EnterLevelResultMsg();
		}
		
		/// <summary>
		/// The result code is read first. A level follows only when the code is OK, so for any
		/// other code m_Level stays null.
		/// </summary>
		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			int n = (int)eEnterLevelResult.UnknownFault;
			stream.Read(ref n, 32);
			m_Result = (eEnterLevelResult)n;
			if(m_Result == eEnterLevelResult.OK)
			{
				m_Level = MsgHelper.ReadLevel(stream);
			}
		}

		/// <summary>
		/// The stamina and last stamina update time come only from JSON. The binary path leaves
		/// them at zero.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			JSONObject instance = new JSONObject();
			serial.Serialize("instance",ref instance);
			serial.Serialize("stamina", ref m_Stamina);
			serial.Serialize("updatetime", ref m_LastStaminaUpdateTime);
			serial.Serialize("instance",ref instance);
			if(!instance.IsNull())
			{
				var reader = new GUtJsSerializeRead(instance);
				m_Level = MsgHelper.ReadLevel(reader);
				// m_Result becomes OK only here, when a level was actually built. Otherwise it
				// keeps UnknownFault from the constructor.
				if(m_Level!=null)
				{
					m_Result = eEnterLevelResult.OK;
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
			{ return "level/enterlevel";}
		}
		///////////////////////////////////////////////////////////////////////

	}

	/// <summary>
	/// 玩家退出关卡结果.
	/// </summary>
	public class LeaveLevelResultMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////

		public List<Card> m_CardList;
		public eLeaveLevelResult m_Result;
		public int m_LevelID;
		public int m_Rank;
		public JSONObject m_Attributes;

		public LeaveLevelResultMsg()
			:base((int)SystemID.Player,(int)eSystemMsg.LeaveLevelResultID)
		{
			m_CardList = new List<Card>();
			m_Result = eLeaveLevelResult.UnknownFault;
			m_LevelID = 0;
			m_Rank = 0;
			m_Attributes = null;
		}

		public override GDsSerializable MakeNew()
		{
			return new LeaveLevelResultMsg();
		}

		/// <summary>
		/// Reads in this order: result code, level id, rank, card count, then the cards. Null cards
		/// are skipped, as they are in the album result.
		/// </summary>
		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			int result = (int)eLeaveLevelResult.UnknownFault;
			stream.Read(ref result, 32);
			m_Result = (eLeaveLevelResult)result;
			stream.Read(ref m_LevelID, 32);
			stream.Read(ref m_Rank, 32);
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
		/// The JSON "result" is a bool. True maps to OK and false maps to UnknownFault. The level
		/// id and rank are always read, but the card list and the "detail" attributes are read only
		/// on success.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			bool result = false;
			serial.Serialize("result", ref result);
			m_Result = result? eLeaveLevelResult.OK : eLeaveLevelResult.UnknownFault;
			serial.Serialize("levelid", ref m_LevelID);
			serial.Serialize("rank", ref m_Rank);
			if(result)
			{
				JSONObject cardlst = new JSONObject();
				serial.Serialize("cardlist",ref cardlst);
				foreach(var jsonCard in cardlst.list)
				{
					var reader = new GUtJsSerializeRead(jsonCard);
					Card card = MsgHelper.ReadCard(reader);
					if(card != null){m_CardList.Add(card);}

				}
				m_Attributes = new JSONObject();
				serial.Serialize("detail", ref m_Attributes);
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
			{ return "level/leavelevel"; }
		}

		///////////////////////////////////////////////////////////////////////
	}
	
	/// <summary>
	/// 探索关卡
	/// </summary>
	public class ExploreLevelMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////
		public int m_LevelID;
		
		public ExploreLevelMsg()
			:base((int)SystemID.Player,
			      (int)eSystemMsg.EnterLevelID)
		{
		}
		
		public override GDsSerializable MakeNew()
		{
			return new ExploreLevelMsg();
		}
		
		/// <summary>
		/// The binary form writes no fields.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream stream)
		{
			return true;
		}
		
		/// <summary>
		/// Sends only the level id. It also writes that id to the error log whenever the message is
		/// serialized.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			serial.Serialize("levelID", ref m_LevelID);

            UnityEngine.Debug.LogError(m_LevelID.ToString());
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
			{ return "level/explorelevel";}
		}
		
		///////////////////////////////////////////////////////////////////////
		
	}
	
	/// <summary>
	/// 探索关卡结果.
	/// </summary>
	public class ExploreLevelResultMsg : GDsMsg, GUtMsg
	{
		///////////////////////////////////////////////////////////////////////
		
		public List<Card> m_CardList;
		public eLeaveLevelResult m_Result;
        public int m_BindResult;
		public int m_LevelID;
		public int m_CatCoin;
        public int m_ExpGained;
        public int m_CoinGained;
        public int m_EventID;

		public JSONObject m_Attributes;
		
		public ExploreLevelResultMsg()
			:base((int)SystemID.Player,(int)eSystemMsg.LeaveLevelResultID)
		{
			m_CardList = new List<Card>();
			m_Result = eLeaveLevelResult.UnknownFault;
			m_LevelID = 0;
			m_CatCoin = 0;
			m_Attributes = null;
            m_BindResult = -6;
            m_EventID = 0;
		}
		
		public override GDsSerializable MakeNew()
		{
			return new ExploreLevelResultMsg();
		}
		
		/// <summary>
		/// The binary form reads the result, the level id, the coin count in m_CatCoin, the card
		/// count and then the cards. The experience and coins gained, the bind result and the event
		/// id are filled only by the JSON path.
		/// </summary>
		public override void SerializeFrom(GUtStream stream)
		{
			stream.EnableGuardByte(false);
			int result = (int)eLeaveLevelResult.UnknownFault;
			stream.Read(ref result, 32);
			m_Result = (eLeaveLevelResult)result;
			stream.Read(ref m_LevelID, 32);
			stream.Read(ref m_CatCoin, 32);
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
		/// All the scalar fields are read whatever the result is. The cards and the "detail" object
		/// are read only when "result" is true, just as in LeaveLevelResultMsg.
		/// </summary>
		public bool Serialize(GUtJsSerializer serial)
		{
			bool result = false;
			serial.Serialize("result", ref result);
			m_Result = result? eLeaveLevelResult.OK : eLeaveLevelResult.UnknownFault;
			serial.Serialize("levelid", ref m_LevelID);
            serial.Serialize("catcoin", ref m_CatCoin);
            serial.Serialize("expgain", ref m_ExpGained);
            serial.Serialize("coingain", ref m_CoinGained);
            serial.Serialize("bindresult", ref m_BindResult);
            serial.Serialize("eventid", ref m_EventID);

			if(result)
			{
				JSONObject cardlst = new JSONObject();
				serial.Serialize("cardlist",ref cardlst);
				foreach(var jsonCard in cardlst.list)
				{
					var reader = new GUtJsSerializeRead(jsonCard);
					Card card = MsgHelper.ReadCard(reader);
					if(card != null){m_CardList.Add(card);}
					
				}
				m_Attributes = new JSONObject();
				serial.Serialize("detail", ref m_Attributes);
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
			{ return "level/leavelevel"; }
		}
		
		///////////////////////////////////////////////////////////////////////
	}
	
}
