/*
 * Defines the activity system's network messages, each tagged through the GDsMsg constructor with
 * SystemID.Activity and its own ActivitySystemMsgID. The binary messages read or write GUtStream
 * fields with guard bytes turned off. The two that also implement GUtMsg have a JSON Serialize and
 * share the action URL "activity/get": one is the request, and the other is the reply that fills
 * the list of activity IDs.
 */
using System;
using GLib;
using GLib.Network;
using System.Collections.Generic;
using Game;

namespace Game {

	/// <summary>
	/// Sent from client to server.
	/// </summary>
	public class ActivityClientCmdMsg : GDsMsg
	{
		/// <summary>
		/// Null until filled; SerializeTo reads m_Cmd.Length, so m_Cmd must be set before sending.
		/// </summary>
		public string[]			m_Cmd;

		public ActivityClientCmdMsg( ) : base( SystemID.Activity,(int)ActivitySystemMsgID.ActivityClientCmdMsgID)
		{
			m_Cmd = null;
		}

		public override GDsSerializable	MakeNew() { return new ActivityClientCmdMsg(); }

		public override void SerializeFrom( GUtStream stream )				
		{ 
			stream.EnableGuardByte(false);
			int length = 0;
			// The layout is a 32-bit count followed by that many strings, matching what
			// SerializeTo writes.
			stream.Read( ref length,32) ;

			m_Cmd = new string[length];
			for( int i = 0; i < length; ++ i )
			{						
				stream.Read( ref m_Cmd[i], 1024, false);
			}
		}
		public override void SerializeTo( GUtStream stream )				
		{ 
			stream.EnableGuardByte(false);
			stream.Write( m_Cmd.Length,32) ;
			for( int i = 0; i < m_Cmd.Length; ++ i )
			{

				stream.Write( m_Cmd[i], 1024, false);
			}
		}
	}

	//-------------------------------------------------------
	/// 요청정보.
	/// Client에서 사용할 ID리스트를 요청합니다.
	//-------------------------------------------------------
	public class GetActivateActivitiesMsg : GDsMsg, GUtMsg 
	{
		public GetActivateActivitiesMsg() : base( SystemID.Activity, (int)ActivitySystemMsgID.GetActivateActivitiesMsgID )
		{

		}

		public override GDsSerializable MakeNew() { return new GetActivateActivitiesMsg(); }

		public bool Serialize(GUtJsSerializer serial)
		{
			// The request carries no fields, so nothing is written and the call always succeeds.
			return true;
		}

		// ----------------------------------------
		// GUtMsg member
		// ----------------------------------------
		public string MsgName
		{ 
			// Forwards to GDsMsg's MsgName method to satisfy GUtMsg.
			get{ return base.MsgName(); }
		}

		public string ActionUrl
		{ 
			get{ return "activity/get"; }
		}
	}

	//-------------------------------------------------------
	/// @brief 활동 정보 리스트
	/// @details ActivityManager에서 활동 정보를 요청한 후 응답을 받는다.
	//-------------------------------------------------------
	public class ActivateActivitiesMsg : GDsMsg, GUtMsg 
	{
		//-------------------------------------------------------
		/// @brief 활동 리스트
		//-------------------------------------------------------
		public List<int> m_Activities;

		public ActivateActivitiesMsg() : base( SystemID.Activity, (int)ActivitySystemMsgID.ActivateActivitiesMsgID )
		{
			m_Activities	= new List<int>();
		}

		public override GDsSerializable	MakeNew() { return new ActivateActivitiesMsg(); }

		public override void SerializeFrom( GUtStream stream )				
		{ 
			stream.EnableGuardByte(false);
			UInt32 size = 0;
			// IDs are appended rather than replaced, so reading into a reused instance keeps the
			// earlier list.
			stream.Read( ref size,32) ;

			for( UInt32 i = 0; i < size; ++ i )
			{
				Int32 id = 0 ;
				stream.Read( ref id,32) ;
				m_Activities.Add( id );
			}
		}

		public bool Serialize(GUtJsSerializer serial)
		{
			JSONObject list = new JSONObject();
			serial.Serialize("activitylist", ref list);

			foreach(JSONObject info in list.list)
			{
				// Each element's numeric value is cast to int, dropping any fraction; for example,
				// 12.0 gives 12.
				m_Activities.Add( (int)info.n );
			}

			return true;
		}

		// ----------------------------------------
		// GUtMsg member
		// ----------------------------------------
		public string MsgName
		{ 
			get{ return base.MsgName(); }
		}

		public string ActionUrl
		{ 
			// Same URL as GetActivateActivitiesMsg, since this message is the reply to that
			// request.
			get{ return "activity/get"; }
		}
	}


	//-------------------------------------------------------
	/// @brief 갱신 정보
	/// @details 서버에 요청한 갱신 정보
	//-------------------------------------------------------
	public class UpdateActivitiesMsg : GDsMsg 
	{
		//-------------------------------------------------------
		/// @brief 활동 식별자 및 활성화
		//-------------------------------------------------------
		public struct UpdateInfo
		{
			//-------------------------------------------------------
			/// @brief 활성화 식별자
			//-------------------------------------------------------
			public Int32 m_ID;

			//-------------------------------------------------------
			/// @brief true : 활성화, false : 비활성화
			//-------------------------------------------------------
			public bool  m_Activate;
		};

		//-------------------------------------------------------
		/// @brief 업테이트 리스트
		//-------------------------------------------------------
		public List<UpdateInfo>	m_UpdateList;

		public UpdateActivitiesMsg() : base( SystemID.Activity, (int)ActivitySystemMsgID.UpdateActivitiesMsgID )
		{
			m_UpdateList	= new List<UpdateInfo>();
		}

		public override GDsSerializable	MakeNew() { return new UpdateActivitiesMsg(); }

		public override void SerializeFrom( GUtStream stream )				
		{ 
			stream.EnableGuardByte(false);
			UInt32 size = 0;
			stream.Read( ref size,32) ;

			for( UInt32 i = 0; i < size; ++ i )
			{
				UpdateInfo info;
				info.m_ID 		= 0 ;
				// Both fields are set before the ref reads because C# requires a struct local's
				// fields to be assigned before they are passed by ref.
				info.m_Activate = false ;

				stream.Read( ref info.m_ID,32) ;
				// Each entry is a 32-bit ID followed by a bool, repeated size times.
				stream.Read( ref info.m_Activate) ;

				m_UpdateList.Add( info );
			}
		}
	}
}
