using UnityEngine; using System.Collections; using System.Collections.Generic; using System;
namespace GLib.Network
{
	public class GScBase
	{
		public const	float MAX_SYNCOBJ_ATTEMPT_CONNECT_TIME			= 2.0f;
		/// <summary>
		/// Static rather than const, so it can be changed at run time. It starts at the 2-second
		/// syncobj value.
		/// </summary>
		public static	float MAX_SYNCMAP_ATTEMPT_CONNECT_TIME			= MAX_SYNCOBJ_ATTEMPT_CONNECT_TIME;
	
		public static	float MAX_SYNCOBJ_CONNECTING_TIME				= 900;	// 15 minutes
		public static	float MAX_SYNCMAP_CONNECTING_TIME				= MAX_SYNCOBJ_CONNECTING_TIME;
		public const	float MAX_SWITCH_SYNCROLE_WAITING_TIME			= 300f;	// the maximum time user should wait for become a syncobj from its connection creator

		//////////////////////////////////////////////////////////////////////////

		public const	int		ILLEGAL_GROUPID							= 65535;
		public const    ushort  ILLEGAL_TIMESTAMP						= 65535;
		/// <summary>
		/// Valid stamps stay below this, so 65535 stays free as the "nothing sent yet" marker.
		/// Rolling back from 0 wraps to 65529.
		/// </summary>
		public const	ushort	MAX_TIMESTAMP							= 65530;
		public const	int		MAX_TIMESTAMP_BIT_LEN					= 16;
		public const	int		TOTAL_STREAMING_MESSAGE					= 2;

		/// <summary>
		/// Type sits in the top 8 bits. Example: 0x02000005 gives type 2. The mask keeps the result
		/// in 0..255 even when the shift sign-extends a negative id.
		/// </summary>
		public static int GetSyncType(int iSycnTypeID) { return (iSycnTypeID >> 24) & 0xFF; }

		/// <summary>
		/// Low 24 bits. Example: 0x02000005 gives 5.
		/// </summary>
		public static int GetSyncID(int iSyncTypeID) { return iSyncTypeID & 0xffffff; }

		/// <summary>
		/// Joins the parts with + rather than |, so iID must fit in 24 bits (at most
		/// MAX_SYNCBASE_ID) or it carries into the type byte. Example: (2, 5) gives 0x02000005 =
		/// 33554437.
		/// </summary>
		public static int GetSyncTypeID(int iType, int iID) { return (int)((iType << 24) + iID); }

		public const	int		MSG_FIRSTUPDATEALL						= 0;
		public const	int		MSG_UPDATECHANGED						= 1;

		/// <summary>
		/// These masks match the GetSyncTypeID layout: 8 type bits above 24 id bits, 32 bits in
		/// all.
		/// </summary>
		public const	uint	MASK_SYNCBASE_TYPE						= 0xff000000;
		public const	uint	MASK_SYNCBASE_ID						= 0x00FFFFFF;
		public const	uint	MASK_CHECK_SYNCBASE_TYPE				= 0xffffff00;
		public const	uint    MAX_SYNCBASE_ID							= 0xffffff; // 16777215

		public const	int		MAX_SYNCBASE_SYNCTYPEID_LEN				= 32;
		public const	int		SYNCBASE_ID_LEN							= 24;
		public const	int		SYNC_CONTAINER_ID_LEN					= 32;

		public const	int		SYNCBASE_TYPE_LEN						= 8;
		public const	int		MAX_SYNCBASE_TYPE						= 255;

		public const	int		MASK_SYNCBASE_ID_LEN					= 24;
		public const	int		MASK_SYNCBASE_TYPE_LEN					= 8;
		
		public const	int		SYNC_ELEMENT_CLS_TYPE_MAX				= 7;
		/// <summary>
		/// Each *_LEN is a field width in bits that must hold its *_MAX: 3 bits cover 0..7, 7 bits
		/// cover 0..127, 8 bits cover level 101.
		/// </summary>
		public const	int		SYNC_ELEMENT_CLS_TYPE_LEN				= 3;

		public const	int		SYNC_ELEMENT_ID_MAX						= Int32.MaxValue;
		public const	int		SYNC_ELEMENT_ID_LEN						= 16;

		public const	int		SYNC_ELEMENT_LEVEL_MAX					= 100;
		public const	int		SYNC_ELEMENT_LEVEL_LEN					= 8;

		public const	int		SYNC_ELEMENT_LEVEL_DEFAULT				= 99;
		public const	int		SYNC_ELEMENT_LEVEL_INVALID				= 101;

		public const	int		SYNC_ELEMENT_GROUP_ID_MAX				= 65535;
		public const	int		SYNC_ELEMENT_GROUP_ID_LEN				= 16;

		public const	int		SYNC_ELEMENT_GUARANTEED_PERIOD_MAX		= 255;
		public const	int		SYNC_ELEMENT_GUARANTEED_PERIOD_LEN		= 8;

		public const	int		SYNC_ELEMENT_BIT_LEN_MAX				= 127;
		public const	int		SYNC_ELEMENT_BIT_LEN_LEN				= 7;

		public const	int		SM_SERIALIZE_OK							= 0;
		public const	int		SM_SERIALIZE_FAIL						= 1;
		public const	int		SM_SERIALIZE_FILTER						= 2;

		/// <summary>
		/// 1024 * 8 * 2 = 16384 bits, which is 2048 bytes.
		/// </summary>
		public const	int		INSERT_CONTAINERS_MAX_MSG_BIT_SIZE		= 1024 * 8 * 2;
		
		public const	int		MSG_MAX_SEND_OBJ_NUM					= 60;
		public const	int		MSG_MAX_SEND_OBJ_LEN					= 8;
		
		public const	int		MSG_MAX_SEND_CONTAINER_NUM				= 240;
		public const	int		MSG_MAX_SEND_CONTAINER_LEN				= 8;

		/// <summary>
		/// 4 bits hold codes 0..15. The codes below go up to 5.
		/// </summary>
		public const	int		DISCONNECT_RSLT_LEN						= 4;

		public const	int		DISCONNECT_UNKNOWN						= 0;
		public const	int		DISCONNECT_TIMEOUT						= 1;
		public const	int		DISCONNECT_NO_SYNCOBJ					= 2;	// only sent by a syncobj
		public const	int		DISCONNECT_SYSTEM_CALL					= 3;
		public const	int		DISCONNECT_USER_CALL					= 4;
		public const	int		DISCONNECT_NO_SYNCMAP					= 5;	// only sent by a syncmap

		public const	int		SW_NULL									= 0;
		public const	int		SW_START_FROM_OWNER						= 1;	// I, a syncobj, am becoming a new syncmap, and who connect me is waiting for requesting me to become a syncobj
		public const	int		SW_START_FROM_OWNER_WAIT				= 2;	// server don't respond me with SW_SWITCH_REQ_FROM_PROXY_WAIT, waiting seconds for a new connection
		public const	int		SW_SWITCH_REQ_FROM_PROXY				= 3;	// he, main machine, is requests me, a syncobj, to be a new syncmap.
		public const	int		SW_SWITCH_REQ_FROM_PROXY_WAIT			= 4;	// waiting for a new proxy connection
		public const	int		SW_SWITCH_WAIT_UPDATECHANGE				= 5;	// I, a syncobj, received a new connection and confirmed a swith will be accepted by me.
		public const	int		SW_SWITCH_ACCEPTED						= 6;	// I ,as a syncobj, have accepted his request and I can rebuild connections

		/// <summary>
		/// 4 bits, enough for the SW_SR_* codes 0..6.
		/// </summary>
		public const	int		SWITCH_SYNC_ROLE_FAIL_RSLT_LEN			= 4;
		public const	int		SW_SR_NULL								= 0;
		public const	int		SW_SR_START_FROM_OWNER_WAIT_TIMEOUT		= 1;
		public const	int		SW_SR_SYNCROLE_STUB_NOT_FOUND			= 2;
		public const	int		SW_SR_CONNECT_STUB_NOT_FOUND			= 3;
		public const	int		SW_SR_NO_SYNCOBJ						= 4;	// no one, the whole network be empty
		public const	int		SW_SR_NOT_PROXY							= 5;
		public const	int		SW_SR_NOT_OWNER							= 6;
		
		public const	int		SYNC_ELEMENT_COUNT_MAX					= 0xFFFF;

		/// <summary>
		/// All message buffers share the same 16384 size.
		/// </summary>
		public const	int		GSC_MSGBUF_UPDATECHANGED						= 1024 * 8 * 2;
		public const	int		GSC_MSGBUF_FIRSTUPDATEALL						= 1024 * 8 * 2;
		public const	int		GSC_MSGBUF_UPDATE_ONE_SYNCOBJ					= 1024 * 8 * 2;
		public const	int		GSC_MAPMSGBUF_FIRSTTIME_INSERT_CONTAINERS		= 1024 * 8 * 2;
		public const	int		GSC_MAPMSGBUF_INSERT_CONTAINERS					= 1024 * 8 * 2;
		public const	int		GSC_MAPMSGBUF_ERASE_CONTAINERS					= 1024 * 8 * 2;

	}

}
