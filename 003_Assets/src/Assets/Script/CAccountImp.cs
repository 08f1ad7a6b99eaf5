/*
 * Provides the per-type account back ends that CAccount selects by eType. Each class is a
 * singleton with Auth, Deauth and sometimes Register, and it reports results only through the
 * callbacks it is given. The Name and DeviceID back ends answer at once without network access,
 * and Facebook always refuses. The two PelvoNo variants post form fields to an OAuth server
 * through CWebRequestManager and pass the returned code on as the token that CAccount sends to the
 * game login.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using FB = Facebook;
using M = Misc;


//  帳號實作類別(IAccount) -------------------------------------------
public abstract class CAccountImp<T> : IAccount where T : class, new() {
    /// <summary>
    /// One shared instance per concrete type; CAccount's accountType setter assigns these
    /// instances.
    /// </summary>
    public static readonly T Instance = new T();
    protected CAccountImp() { } 

    public abstract void Auth(string acct, string pw, System.Action<bool, string, string> fnCallback);
    public abstract void Deauth(string acct, System.Action<bool, string> fnCallback);
    /// <summary>
    /// Default for back ends without registration: it fails synchronously, so CAccount's
    /// registering state is back to none before Register returns.
    /// </summary>
    public virtual void Register(System.Action<bool, string> fnCallback, params string[] sParams) { 
        fnCallback(false, "Register is not supported"); 
    }
}

public class CAcctName : CAccountImp<CAcctName> {
    /// <summary>
    /// Always succeeds immediately and hands pw back as the token, so the only real check is the
    /// later login/login request.
    /// </summary>
    public override void Auth(string acct, string pw, System.Action<bool, string, string> fnCallback) {
        fnCallback(true, pw, "Name authorized");  
    }

    public override void Deauth(string acct, System.Action<bool, string> fnCallback) {
        fnCallback(true, "Name deauthorized"); 
    }
}

public class CAcctDeviceID : CAccountImp<CAcctDeviceID> {
    public override void Auth(string acct, string pw, System.Action<bool, string, string> fnCallback) {
        fnCallback(true, pw, "DeviceID authorized"); 
    }

    public override void Deauth(string acct, System.Action<bool, string> fnCallback) {
        fnCallback(true, "DeviceID deauthorized"); 
    }
}


public class CAcctFacebook : CAccountImp<CAcctFacebook> {
    public override void Auth(string acct, string pw, System.Action<bool, string, string> fnCallback) {
        // Always fails, which sends CAccount down its login-fail path and back to state none.
        fnCallback(false, pw, "Not yet support Facebook"); 
    } 

    public override void Deauth(string acct, System.Action<bool, string> fnCallback) {
		fnCallback(false, "Not yet support Facebook"); 
    }
}

public class CAcctPelvoNo : CAccountImp<CAcctPelvoNo> {
	public static string m_sBaseURL = "https://oauth.gameportal.example/";
	private static string m_sQueryStr = "?client_id=YOUR_CLIENT_ID&redirect_uri=/welcome_sp.html&response_type=code";
	public override void Auth(string acct, string pw, System.Action<bool, string, string> fnCallback) {

		Dictionary<string, string> param = new Dictionary<string, string>() {
			{ "username", acct },
			{ "password", pw }
		};
		// The fields valid, code and msg from the response fill the callback. If the transport
		// fails, the callback still runs, with false, an empty code and a fixed failure message.
		CWebRequestManager.Request(m_sBaseURL + "login_ajaxcode.html" + m_sQueryStr, param, delegate (CWebResponse resp) {
			bool bIsOK = false;
			string sCode = string.Empty;
			string sMsg = "Server connection failed";
			if(resp.IsOK) {
				
				bIsOK = resp.jsonValue.Get<bool>("valid");
				sCode = resp.jsonValue.Get<string>("code");
				
				sMsg = resp.jsonValue.Get<string>("msg");


			}
			fnCallback(bIsOK, sCode, sMsg);

		});
		
	}
	public override void Deauth(string acct, System.Action<bool, string> fnCallback) {
	
		fnCallback(true, "PelvoNo deauthorized"); 
	}

	/// <summary>
	/// Expects sParams in the order account, nickname, password, confirm password; fewer than four
	/// entries throws IndexOutOfRangeException before any request is made.
	/// </summary>
	public override void Register(System.Action<bool, string> fnRegisterResult, params string[] sParams) {
		_Register(fnRegisterResult, sParams[0], sParams[1], sParams[2], sParams[3], null);
	}

	private void _Register(System.Action<bool, string> fnRegisterResult, string acct, string nick, string pw, string pw2, string email) {
		
		// Only the account and nickname are checked here, and each failure is reported
		// synchronously.
		if(string.IsNullOrEmpty(acct)) 
			fnRegisterResult(false, "Please input account");
		else if(string.IsNullOrEmpty(nick)) 
			fnRegisterResult(false, "Please input nickname");
		else {

			Dictionary<string, string> param = new Dictionary<string, string>() {
				
				{ "username", acct },
				{ "nickname", nick },
				{ "password", pw },
				{ "comfirmPassword", pw2 },
			};
			
			CWebRequestManager.Request(m_sBaseURL + "register_ajax.html" + m_sQueryStr, param, delegate (CWebResponse resp) {
				
				bool bIsOK = false;
				string sMsg = "Server connection failed";
				int Mid = resp.jsonValue.Get<int>("msgId");
				if(resp.IsOK) {
					bIsOK = resp.jsonValue.Get<bool>("valid");
					sMsg = resp.jsonValue.Get<string>("msg");
				}
				// The result callback must run before the follow-up Login. CAccount's register
				// callback resets the state to none, and Login only starts from none, so the
				// reverse order would skip the automatic login. The message passed on is msgId as
				// text, not msg.
				fnRegisterResult(bIsOK,Mid.ToString());
				
				//接已经调通的  accout
				if(bIsOK) CAccount.Login(CAccount.eType.PelvoNo, acct, pw);
				
			});
		}
	}
}


public class CAcctPelvoNoFast : CAccountImp<CAcctPelvoNoFast>
{
    public static string m_sBaseURL = "https://oauth.gameportal.example/";
    private static string m_sQueryStr = "?client_id=YOUR_CLIENT_ID&redirect_uri=/welcome_sp.html&response_type=code";

	/// <summary>
	/// Callback of the most recent Auth. A second Auth before the reply arrives replaces it, so
	/// only the latest caller hears a result.
	/// </summary>
	System.Action<bool, string, string> m_AfterFastLogin;

	private void FastLoginHandle(CWebResponse resp){
		bool bIsOK = false;

		string sCode =string.Empty;

		string sMsg = "Server connection failed";

		if(resp.IsOK) {
			
			bIsOK = resp.jsonValue.Get<bool>("valid");

			sCode = resp.jsonValue.Get<string>("code");
			
			sMsg = resp.jsonValue.Get<string>("msg");
		}
		if (m_AfterFastLogin != null) {

			m_AfterFastLogin(bIsOK, sCode, sMsg);
		}
        
	}
	public override void Auth(string acct, string pw, System.Action<bool, string, string> fnCallback)
	{
        m_AfterFastLogin = fnCallback;

		Dictionary<string, string> param = new Dictionary<string, string>();

		// With an empty account, only the password is posted.
		if (!string.IsNullOrEmpty (acct)) {
			param.Add ("username", acct);
		}

		param.Add ("password", pw);

		string url =  m_sBaseURL + "login_guest_json.html" + m_sQueryStr;
		// FastLoginHandle reads the same valid/code/msg fields as CAcctPelvoNo.Auth and forwards
		// them to m_AfterFastLogin.
		CWebRequestManager.Request(url, param, this.FastLoginHandle);
     
    }

	/// <summary>
	/// Deauth is local only: no request is sent, and it always reports success.
	/// </summary>
	public override void Deauth(string acct, System.Action<bool, string> fnCallback)
	{
		fnCallback(true, "PelvoNo deauthorized"); 
	}
}
