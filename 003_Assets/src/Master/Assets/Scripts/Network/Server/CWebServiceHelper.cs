/*
 * Sends named server actions as binary POSTs to m_sBaseURL plus the action name. Every send is
 * kept in SendMsgRecords under a generated id until a response with errorcode 0 arrives, so
 * ReSendMsgs can replay unfinished sends with the same ids. Each response also updates a server
 * clock from its Date header. It is then checked for AuthFail and VersionRequired flags, which are
 * raised through the static eventHandler after the caller's callback has run. DBRequest puts a
 * DBResultSet view on top of the same path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using MiniJSON;
using GLib;

public class CWebService
{
    public enum eEvent
    {
        AuthFail,
        VersionRequired,
    };

    public delegate void EventHandler( eEvent e, object o );
    public static event EventHandler eventHandler;

    public static string m_sBaseURL = "http://192.168.1.99:46110/";

    /// <summary>
    /// The client version comes from ServerInterface. The required version starts at 0.0.1 and is
    /// raised by VersionRequired replies.
    /// </summary>
    static Version m_versionClient = new Version( ServerInterface.Version() );
    static Version m_versionRequired = new Version( "0.0.1" );
    public static string versionRequired { get { return m_versionRequired.ToString(); } }
    public static bool isNewVersionRequired { get { return m_versionClient < m_versionRequired; } }

    static long m_tLastSyncedServerTime = 0;
    static long m_tLastSyncedTimeCount = 0;
    public static bool isTimeSynced { get { return m_tLastSyncedServerTime > 0; } }

    public static DateTime serverTime { get { return GLib.GUtTime.UnixTimeToDateTime( tServerTime ); } }
    /// <summary>
    /// Adds the seconds since the last sync to the server time taken at that sync. Synced at server
    /// time 1000 with timeCount 50, a timeCount of 80 gives 1030.
    /// </summary>
    public static long tServerTime { get { return timeCount - m_tLastSyncedTimeCount + m_tLastSyncedServerTime; } }
    static long timeCount { get { return (long)UnityEngine.Time.realtimeSinceStartup; } }

	/// <summary>
	/// Ids count upward from int.MinValue + 1 and wrap back to int.MinValue after int.MaxValue.
	/// </summary>
	static int UIDCount = int.MinValue;
	static Dictionary<int, MsgRecord> SendMsgRecords = new Dictionary<int, MsgRecord> (); 

	private static int CountUID()
	{
		int count;
		if (UIDCount != int.MaxValue) 
		{
			count = UIDCount + 1;
			UIDCount = count;
		}
		else 
		{
			count = int.MinValue;
			UIDCount = count;
		}
		return count;
	}

    /// <summary>
	/// 不带参数的request
    /// </summary>
    /// <param name="sAction"></param>
    public static void Request( string sAction )
    {
        Request( sAction, null );
    }
	/// <summary>
	/// 带参数的失败重伺服器的request
	/// </summary>
	/// <param name="sAction"></param>
	/// <param name="sParams"></param>
    public static void Request( string sAction, string[] sParams )
    {
		Request( sAction, sParams, null);
    }

	/// <summary>
	/// 生成消息id
	/// </summary>
	/// <returns></returns>
	private static int GetUID()
	{
		int UUID = CountUID ();
		int num = UUID;
		// Skips ids still held by unfinished records. Coming back round to the first id tried
		// means every id is taken, and that case is logged.
		while (SendMsgRecords.ContainsKey (num)) 
		{
			num = CountUID ();
			if (num == UUID) 
			{
				UnityEngine.Debug.LogError ("MsgID overflow!, over " + int.MaxValue + " Msgs in Dictionary");
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// 储存重传记录
	/// </summary>
	/// <returns>消息id</returns>
	/// <param name="sAction">消息名</param>
	/// <param name="BinaryPostData">参数</param>
	/// <param name="fnCallback">回调方法</param>
	/// <param name="sCustomInfos">额外参数</param>
	private static int RecordMsg(string sAction, byte[] BinaryPostData, Action<CWebServiceResult> fnCallback, params object[] sCustomInfos)
	{
		MsgRecord record = new MsgRecord ();
		record.m_sAction = sAction;
		record.m_BinaryPostData = BinaryPostData;
		record.m_fnCallback = fnCallback;
		record.m_sCustomInfos = sCustomInfos;
		int UID = GetUID ();
		SendMsgRecords.Add (UID, record);
		return UID;
	}

    /// <summary>
    /// </summary>
    /// <param name="sAction"></param>
    public static void Request( string sAction, string[] sParams, Action<CWebServiceResult> fnCallback, params object[] sCustomInfos )
    {
		string strJson;
		if ( sParams != null ) 
		{
			strJson = MiniJSON.Json.Serialize ( sParams );
		}
        else 
		{
			// With no parameters the body is the JSON array ["null"].
			strJson = MiniJSON.Json.Serialize ( new string [] { "null" });
		}
		byte[] data = Encoding.UTF8.GetBytes(strJson);

		// The send is recorded before it goes out, so _OnResponse can find the id whenever the
		// response arrives.
		int UID = RecordMsg (sAction, data, fnCallback, sCustomInfos);

		Request(sAction, data, fnCallback, UID, sCustomInfos);
    }

   	public static void Request( string sAction, byte[] BinaryPostData, Action<CWebServiceResult> fnCallback, params object[] sCustomInfos )
	{
		int UID = RecordMsg (sAction, BinaryPostData, fnCallback, sCustomInfos);
		Request(sAction, BinaryPostData, fnCallback, UID, sCustomInfos);
	}
    
	private static void Request (string sAction, byte[] BinaryPostData, Action<CWebServiceResult> fnCallback, int UID, params object[] sCustomInfos) 
	{
        // When offline, the callback gets error JSON at once and the record stays in place for
        // ReSendMsgs.
        if( !CWebCommon.IsConnectedToInternet )
        {
            if( fnCallback != null )
            {
                fnCallback( new CWebServiceResult( CWebRequest.GetNetowrkErrorString( string.Empty ) ) );
            }
            return;
        }

        if( !_Pretest( fnCallback, sCustomInfos ) )
            return;

        // Every request carries the client version in a game_version header, passed to CWebRequest
        // as an option.
        WebHeaderCollection webHeaders = new WebHeaderCollection();
        webHeaders.Set( "game_version", m_versionClient.ToString() );

        // url 的参数没有约定
        CWebRequestManager.Request( m_sBaseURL + sAction, BinaryPostData
                                   ,
                delegate( CWebResponse resp )
                {
                    // The clock is synced before the result is handled, so callbacks already see
                    // the new server time.
                    _SyncServerTime( resp );
                    _OnResponse( new CWebServiceResult( resp ), fnCallback, UID );
                }
                , sCustomInfos, webHeaders );
    }

	// gateway 重连后重传所有请求
	public static void ReSendMsgs()
	{
		// Keys are copied first so that _OnResponse removing a record does not break the
		// enumeration.
		int[] keys = new int[CWebService.SendMsgRecords.Keys.Count];
		CWebService.SendMsgRecords.Keys.CopyTo (keys, 0);

		foreach (int UID in keys) {
			MsgRecord record = CWebService.SendMsgRecords [UID];
			// Resends reuse the stored id, so a success removes the original record instead of
			// adding a new one.
			Request (record.m_sAction, record.m_BinaryPostData, record.m_fnCallback, UID, record.m_sCustomInfos);
		}
	}

    static bool _Pretest( Action<CWebServiceResult> fnCallback, params object[] customInfos )
    {
        if( !CWebCommon.IsConnectedToInternet )
        {
            // Reports a ConnectionFailed JSON object to the callback without contacting the
            // server.
            _OnResponse( new CWebServiceResult( "{\"ConnectionFailed\":true}", customInfos ), fnCallback );
        } else
        {
            return true;
        }

        return false;
    }

    static void _OnResponse( CWebServiceResult result, Action<CWebServiceResult> fnCallback )
    {
        if( fnCallback != null )
        {
            // The caller's callback runs before the AuthFail and version checks.
            fnCallback( result );
        }

        if( result.jsonValue.Get<bool>( "AuthFail" ) )
        {
            eventHandler( eEvent.AuthFail, "AuthFail" );
        }

        try
        {
            // Failures to parse the version string are caught and logged, so they never reach the
            // caller.
            string sVersionRequired = result.jsonValue.Get<string>( "VersionRequired" );
            if( !string.IsNullOrEmpty( sVersionRequired ) )
            {
                m_versionRequired = new Version( sVersionRequired );
                if( isNewVersionRequired )
                {
                    eventHandler( eEvent.VersionRequired, versionRequired );
                }
            }
        } catch( System.Exception exp )
        {
            UnityEngine.Debug.Log( exp.Message );
        }
    }

	private static void _OnResponse( CWebServiceResult result, Action<CWebServiceResult> fnCallback, int UID) 
	{
		_OnResponse (result, fnCallback);

		GUtJsSerializeRead arch = new GUtJsSerializeRead (result.jsonObject);
		// A missing errorcode reads as 0 and counts as success. Error JSON from
		// GetNetowrkErrorString carries 5, so its record stays for resending.
		int error = arch.ReadInteger ("errorcode", 0);
		if (error == 0) 
		{
			if (!SendMsgRecords.ContainsKey (UID)) 
			{
				UnityEngine.Debug.LogError ("MsgID: " + UID + " not found in Dictionary");
			}
			else {
				SendMsgRecords.Remove (UID);
			}

		}
		else 
		{
			UnityEngine.Debug.LogError ("CWebServiceResponse " + ( ErrorCode )error);
		}
	}

    public static void DBRequest( string sAction, string[] sParams, Action<DBResultSet> fnCallback, params object[] sCustomInfos )
    {
        // Adapts the callback so the caller receives only the parsed DBResultSet.
        Request( sAction, sParams,
                delegate( CWebServiceResult result ) { if( fnCallback != null ) fnCallback( result.dbResultSet ); }, sCustomInfos );
    }

    static void _SyncServerTime( CWebResponse resp )
    {
        // Only a 200 response is used, and its Date header is read from nativeResponse.
        if( !resp.IsOK ) return;

        string svrDT = resp.nativeResponse.GetResponseHeader( "Date" );
        if( svrDT != null )
        {
            long time = GUtTime.DataTimeToUnixTime( DateTime.Parse( svrDT ) );
            // Half the elapsed request time, in whole seconds, stands in for the one-way delay: 4
            // seconds elapsed adds 2 to the header time.
            long timeFix = (long)( resp.orgRequest.fTimepassed * 0.5f );

            m_tLastSyncedServerTime = time + timeFix;
            m_tLastSyncedTimeCount = timeCount;
        }
    }

	// save the request message when status is bad and resend it when network recovered
	public class MsgRecord
	{
		/// <summary>
		/// Holds everything needed to rebuild the private Request call: the action name, encoded
		/// body, callback and custom infos.
		/// </summary>
		public string m_sAction;
		public byte[] m_BinaryPostData;
		public Action<CWebServiceResult> m_fnCallback;
		public object[] m_sCustomInfos;
	};
}
