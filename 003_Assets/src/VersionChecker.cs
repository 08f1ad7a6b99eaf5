/*
 * Fetches a JSON version lookup with WWW inside a coroutine and reads results[0].version. It
 * compares that value with ServerInterface.Version() through NeedUpdate and passes the answer to
 * OnVersionChecked. Each failed parsing stage reports its own error code from 1 to 4 through
 * OnVersionCheckError, and OnError restarts the fetch. A lazily created singleton lives on a
 * "_VersionCheck" GameObject, and OnDestroy clears it so the next Instance access builds a new
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class VersionChecker : MonoBehaviour
{
	private enum PlatformID{
		undefined = -1,
		iPhone = 0,
		iOS = 1,
		Android = 2,
		Web = 3,
	}
	
	public delegate void VersionCheckedDelegate( bool bUpdate );
	public delegate void VersionCheckedErrDelegate( int errorCode );

	private static VersionChecker m_Inst;
	private static GameObject m_AttachedObject;
	
	public string AppStoreUrl = "https://itunes.apple.com/us/app/combo-cat/id645430235?ls=1&mt=8";
	public string VersionUrl = "http://itunes.apple.com/tw/lookup?id=645430235";
	
	public VersionCheckedDelegate OnVersionChecked;
	public VersionCheckedErrDelegate OnVersionCheckError;
	

	/// <summary>
	/// Filled in lazily by CurrentPlatformID.
	/// </summary>
	private PlatformID m_PlatformID = PlatformID.undefined;
	/// <summary>
	/// Set only once a version string is found; it stays false after any error.
	/// </summary>
	private bool _m_isDone = false;
	
	public bool isDone
	{
		get { return _m_isDone; }
	}

	public void versionCheck()
	{
		// The coroutine is started by name so OnError can stop it by the same name.
		StartCoroutine( "GetVersion" );
	}

	public IEnumerator GetVersion()
	{	
		WWW www = new WWW(VersionUrl);
		
		// Polls once per frame until the request finishes.
		while( false == www.isDone )
			yield return null;
		
		// Codes: 1 means a network error, 2 means no JSON object or no "results" key, 3 means an
		// empty or non-list "results", and 4 means the first entry lacks "version".
		if( false == string.IsNullOrEmpty( www.error ) )
		{
			if( null != OnVersionCheckError )
				OnVersionCheckError( 1 );;

			yield break;
		}
		
		Dictionary<string, object> _data = Json.Deserialize(www.text) as Dictionary<string, object>;
		
		if( null == _data || false == _data.ContainsKey("results") )
		{
			if( null != OnVersionCheckError )
				OnVersionCheckError( 2 );;
			
			yield break;
		}
		
		List<object> _list = _data["results"] as List<object>;
		
		if( null == _list || _list.Count <= 0  )
		{
			if( null != OnVersionCheckError )
				OnVersionCheckError( 3 );;
			
			yield break;
		}
		
		_data = _list[0] as Dictionary<string, object>;
		
		if( null == _data || false == _data.ContainsKey("version") )
		{
			if( null != OnVersionCheckError )
				OnVersionCheckError( 4 );;
			
			yield break;
		}
		
		string OnlineVersion = _data["version"] as string;

		_m_isDone = true;
		
		// isDone is already true here, but NeedUpdate runs only when a listener is attached.
		if( null != OnVersionChecked )
		{
			bool bNeedUpdate = NeedUpdate( ServerInterface.Version() , OnlineVersion );
			OnVersionChecked( bNeedUpdate );
		}
	}


	/// <summary>
	/// Compares dot-separated parts from left to right, and unparsable parts count as 0. "1.2.3"
	/// against "1.3.0" gives true at the second part. "1.2" against "1.2" gives false once i
	/// reaches the length. The third part only reports true when the local part is smaller.
	/// </summary>
	public static bool NeedUpdate( string sLocalVersion, string OnlineVersion)
	{
		string LocalVersion = sLocalVersion;
		string OnlineVer = OnlineVersion;
	
		
		string[] tokens1 = LocalVersion.Split('.');
		string[] tokens2 = OnlineVersion.Split('.');

		// Different part counts always mean an update, so "1.0" against "1.0.1" returns true.
		if( tokens1.Length != tokens2.Length )
		{
			return true;
		}
		
		int iToken1 = 0;
		int iToken2 = 0;
		int i = 0;
				
		int.TryParse( tokens1[i], out iToken1 );
		int.TryParse( tokens2[i], out iToken2 );
		if( iToken1 > iToken2 )
		{
			return false;
		}
	
		if( iToken1 < iToken2 )
		{
			return true;
		}
		++i;

		int.TryParse( tokens1[i], out iToken1 );
		int.TryParse( tokens2[i], out iToken2 );
		if( iToken1 > iToken2 )
		{
			return false;
		}

		if( iToken1 < iToken2 )
		{
			return true;
		}
		++i;
		if( i >= tokens1.Length )
			return false;

		int.TryParse( tokens1[i], out iToken1 );
		int.TryParse( tokens2[i], out iToken2 );
		if( iToken1 < iToken2 )
		{
			return true;
		}

		return false;
	}

	void OnDestroy()
	{
		m_Inst = null;
		MRelease.ClearAllObjectPoint(this);
	}
	void Update()
	{

	}
	
	PlatformID CurrentPlatformID
	{
		get
		{
			// On platforms other than these three the value stays undefined, so the check repeats
			// on every access.
			if(m_PlatformID == PlatformID.undefined ){			
				if ( Application.platform == RuntimePlatform.IPhonePlayer ){					
					m_PlatformID = PlatformID.iPhone;
				}
				if ( Application.platform == RuntimePlatform.OSXPlayer ){					
					m_PlatformID = PlatformID.iOS;
				}
				if(  Application.platform == RuntimePlatform.Android ){				
					m_PlatformID = PlatformID.Android;
				}
			}
			
			return m_PlatformID;
		}
	}
	
	//Error Code : 1,2,3....
	public void OnError( int Errcode )
	{
		StopCoroutine("GetVersion");
		StartCoroutine("GetVersion");
	}

	public static VersionChecker Instance
	{
		get
		{
			if( null == m_Inst )
			{
				// An existing holder object is reused when only the component was destroyed.
				if( null == m_AttachedObject )
				{
					m_AttachedObject = new GameObject("_VersionCheck");
				}
				m_Inst = m_AttachedObject.AddComponent<VersionChecker>();
				// The URL is replaced here, so instances reached through Instance never use the
				// VersionUrl field default.
				m_Inst.VersionUrl = CWebService.m_sBaseURL + "version";
                    Debug.Log("ver++++++++++++++" + m_Inst.VersionUrl);
			}
			
			return m_Inst;
		}
	}
}
