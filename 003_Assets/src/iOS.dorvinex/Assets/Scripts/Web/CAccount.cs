/*
 * Runs the login, registration and logout flow as a state machine over static fields, reached
 * through static methods that forward to the Daemon instance. Login picks a back end by eType,
 * starts a non-looping TimeCount guard with a TriggerDuration of 10 and calls the back end's Auth.
 * On success, _Login sends the returned token to the game's login/login service and finishes in
 * logged_in, while a failure or the timeout returns the state to none. Each outcome is reported
 * through the static eventHandler as an eEvent with a payload.
 */
using UnityEngine;
using System;
using System.Net;
using LitJson;
using FB = Facebook;
using M = Misc;

//  帳號管理
public class CAccount : Daemon<CAccount> {
	//	事件類型
	public enum eEvent {
		LoginSuccess = 0,
		LoginFail,
		LoggedOut,
		RegisterSuccess,
		RegisterFail
	}

    // 帳號類型
    public enum eType {
        /// <summary>
        /// The numeric value is sent as the first login/login argument, so reordering members
        /// changes what the server receives.
        /// </summary>
        Name = 0,
        DeviceID,
        PelvoNo,
		Facebook,
        PelvoNoFast,
		PelvoNoFastNew,
    }

    //  登入狀態
    public enum eState {
        /// <summary>
        /// Login and Register start only from none; Logout acts only from authed or logged_in.
        /// </summary>
        none = 0,
        authing,
        authed,
        registering,
        logging_in,
        logged_in,
        logging_out
    }

	public delegate void EventHandler(eEvent e, object o);
	public static event EventHandler eventHandler;

    //  登入狀態資訊
    private static eType m_eAccountType;
    /// <summary>
    /// Null until the first Login or Register sets accountType.
    /// </summary>
    private static IAccount m_accountImp;
    private static eState m_eState; 
	private static string m_sAccount = string.Empty;
	private static string m_PelvoNoUID  = string.Empty;
    /// <summary>
    /// Zero means no game account. It is set from login/login on success and cleared on logout.
    /// </summary>
    private static int m_iAccountID;
	/// <summary>
	/// 登录阶段Http链接超时处理时间控制;
	/// </summary>
    private TimeCount timeCount;




    //  唯讀屬性
    public static eState state {
        get { return m_eState; }
    }
    public static eType type { 
        get { return m_eAccountType; } 
    }
    public static int accountID {
        get { return m_iAccountID; }
    }
    public static bool isLoggedIn {
        get { return m_eState == eState.logged_in; }
    }
    public static string account {
        get { return m_sAccount; }
    }

	public static string PelvoNo520UID{
		get { return m_PelvoNoUID; }
	}
	

    //  私有取得器
    private static eType accountType {
        set {
            switch(m_eAccountType = value) {
                case eType.Name:
                    m_accountImp = CAcctName.Instance;
                    break;
                case eType.DeviceID:
                    m_accountImp = CAcctDeviceID.Instance;
                    break;
                case eType.PelvoNo:
                    m_accountImp = CAcctPelvoNo.Instance;
                    break;
                case eType.Facebook:
                    m_accountImp = CAcctFacebook.Instance;
                    break;
                case eType.PelvoNoFast:
                    m_accountImp = CAcctPelvoNoFast.Instance;
                    break;
			// Both fast types share one back end. They differ only in how _Auth fills the account
			// and how _Login formats the success message.
			case eType.PelvoNoFastNew:
				m_accountImp = CAcctPelvoNoFast.Instance;
				break;
            }
        }
    }




    //  公開介面 =============================================================================
    public static void Login(eType type, string acct, string pw) {

        print(type + " " + acct);
        Daemon<CAccount>.Instance._Auth(type, acct, pw);
    }

	/// <summary>
	/// Runs when the TimeCount fires before _Login or _OnLoginFail stops it. The payload is the
	/// integer -1 rather than a message string.
	/// </summary>
	public void OnAuthTimeout(){
		m_eState = eState.none;
		eventHandler(eEvent.LoginFail, -1);
	}

    //  內部使用  
    private void _Auth(eType type, string acct, string pw) {
        
        // Calls made in any other state are dropped without an event.
        if(m_eState == eState.none) {
            accountType = type;
            m_eState = eState.authing;
			// ! 注意登陆的时候清理缓存
			CWebCommon.ClearCookies ();
			// The TimeCount component is added once and reused; Reset and Run restart it for every
			// attempt.
			if(timeCount==null)
				timeCount = gameObject.AddComponent<TimeCount>();

			timeCount.Reset ();
			timeCount.TriggerDuration = 10f;
			timeCount.OnTime = OnAuthTimeout;
			timeCount.Loop = false;
			timeCount.Run ();

			m_accountImp.Auth(acct, pw, delegate(bool bOK, string token, string sMsg) {
			    if(bOK) {
			        m_eState = eState.authed;
			        m_sAccount = acct;


			        if(type == eType.DeviceID) {
			            token = pw;
			        }


			        // For PelvoNoFastNew with no account name, the account becomes the device ID.
			        // When the device ID equals a fixed value, it becomes a fresh GUID instead.
			        if(type == eType.PelvoNoFastNew && m_sAccount == string.Empty) {
			            string sUUID = SystemInfo.deviceUniqueIdentifier;
			            string sDefaultID = "0f607264fc6318a92b9e13c65db7cd3c";
			            if(sUUID == sDefaultID) {
			                // 重新產生帳號
			                m_sAccount = System.Guid.NewGuid().ToString();
                    
			            }
			            else {
			                m_sAccount = sUUID;
			            }
			        }


			        _Login(token);
			    }
			    else {
					_OnLoginFail(sMsg); 
			    }
			});
        }
    }

    /// <summary>
    /// Stops the timeout guard first, so only the back end's Auth step is timed; the game login
    /// request has no timeout here.
    /// </summary>
    private void _Login(string token) {

        //! stop timeCount;
		timeCount.Stop();



        // Sends three arguments: the type as a number (PelvoNo gives "2"), the account name and
        // the back end's token.
        if(m_eState == eState.authed) {
            m_eState = eState.logging_in; 

            // 要求遊戲內登入
            CWebService.Request("login/login", new string[]{
					((int)m_eAccountType).ToString(),
					account,
					token
				}, delegate(CWebServiceResult result) {
                
			Debug.Log("login/login");
                // 取得遊戲內帳號ID，結束登入流程
                bool bIsOK = result.jsonValue.Get<bool>("result");
                int iAccountID = result.jsonValue.Get<int>("account_id");
                string sMsg = result.jsonValue.Get<string>("msg");
                // A true result with account_id 0 still counts as failure.
                if(bIsOK && iAccountID != 0) {
                    m_iAccountID = iAccountID;
                    m_eState = eState.logged_in;
                    System.Console.WriteLine("************ Logged In ************");

					string PelvoNoAccountUid = result.jsonValue.Get<string>("uid");
					m_PelvoNoUID = PelvoNoAccountUid;
					
					string PelvoNoAccessToken = result.jsonValue.Get<string>("access_token");


                    if (PelvoNoAccountUid != null && m_eAccountType == eType.PelvoNoFastNew)
                    {
                        // For example, msg "ok", uid "7" and access token "t" give
                        // "ok{@is520FastUid=7},{@is520FastAccessToken=t}".
                        string sRet = sMsg + "{@is520FastUid=" + PelvoNoAccountUid + "},{@is520FastAccessToken=" + PelvoNoAccessToken + "}";
						eventHandler(eEvent.LoginSuccess, sRet);



					}else if(PelvoNoAccessToken!=null && m_eAccountType == eType.PelvoNo){
						
						// For example, msg "ok" with access token "t" gives "ok@AccessTokent".
						eventHandler(eEvent.LoginSuccess, sMsg + "@AccessToken" + PelvoNoAccessToken);

					}else{
						eventHandler(eEvent.LoginSuccess, sMsg);
					}


                } else {
					
					_OnLoginFail("Inner auth failed" + sMsg);
                }
            });
        }
    }

    public static void Logout() {
        // m_accountImp is null before any Login or Register, so Logout does nothing then.
        if(m_accountImp != null && Daemon<CAccount>.Instance != null) {
            Daemon<CAccount>.Instance._Logout(); 
        }
    }

    private void _Logout() {
        if(m_eState == eState.logged_in || m_eState == eState.authed) {


            // 遊戲內 Logout API
            if(isLoggedIn) {
                // The game logout is sent only from logged_in, and its reply is not awaited. An
                // authed-only session goes straight to Deauth.
                CWebService.Request("login/logout");
            }

            // 外部登出
            m_eState = eState.logging_out;
            // Every back end here calls this synchronously and bOK is not checked. State, account
            // ID, cookies and account name are cleared, and LoggedOut fires before Logout returns.
            m_accountImp.Deauth(account, delegate(bool bOK, string sMsg) {
                m_iAccountID = 0;
                m_eState = eState.none;
				CWebCommon.ClearCookies();	// 清除WWW Cookie
				m_sAccount = string.Empty;
                eventHandler(eEvent.LoggedOut, sMsg);
            });
        }
    }

    public static void Register(eType type, params string[] sParams) {
        Daemon<CAccount>.Instance._Register(type, sParams);
    }

    private void _Register(eType type, params string[] sParams) {
        
        if(m_eState == eState.none) {
            accountType = type;
            m_eState = eState.registering;
            
            // The callback returns the state to none whether or not registration succeeded, so a
            // new Login can follow at once.
            m_accountImp.Register(delegate(bool bOK, string sMsg) {
                m_eState = eState.none;
                eventHandler(bOK ? eEvent.RegisterSuccess : eEvent.RegisterFail, sMsg);
            }, sParams);
        }
    }




    //  內部使用 ===============================================================

	private static void _OnLoginFail(string msg){
		// Stops the timer through the Daemon instance, then clears the state and account name
		// before raising LoginFail with the message.
		Daemon<CAccount>.Instance.timeCount.Stop();


		print("aaa " + msg);
		m_eState = eState.none;
		m_sAccount = string.Empty;
		System.Console.WriteLine("############ Login Fail ############");
		eventHandler(eEvent.LoginFail, msg);
	}
}
