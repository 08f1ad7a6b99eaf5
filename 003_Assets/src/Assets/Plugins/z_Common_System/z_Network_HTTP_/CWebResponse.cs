/*
 * Turns a finished CWebRequest into a readable result. It takes the HttpWebResponse out of the
 * request, reads the body either as raw bytes (octet-stream) or as text, saves cookies on success,
 * and parses the text into both CJsonValue and JSONObject. When something fails, the text is
 * replaced by an error string, so json, jsonValue and jsonObject are still filled in for callers
 * to read. The second constructor wraps a ready message that has no request behind it.
 */
using System;
using System.IO;
using System.Net;

public class CWebResponse : IDisposable
{
	CWebRequest m_orgRequest;
	HttpWebResponse m_response;
	string m_sJSON = string.Empty;
	CJsonValue m_jsonValue = new CJsonValue();
	JSONObject m_jsonObject = new JSONObject();
	string m_sError = string.Empty;
	byte[] m_BinaryData;
	public CWebResponse( CWebRequest orgRequest )
	{
		// A null or unfinished request leaves every field at its initializer. Returning early also
		// keeps relaseAsyncResult from being called on a request that is still pending.
		if ( orgRequest == null || orgRequest.isDone == false )
			return;

		m_orgRequest = orgRequest;
		bool bError = false;

		if ( m_orgRequest.error == string.Empty ) {
			HttpWebRequest req = m_orgRequest.nativeRequest;

			try {
				// relaseAsyncResult hands out the response only once, because it clears the
				// request's async result afterwards.
				m_response = orgRequest.relaseAsyncResult();
			} catch ( WebException exp ) {
				if ( exp.Status == WebExceptionStatus.ProtocolError ) {
					// A protocol error such as a 404 still carries a response. Its body is read
					// below while m_sError already holds the error.
					m_response = exp.Response as HttpWebResponse;
				}
				m_sError = CWebRequest.GetNetowrkErrorString( exp.Message );
			}
		} else {
			bError = true;
			m_sError = m_orgRequest.error;
		}

		if ( m_response != null ) {
			try {
				if ( m_response.ContentType.IndexOf( "application/octet-stream" ) >= 0 ) {
					byte[] data = null;
					Stream stream = m_response.GetResponseStream();

					//Create BinaryReader 
					int length = (int)m_response.ContentLength;
					using ( BinaryReader streamReader = new BinaryReader( stream ) ) {
						// ContentLength is -1 when the server sent no length. In that case the
						// stream is drained in 4096-byte chunks until a read returns nothing.
						if ( length >= 0 ) {
							data = streamReader.ReadBytes( length );
						} else {
							using ( MemoryStream memStream = new MemoryStream() ) {
								byte[] chunk;
								while ( ( chunk = streamReader.ReadBytes( 4096 ) ).Length > 0 ) {
									memStream.Write( chunk, 0, chunk.Length );
								}
								data = memStream.ToArray();
							}
						}
					}

					m_BinaryData = data;
				} else {
					using ( StreamReader streamReader = new StreamReader( m_response.GetResponseStream() ) ) {
						m_sJSON = streamReader.ReadToEnd();
						streamReader.Close();
						streamReader.Dispose();
					}
				}

				// Cookies are stored only when no error was recorded.
				if ( string.IsNullOrEmpty( m_sError ) && m_response.Cookies != null ) {
					CWebRequestManager.SetCookies( m_orgRequest.sURL, m_response.Cookies );
				}

				m_jsonValue = new CJsonValue( m_sJSON );
				m_jsonObject = new JSONObject( m_sJSON );
			} catch ( Exception e ) {
				m_response = null;
				bError = true;
				m_sError = CWebRequest.GetNetowrkErrorString( e.Message );
			}
		} else {
			bError = true;
		}

		if ( bError ) {
			// The error text becomes the body so that all three parsed views agree. It is either
			// JSON from GetNetowrkErrorString or the request's raw error message.
			m_sJSON = m_sError;
			m_jsonValue = new CJsonValue( m_sJSON );
			m_jsonObject = new JSONObject( m_sJSON );
		}
	}

	public CWebResponse( string smsg )
	{
		m_sJSON = smsg;
		m_jsonValue = new CJsonValue( m_sJSON );
		m_jsonObject = new JSONObject( m_sJSON );
	}

	/// <summary>
	/// ordoreferencable.
	/// </summary>
	public CWebRequest orgRequest{ get{ return m_orgRequest; } }

	/// <summary>
	/// orginal refference object.
	/// </summary>
	public HttpWebResponse nativeResponse{ get{ return m_response; } }
	/// <summary>
	/// 返回数据的Json字符.
	/// </summary>
	public string json{ get{ return m_sJSON; } }

	public CJsonValue jsonValue{ get{ return m_jsonValue; } }
	public JSONObject jsonObject{ get{ return m_jsonObject; } }

	/// <summary>
	/// return if Request is success.
	/// </summary>
	public bool IsOK{ get{ return m_response != null && (int)m_response.StatusCode == 200; } }

	/// <summary>
	/// Server error.
	/// </summary>
	public string error{ get{ return m_sError; } }

	/// <summary>
	/// Request输入的回传数据.
	/// </summary>
	public Object[] sCustomInfos{ get{ return ( m_orgRequest != null ) ? m_orgRequest.sCustomInfos : null; } }
	/// <summary>
	/// 返回的二进制数据.
	/// </summary>
	public byte[] BinaryData{ get{ return m_BinaryData; } }

	~CWebResponse()
	{
		Dispose();
	}

	public void Dispose()
	{
		// After disposal, json, jsonObject and error can still be read, but jsonValue and
		// BinaryData cannot.
		if ( m_response != null )
			m_response.Close();
		m_response = null;
		m_jsonValue = null;
		m_BinaryData = null;
		
	    m_orgRequest = null;
    }
}
