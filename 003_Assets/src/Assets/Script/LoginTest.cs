/*
 * Draws an immediate-mode debug panel for driving CAccount. The user picks an account type, fills
 * text fields and presses Login, Register or Logout. Every CAccount and CWebService event is
 * appended to a scrolling log. Awake subscribes to both static events and OnDestroy removes them,
 * and Update advances CWebRequestManager once per frame for the back ends' requests. The handlers
 * only append text and set m_bScrollDirty; the next OnGUI reads that flag to scroll the log to its
 * end.
 */
using UnityEngine;
using M = Misc;

public class LoginTest : MonoBehaviour {
	private CAccount.eType m_eAcctType = CAccount.eType.Name;
	private System.Text.StringBuilder m_sbResult = new System.Text.StringBuilder();
	private string m_sAccount = string.Empty;
	private string m_sPassword = string.Empty;
	private string m_sPassword2 = string.Empty;
	private string m_sNickname = string.Empty;
	private string m_sEmail = string.Empty;
	private Vector2 scrollPosition;
	/// <summary>
	/// Set by either event handler and cleared by OnGUI after it scrolls, so the view jumps to the
	/// bottom once after new entries arrive.
	/// </summary>
	private bool m_bScrollDirty;

	/// <summary>
	/// Static and filled in Start. A DeviceID login sends m_sDeviceID as the account and m_sHash as
	/// the password instead of the text fields.
	/// </summary>
	private static string m_sDeviceID;
	private static string m_sHash;


    //  初始化
    void Awake() { 
        CAccount.eventHandler += AccountEventHandler; 
        CWebService.eventHandler += WebServiceEventHandler;
    }


    //  取得 DeviceID
    void Start() {
		m_sDeviceID = SystemInfo.deviceUniqueIdentifier;
		// MD5 of the device ID with a fixed suffix appended, so the same device always yields the
		// same password.
		m_sHash = GLib.GUtMd5.GetMD5Hash(m_sDeviceID + "YOUR_DEVICE_HASH_SALT");
    }


	//  更新
	void Update() {
		CWebRequestManager.Instance.Update();
	}

    //  移除事件
	void OnDestroy() { 
        CAccount.eventHandler -= AccountEventHandler; 
        CWebService.eventHandler -= WebServiceEventHandler; 
		
		MRelease.ClearAllObjectPoint(this);
	}



    //  Event Handlers ---------------------------------------------------------------
    private void AccountEventHandler(CAccount.eEvent e, object o) {
		// The tag shows CAccount.type at the time of the event, which is the type of the last
		// Login or Register call.
		m_sbResult.AppendFormat("[{0}] {1}: {2}\n", CAccount.type.ToString(), e, o);
		m_bScrollDirty = true;
    }

    private void WebServiceEventHandler(CWebService.eEvent e, object o) {
		m_sbResult.AppendFormat("[WebService] {0}: {1}\n", e, o);
		m_bScrollDirty = true;
    }




    //  界面控制 ------------------------------------------------------------
    private void OnGUI() {
        // In IMGUI a lower depth draws on top, so int.MinValue keeps this panel above other OnGUI
        // drawing.
        GUI.depth = int.MinValue;

		GUIStyle gs1 = new GUIStyle(GUI.skin.box);
		gs1.alignment = TextAnchor.UpperLeft;
		GUIStyle gs2 = new GUIStyle(gs1);
		gs2.wordWrap = true;



        // Width is capped at 620, and narrower screens keep a margin; for example, a 480-pixel
        // screen gives 457.
        float width = Screen.width < 640 ? Screen.width - 23 : 620;
		GUILayout.BeginArea(new Rect(10f, 10f, width, Screen.height - 23f));
	

		GUILayout.Label("[ LOGIN TEST ]");
		GUILayout.Space(10f);

        //  Show accounting information
		GUILayout.Label(string.Format(
			" [loginState]\t{0}\n [deviceID]\t\t{1}\n [accountID]\t{2}\n [acctType]\t{3}",
			CAccount.state, m_sDeviceID ,CAccount.accountID,
			(CAccount.state == CAccount.eState.none ? "N/A" : CAccount.type.ToString())
		), gs1);
		GUILayout.Space(10f);
        
        //  Account-type selection
        GUILayout.BeginHorizontal(GUILayout.MinWidth(320f));
        	GUILayout.Space(5f);
        	// Each toggle shows whether its type is selected, and clicking it selects that type,
        	// so the three behave as a radio group. The other eType values cannot be chosen here.
        	if(GUILayout.Toggle(m_eAcctType == CAccount.eType.Name, " Name")) { m_eAcctType = CAccount.eType.Name; }
        	if(GUILayout.Toggle(m_eAcctType == CAccount.eType.DeviceID, " DeviceID")) { m_eAcctType = CAccount.eType.DeviceID; }
        	if(GUILayout.Toggle(m_eAcctType == CAccount.eType.PelvoNo, " PelvoNo")) { m_eAcctType = CAccount.eType.PelvoNo; }
        GUILayout.EndHorizontal();
    
        //  Login & TextField
        int labelWidth = 120;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Account:", GUILayout.MaxWidth(labelWidth));
        m_sAccount = GUILayout.TextField(m_sAccount);
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        GUILayout.Label("Password:", GUILayout.MaxWidth(labelWidth));
        m_sPassword = GUILayout.TextField(m_sPassword);
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        GUILayout.Label("Confirm Password:", GUILayout.MaxWidth(labelWidth));
        m_sPassword2 = GUILayout.TextField(m_sPassword2);
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        GUILayout.Label("Nickname:", GUILayout.MaxWidth(labelWidth));
        m_sNickname = GUILayout.TextField(m_sNickname);
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        GUILayout.Label("Email:", GUILayout.MaxWidth(labelWidth));
        m_sEmail= GUILayout.TextField(m_sEmail);
        GUILayout.EndHorizontal();

        GUILayout.Space(5f);
        // isLoggedIn is also false during authing and the other in-between states, so Login and
        // Register stay visible then. CAccount ignores them unless its state is none.
        if(!CAccount.isLoggedIn) {
            GUILayout.BeginHorizontal();
    		if(GUILayout.Button("Login", GUILayout.MaxWidth(150f))) {
    			if(m_eAcctType == CAccount.eType.DeviceID) {
					CAccount.Login(m_eAcctType, m_sDeviceID, m_sHash);
                }
    			else {
                    CAccount.Login(m_eAcctType, m_sAccount, m_sPassword);
                }
            }
    		GUILayout.Space(10f);
    		if(GUILayout.Button("Rgister", GUILayout.MaxWidth(150f))) {
    			// Arguments follow the order CAcctPelvoNo.Register reads. For Name and DeviceID,
    			// the default Register reports failure.
    			CAccount.Register(m_eAcctType, m_sAccount, m_sNickname, m_sPassword, m_sPassword2, m_sEmail);
    		}
    		GUILayout.EndHorizontal();
        }
		else if(GUILayout.Button("Logout", GUILayout.MaxWidth(150f))) {
			CAccount.Logout();
		}
		GUILayout.Space(20f);


		//  Result Label
		GUILayout.Label("Result:");
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, gs2, GUILayout.MaxHeight(300f));
        GUIContent content = new GUIContent(m_sbResult.ToString());
        GUILayout.Label(content);
        if(m_bScrollDirty) {
            m_bScrollDirty = false;
            // Setting y to the full text height, measured at the width the label was laid out
            // with, scrolls to the newest line.
            scrollPosition.y = gs2.CalcHeight(content, GUILayoutUtility.GetLastRect().width);
        }
		GUILayout.EndScrollView();
		GUILayout.Space(5f);
		// Setting Length to 0 empties the log without allocating a new builder.
		if(GUILayout.Button("Clear", GUILayout.MaxWidth(150f))) { m_sbResult.Length = 0; }
        
		GUILayout.EndArea();
    }
}
