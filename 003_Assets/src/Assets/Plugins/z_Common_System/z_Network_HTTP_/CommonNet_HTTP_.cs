/*
 * Builds and sends one HTTP request. It is either form-encoded key/value data sent as GET or POST,
 * or a multipart POST carrying encrypted bytes, with cookies and extra headers taken from
 * CWebRequestManager. In sync mode the constructor blocks, builds a CWebResponse and invokes the
 * callback before returning. In async mode the request-stream and response callbacks only store
 * the IAsyncResult and set the done flag; a CWebResponse built once isDone is true then claims the
 * response through relaseAsyncResult. Close and Dispose end the request, and Dispose also makes
 * isDone and nativeRequest stop reporting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Net;
using System.Text;
using System.Linq;

public class CWebRequest : IDisposable
{
	string m_sURL = string.Empty;
	HttpWebRequest m_request;
	IAsyncResult m_asyncResult;
	Dictionary<string, string> m_params;
	string m_sPostData = string.Empty;
	string m_sCaller = string.Empty;
	string m_sError = string.Empty;
	Action<CWebResponse> m_fnCallBack;
	object[] m_sCustomInfos;

	public CWebRequest( string sURL, byte[] postData, Action<CWebResponse> fnCallBack, object[] sCustomInfos, params object[] options )
	{
		_ConstrutBinary( sURL, postData, fnCallBack, sCustomInfos, "application/octet-stream", options );
	}

	public CWebRequest( string sURL, Dictionary<string, string> sParams, Action<CWebResponse> fnCallBack, string sMethod, object[] sCustomInfos, params object[] options )
	{
		_Contrut( sURL, sParams, fnCallBack, sMethod, sCustomInfos, "application/x-www-form-urlencoded", options );
	}

	/// <summary>
	///本地库的Request对象,不建议使用。
	/// </summary>
	public HttpWebRequest nativeRequest{ get{ return ( bDisposed ) ? null : m_request; } }

	/// <summary>
	/// using this interface to get SYNC Response  before a CWebRequest is done&&disposed state.
	/// </summary>
	public IAsyncResult asyncResult{ get{ return m_asyncResult; } }

	/// <summary>
	/// 释放同步的WebResponse。繁重的操作,但是得到的response对象可以传递回CWebResponse的构造体。
	/// </summary>
	/// <returns>The async result.</returns>
	public HttpWebResponse relaseAsyncResult()
	{
		// Returns null when nothing has completed yet or when the response was already taken.
		if ( m_asyncResult == null ) {
			return null;
		}
		HttpWebResponse webResponse = null;

		try {
			webResponse = m_request.EndGetResponse( m_asyncResult ) as HttpWebResponse;
		} catch ( WebException exp ) {
			m_sError = exp.Message;
			// Protocol errors keep the server's response. For a timeout exp.Response may be null,
			// so the caller can still receive null here.
			if ( exp.Status == WebExceptionStatus.ProtocolError
			     || exp.Status == WebExceptionStatus.Timeout ) {
				webResponse = exp.Response as HttpWebResponse;
			}
		} catch ( Exception exp ) {
			m_request.Abort();
			Console.WriteLine( exp.Message );
				
			// Any other failure aborts the request and reports straight to the callback with error
			// JSON. The callback is then cleared so it cannot be called twice.
			if ( m_fnCallBack != null ) { m_fnCallBack( new CWebResponse( GetNetowrkErrorString( exp.Message ) ) ); }

			m_fnCallBack = null;
		}


		// Clearing the result makes this call one-shot: any later call, including the one inside
		// Close, returns null.
		m_asyncResult = null;

		return webResponse;

	}

	/// <summary>
	/// url地址.
	/// </summary>
	public string sURL{ get{ return m_sURL; } }

	/// <summary>
	/// POST数据.
	/// </summary>
	public Dictionary<string,string> Params{ get{ return m_params; } }

	public Action<CWebResponse> fnCallBack{ get{ return m_fnCallBack; } }

	/// <summary>
	/// 回调时会带回去的数据.
	/// </summary>
	public object[] sCustomInfos{ get{ return m_sCustomInfos; } }

	/// <summary>
	/// analytic for log
	/// </summary>
	public string sPostData{ get{ return m_sPostData; } }

	/// <summary>
	/// Holds DateTime.Now ticks (100 ns units) taken when the request was built. fTimepassed
	/// divides the tick difference by 10,000,000 in long arithmetic, so it gives whole seconds:
	/// 25,000,000 ticks give 2.
	/// </summary>
	long m_fStartTime;

	/// <summary>
	/// 开始时间.
	/// </summary>
	public float fStartTime{ get{ return m_fStartTime; } }

	/// <summary>
	/// 流逝的时间.
	/// </summary>
	public float fTimepassed{ get{ return ( DateTime.Now.Ticks - m_fStartTime ) / 10000000L; } }

	/// <summary>
	/// Set only by Dispose. Once true, isDone and nativeRequest stop reporting the request.
	/// </summary>
	bool m_bDisposed = false;

	/// <summary>
	/// 是否销毁了WebRequest.
	/// </summary>
	public bool bDisposed{ get{ return m_bDisposed; } }

	/// <summary>
	/// Set by whichever path finishes the request: the sync response, either async response
	/// callback, or a failed request-stream write.
	/// </summary>
	bool m_bIsDone = false;

	/// <summary>
	/// next recommanded way for net request query,,,when isDone is TRUE,Save the Request Object by PUSH this.(when you want)..
	/// not disposed is also good.
	/// </summary>
	public bool isDone{ get{ return ( bDisposed == false && m_bIsDone ); } }

	/// <summary>
	/// analytics for Log,signed the invoke place.
	/// </summary>
	public string sCaller{ get{ return m_sCaller; } }

	/// <summary>
	/// error String
	/// </summary>
	public string error{ get{ return m_sError; } }

	public void Dispose()
	{
		// The flag is set before Close so that isDone already reads false while the request is
		// being torn down.
		m_bDisposed = true;
		Close();
	}

	public static string GetNetowrkErrorString( string info )
	{
		// Produces a JSON object with "error" set to "network error>" plus info, and "errorcode"
		// set to 5. For info "timeout" the error text is "network error>timeout". CWebService
		// treats a nonzero errorcode as a failed send.
		Dictionary<object, object> retData = new Dictionary<object, object>();
		retData.Add( "error", "network error>" + info );
		retData.Add( "errorcode", 5 );
		var ret = retData;
		var result = MiniJSON.Json.Serialize( ret );
		return result;
	}

	void _Contrut( string sURL, Dictionary<string, string> sParams, Action<CWebResponse> fnCallBack, string sMethod, object[] sCustomInfos, string sContentType, params object[] options )
	{
		_SaveCaller();

		m_sURL = sURL;
		m_fnCallBack = fnCallBack;
		m_sCustomInfos = sCustomInfos;
		// Null parameters become an empty dictionary, which gives empty post data and leaves the
		// URL unchanged.
		m_params = ( sParams != null ) ? sParams : new Dictionary<string, string>();
		m_fStartTime = DateTime.Now.Ticks;

		bool bIsPost = sMethod == "POST";
		// URI encode the values of the post data dictionary, as a single string, URI encoded.
		List<string> sKeyValuePairs = new List<string>();
		if ( m_params != null ) {
			foreach ( KeyValuePair<string, string> kvp in m_params ) {
				// Only POST values are URL-escaped. Keys and GET values go in as given.
				sKeyValuePairs.Add( string.Format( "{0}={1}", kvp.Key, ( bIsPost ) ? WWW.EscapeURL( kvp.Value ) : kvp.Value ) );
			}
		}

		m_sPostData = string.Join( "&", sKeyValuePairs.ToArray() );

		if ( bIsPost == false && m_sPostData != string.Empty ) {
			// Appends with "?" unless the URL already has a query, so "a?x=1" plus "y=2" becomes
			// "a?x=1&y=2".
			string urlConnectFragment = ( m_sURL.IndexOf( "?" ) == -1 ) ? "?" : "&";
			m_sURL = m_sURL + urlConnectFragment + m_sPostData;
		}

		try {
			m_request = WebRequest.Create( m_sURL ) as HttpWebRequest;
			m_request.UserAgent = "isber";
			// The timeout is in milliseconds and allows five seconds more than the manager's
			// setting: an fTimeout of 10.7 truncates to 10 and gives 15000.
			m_request.Timeout = ( (int)CWebRequestManager.fTimeout + 5 ) * 1000;
			m_request.Method = sMethod;
			m_request.ContentType = sContentType;
			m_request.CookieContainer = new CookieContainer();
			// Here the cookie header is sent as a raw header rather than through the new
			// CookieContainer.
			if ( CWebRequestManager.GetCookieHeader( m_sURL ) != string.Empty ) {
				m_request.Headers.Add( "Cookie", CWebRequestManager.GetCookieHeader( m_sURL ) );
			}

			if ( options != null ) {
				foreach ( var option in options ) {
					// Only WebHeaderCollection entries among the options are used. Set replaces
					// any header of the same name already on the request.
					if ( option is WebHeaderCollection ) {
						var whc = option as WebHeaderCollection;
						for ( int i = 0; i < whc.Count; i++ ) {
							m_request.Headers.Set( whc.GetKey( i ), whc.Get( i ) );
						}
					}
				}
			}
				
			byte[] pd = Encoding.UTF8.GetBytes( m_sPostData );
			if ( bIsPost ) {
				// ContentLength has to be set before the request stream is opened. GET sends no
				// body.
				m_request.ContentLength = pd.Length;
			}

			if ( CWebRequestManager.isAsyncMode ) {
				if ( bIsPost ) {
					// The encoded body travels as the async state. _getStreamProcess writes it and
					// then starts the response.
					m_request.BeginGetRequestStream( _getStreamProcess, pd );
				} else {
					m_request.BeginGetResponse(
						delegate( IAsyncResult result ) {
							// Completion only records the result and marks the request done. No
							// CWebResponse is built and no callback runs here.
							m_asyncResult = result;
							m_bIsDone = true;
						}
						, null );
				}
			} else {
				if ( bIsPost ) {
					using ( Stream reqStream = m_request.GetRequestStream() ) {
						reqStream.Write( pd, 0, pd.Length );
					}
				}

				// The callback runs before the constructor returns.
				_ResponseImmediately();
			}
		} catch ( WebException exp ) {
			Debug.Log( m_request.Timeout );
			m_sError = exp.Message;
			// In sync mode a failure still reaches the callback, with the exception message as the
			// response's error.
			if ( CWebRequestManager.isAsyncMode == false ) {
				_ResponseImmediately();
			}
		}
	}

	void _ConstrutBinary( string sURL, byte[] postData, Action<CWebResponse> fnCallBack, object[] sCustomInfos, string sContentType, params object[] options )
	{
		_SaveCaller();

		m_sURL = sURL;
		m_fnCallBack = fnCallBack;
		m_sCustomInfos = sCustomInfos;
		m_fStartTime = DateTime.Now.Ticks;

		// A UTF-8 reading of the raw bytes, kept only for sPostData.
		m_sPostData = Encoding.UTF8.GetString( postData );
		string sMethod = "POST";
		bool bIsPost = true;

		// EncryptPostData rewrites its array through ref, so working on a clone leaves the
		// caller's postData unchanged.
		byte[] Bytes = (byte[])postData.Clone();

		try {
			m_request = WebRequest.Create( m_sURL ) as HttpWebRequest;
			m_request.UserAgent = "isber";
			// Unlike _Contrut, this timeout adds no extra five seconds.
			m_request.Timeout = (int)CWebRequestManager.fTimeout * 1000;
			m_request.Method = sMethod;

			string boundary = "----WebKitFormBoundaryePkpFF7tjBAqx29L";

			string end = "\r\n" + "----WebKitFormBoundaryePkpFF7tjBAqx29L--" + "\r\n";

			m_request.ContentType = "multipart/form-data; boundary=\"" + boundary + "\"";
			m_request.CookieContainer = new CookieContainer();
			if ( CWebRequestManager.GetCookieHeader( m_sURL ) != string.Empty ) {
				// Here cookies go through the CookieContainer instead of a raw Cookie header.
				m_request.CookieContainer.Add( CWebRequestManager.GetCookies( m_sURL ) );
			}

			if ( options != null ) {
				foreach ( var option in options ) {
					if ( option is WebHeaderCollection ) {
						var whc = option as WebHeaderCollection;
						for ( int i = 0; i < whc.Count; i++ ) {
							m_request.Headers.Set( whc.GetKey( i ), whc.Get( i ) );
						}
					}
				}
			}
				
				
			// The part header and the closing boundary line wrap the encrypted bytes. All three
			// are copied into one array, and its length becomes ContentLength.
			string data = boundary + "\r\n";
			data += "Content-Disposition: form-data; name=\"byte_data\"\r\n";
			data += "Content-type: application/octet-stream\r\n";
			data += "\r\n";
			CWebRequestManager.EncryptPostData(ref Bytes );

			byte[] dataBytes = Encoding.ASCII.GetBytes( data );
			byte[] endBytes = Encoding.ASCII.GetBytes( end );
			byte[] datas = new byte[dataBytes.Length + Bytes.Length + endBytes.Length];
			Array.Copy( dataBytes, 0, datas, 0, dataBytes.Length );
			Array.Copy( Bytes, 0, datas, dataBytes.Length, Bytes.Length );
			Array.Copy( endBytes, 0, datas, dataBytes.Length + Bytes.Length, endBytes.Length );

			string testb = Encoding.ASCII.GetString( datas );
			if ( bIsPost ) {
				m_request.ContentLength = datas.Length;
			}

			if ( CWebRequestManager.isAsyncMode ) {
				if ( bIsPost ) {
					// Async binary posts turn off keep-alive and caching, and allow 30 seconds for
					// stream reads and writes.
					m_request.KeepAlive = false;
					m_request.ReadWriteTimeout = 30000;
					m_request.CachePolicy = new System.Net.Cache.RequestCachePolicy( System.Net.Cache.RequestCacheLevel.NoCacheNoStore );
					m_request.BeginGetRequestStream( _getStreamProcess, datas );
				} else {
					m_request.BeginGetResponse(
						delegate( IAsyncResult result ) {
							m_asyncResult = result;
							m_bIsDone = true;
						}
						, null );
				}
			} else {
				if ( bIsPost ) {
					using ( Stream reqStream = m_request.GetRequestStream() ) {
						reqStream.Write( datas, 0, datas.Length );
					}
				}

				_ResponseImmediately();
			}
		} catch ( WebException exp ) {
			Console.WriteLine( m_request.Timeout );
			m_sError = exp.Message;
			if ( CWebRequestManager.isAsyncMode == false ) {
				_ResponseImmediately();
			}
		}
	}
		
	void _getStreamProcess( IAsyncResult strmResult )
	{
		try {
			// AsyncState carries the exact body bytes that were passed to BeginGetRequestStream.
			byte[] pd = (byte[])strmResult.AsyncState;
			using ( var outputStrm = m_request.EndGetRequestStream( strmResult ) ) {
				outputStrm.Write( pd, 0, pd.Length );
				outputStrm.Flush();
				outputStrm.Close();
				outputStrm.Dispose();
			}

			m_request.BeginGetResponse( _getResponseProcess, null );
		} catch ( Exception e ) {
			Console.Write( e );
			// Close runs before m_bIsDone is set, and m_sError receives error JSON. A CWebResponse
			// built afterwards therefore finds no response and uses that JSON as its body.
			Close();
			m_bIsDone = true;
			m_sError = GetNetowrkErrorString( e.ToString() );
		}
	}

	void _getResponseProcess( IAsyncResult result )
	{
		m_asyncResult = result;
		m_bIsDone = true;
	}
		

	public void Close()
	{
		// Ends any completed response first, then aborts. Setting m_request to null makes a second
		// Close do nothing.
		if ( m_request != null ) {
			relaseAsyncResult();
			// .NET's Abort throws while the request stream is still being opened, after it has aborted it
			try { m_request.Abort(); } catch ( NullReferenceException ) { }
			m_asyncResult = null;
			m_request = null;
		}
	}
		
		
	void _ResponseImmediately()
	{
		// This must be set first, because the CWebResponse constructor ignores a request whose
		// isDone is false.
		m_bIsDone = true;
		var resp = new CWebResponse( this );
		CWebRequestManager._DebugLog( this, resp);

		if ( fnCallBack != null ) {
			fnCallBack( resp );
		}
	}

	void _SaveCaller()
	{
	}
}
