/*
 * Turns server replies into client state and UI. Most handlers first stop their named timer on the
 * shared ServerTimeOutControler. They then update the player data held by UIPlayerManager, refresh
 * displays and fire public delegates that screens assign. One waiting page, kept in m_WaitingPage,
 * is created on demand under waitingPagePanel; handlers write progress text into it and remove it
 * when a request finishes. OnPlayerEnter sends seven tracked requests, and each reply sets a flag.
 * Once all seven are set, CheckPlayerEnterState loads card head textures behind a loading bar;
 * reaching 100 percent runs _PlayerReadyStep2, which routes to the tutorial, the main screen or
 * reconnect callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Player;
using Game.Login;
using GLib;
using GLib.Network;
using Game.Contact;

/// <summary>
/// Implements IGameAdptor so the network layer can deliver replies here. The static Instance holds
/// whatever outside code assigns through its setter, and OnRcvLoginResult calls back through it.
/// </summary>
public class ServerMsgReciver : MonoBehaviour, IGameAdptor
{

	/// <summary>
	/// Receives an UpdataAll SendMessage, with this GameObject as its argument, whenever displays
	/// are refreshed; DontRequireReceiver means a target without that method is not an error.
	/// </summary>
	public GameObject target;
	/// <summary>
	/// Prefab cloned by ShowWaitingPage. HideWaitingPage also requires this to be non-null, so with
	/// it unassigned no page is ever removed by HideWaitingPage.
	/// </summary>
	public GameObject waitingPage;
	/// <summary>
	/// Prefab that ShowPicWaitingPage clones into the same single m_WaitingPage slot.
	/// </summary>
	public GameObject picWaitingPage;
	/// <summary>
	/// Prefab carrying the LoadingBar that _PlayerReadyWork shows while textures load.
	/// </summary>
	public GameObject waitingLoadingPage;
	/// <summary>
	/// Seconds pushed into the controller's TimeOutSce; written by ActiveTimeOutControler,
	/// SetTimeOutSec and the LoadingTimeOut setter.
	/// </summary>
	float m_LoadingTimeOut = 30;

    /// <summary>
    /// Inspector value copied into m_LoadingTimeOut and the controller on the first Update after
    /// updateTimeOutSec becomes true.
    /// </summary>
    public float loadingTimeOut = 30;



	/// <summary>
	/// Forwards to UIPlayerManager.Instance, so handlers here change the same PlayerData object
	/// that other UI reads.
	/// </summary>
	public PlayerData SelfData{
		set{
			UIPlayerManager.Instance.SelfData = value;
		}
		get{
			return UIPlayerManager.Instance.SelfData;
		}
	}
	
	/// <summary>
	/// Forwards to UIPlayerManager.Instance in the same way as SelfData.
	/// </summary>
	public ActivityData ActivityData{
		set{
			UIPlayerManager.Instance.ActivityData = value;
		}
		get{
			return UIPlayerManager.Instance.ActivityData;
		}
	}
	
	/// <summary>
	/// Callback type with no arguments, shared by several completion notifications; assigning with
	/// = replaces any listener already set.
	/// </summary>
	public delegate void DataUpdateFinish();
	/// <summary>
	/// Fired after most successful data-changing replies. _PlayerReadyStep2 clears it after the
	/// login path, so a listener set for login runs at most once. If the tutorial-resume branch
	/// loads the main screen, it is cleared before it can run.
	/// </summary>
	public DataUpdateFinish OnDataUpdateFinish;
	public DataUpdateFinish OnFormCardGroupOK;
	public DataUpdateFinish OnBuyGachaFinish;
	/// <summary>
	/// Invoked from the InceptTask callback started in LoadUISceneSfx.
	/// </summary>
	public DataUpdateFinish OnLoadTableFinish;

    /// <summary>
    /// Invoked by OnCreateGRAccountMsg when the reply's errorcode is 0, after the promotion gift
    /// request has been sent.
    /// </summary>
    public GRAccountCreat.CallBackDelegate OnGRAccountCreate;
    public GRConnectPageController.CallBackDelegate OnCreateGRAccountError;




	public delegate void ServerTimeRequest(long time);
	/// <summary>
	/// Receives the time read from the reply, which is 0 when the field is missing or not positive;
	/// both cases are forwarded.
	/// </summary>
	public ServerTimeRequest OnGetServerTimeFinish;

	public delegate void FirstLogin();
	/// <summary>
	/// Invoked by OnCreatePlayer, and by _PlayerReadyStep2 when m_IsFirstLogin is set.
	/// </summary>
	public FirstLogin OnFirstLogin;

	public delegate void TimeOut();
	/// <summary>
	/// Runs from ActiveTimeOutFunction, the cancel button of the timeout box, after the waiting
	/// page is hidden and any logged-in account is logged out.
	/// </summary>
	public TimeOut OnTimeOutFunction;

	public delegate void IAPItemListResultDelegate(System.Collections.Generic.Dictionary<string, int> mapItemList);
	/// <summary>
	/// Receives the product map from OnIAPItemListResult, whether or not the map is empty.
	/// </summary>
	public IAPItemListResultDelegate OnIAPItemListResultFunction;

	public delegate void ReconnectEvent();
	/// <summary>
	/// Run once by _PlayerReadyStep2 when readiness completes while already on screen and
	/// ServerAssist reports a reconnect; it is then cleared.
	/// </summary>
	public ReconnectEvent AfterReconnect;

	public delegate void ExploreOKFunction(int expGet, int coinGet, System.Collections.Generic.List<Card> cardsGet, int catCoin, int m_EventID);
	/// <summary>
	/// Receives the exp, coins, cards, cat coins and event ID from an explore reply, after the
	/// cards' textures have loaded.
	/// </summary>
	public ExploreOKFunction OnExploreOK;
	public delegate void IAPHistoryCountRequestDele(int buyCount);
	/// <summary>
	/// Called with m_Count by both OnIAPItemListResult and OnIAPHistoryCountResult.
	/// </summary>
	public IAPHistoryCountRequestDele IAPHistoryCountRequestCallback;

	public delegate void UpdatePlayerBuyHistoryDele();
	/// <summary>
	/// Called only after a successful IAP verification has credited gold.
	/// </summary>
	public UpdatePlayerBuyHistoryDele UpdatePlayerBuyHistoryCallback;

	public delegate void PurchaseCard(ePurchaseProduct eErrorCode);
	/// <summary>
	/// Receives the decoded errorcode on success and failure alike. On success the local purchase
	/// work has already run by the time it fires.
	/// </summary>
	public PurchaseCard OnPurchaseCard;

	public delegate void GetInviteCode(int iErrorCode, string sInviteCode, int iInvitePlayerCounts);
	/// <summary>
	/// Called only when the reply's errorcode equals ErrorCode.OK; failures produce no callback.
	/// </summary>
	public GetInviteCode OnGetInviteCode;

	public delegate void EnterInviteCode(int iErrorCode);
	/// <summary>
	/// Receives the raw errorcode whatever its value.
	/// </summary>
	public EnterInviteCode OnEnterInviteCode;

	public delegate void ErrorInviteCode();
	public ErrorInviteCode OnErrorInviteCode;

	public delegate void ValidateInvitationCode(int iErrorCode);
	/// <summary>
	/// Receives the raw errorcode whatever its value.
	/// </summary>
	public ValidateInvitationCode OnValidateInvitationCode;

	public delegate void GetSocialRewardResult(int iErrorCode);
	/// <summary>
	/// Receives the raw errorcode whatever its value.
	/// </summary>
	public GetSocialRewardResult OnGetSocialRewardResult;

	/// <summary>
	/// Login readiness flags. _playerEnter marks that OnPlayerEnter started the sequence. The seven
	/// flags after it are cleared there and set by their reply handlers only while _playerEnter is
	/// true.
	/// </summary>
	bool _playerEnter;
	bool _combatLevel;
	bool _cardAlbum;
	bool _cardgroup;
	bool _stageID;
	bool _cardRecord;
	bool _activateActivities;
	bool _getBindInfo;

	/// <summary>
	/// Created with the component and exposed read-only through ContactSystem.
	/// </summary>
	CContactSystem m_ContactSystem = new CContactSystem();
	private bool m_IsPlayerLeave = false;
	/// <summary>
	/// Read by _PlayerReadyStep2 to choose the first-login branch, which resets it to false.
	/// </summary>
	private bool m_IsFirstLogin = false;

	/// <summary>
	/// The one live waiting page; null means none is shown. Both Show methods create a page only
	/// when this is null, so repeated calls do not stack pages.
	/// </summary>
	private GameObject m_WaitingPage;
	public CContactSystem ContactSystem{ 
		get{ 
			return m_ContactSystem; 
		} 
	}

    public GameObject WaitingPage{ 
		get{ 
			return m_WaitingPage; 
		} 
	}
	private static ServerMsgReciver instance;	
	public static ServerMsgReciver Instance 
	{
		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}
	}

	/// <summary>
	/// Changing this does not update the controller's TimeOutSce; only ActiveTimeOutControler and
	/// SetTimeOutSec push a value there.
	/// </summary>
	public float LoadingTimeOut
	{
		get{
			return m_LoadingTimeOut;
		}
		set{
			m_LoadingTimeOut = value;
		}
	}

	/// <summary>
	/// Must be supplied through ActiveTimeOutControler before replies arrive, because most handlers
	/// call EndTimeOutControler on it without a null check.
	/// </summary>
	private ServerTimeOutControler m_TimeOutControler;
	private bool m_ConnectState = false;
	public bool ConnectState{
		get{
			return m_ConnectState;
		}
		set{
			m_ConnectState = value;
		}
	}

	/// <summary>
	/// Set true by OnPlayerEnter and again at the end of _PlayerReadyStep2.
	/// </summary>
	bool m_PlayerState = false;
	public bool PlayerState{
		get{
			return m_PlayerState;
		}
		set{
			m_PlayerState = value;
		}
	}
	public ServerTimeOutControler TimeOutControler
	{
		get{
			return m_TimeOutControler;
		}
		set{
			m_TimeOutControler = value;
		}
	}
	void Start()
	{
	}

	/// <summary>
	/// m_uiMsgBoxRef is the prefab every message box is cloned from. The other three hold live
	/// boxes: the load-table and time-error boxes skip showing while one exists, and the timeout
	/// box destroys its predecessor.
	/// </summary>
	private GameObject m_uiMsgBoxRef;
	private GameObject m_LoadTableFailMsgBox;
	private GameObject m_TimeOutMsgBox;
	private GameObject m_TimErrorMsgBox;
    /// <summary>
    /// One-shot request flag: Update applies loadingTimeOut and then clears it.
    /// </summary>
    public bool updateTimeOutSec = false;

	/// <summary>
	/// Applies any pending timeout change, then drives ServerAssist's update from this component's
	/// frame loop.
	/// </summary>
	void Update()
	{
        if (updateTimeOutSec)
        {
            // Needs TimeOutControler to be set already, since SetTimeOutSec writes to it directly.
            SetTimeOutSec();
            updateTimeOutSec = false;
        }

        if (ServerAssist.Instance != null) {
			ServerAssist.Instance.Update();
		}
	}

    /// <summary>
    /// Entry point after tables load: starts the coroutine that loads UI sound effects and ends by
    /// invoking OnLoadTableFinish.
    /// </summary>
    public void LoadTableFinish() {
        StartCoroutine(LoadUISceneSfx());
    }

    IEnumerator LoadUISceneSfx() {
        // Copies the sound names into a new list so the task gets its own list, not UISFXLoader's.
        List<string> sfx = new List<string>();
        sfx.AddRange(UISFXLoader.sfxName);

        // Waits one frame before starting the load task.
        yield return null;
        // The index argument is ignored; OnLoadTableFinish is invoked each time InceptTask calls
        // this callback.
        AssetModel.Instance.InceptTask(sfx, (index) => {
            if (OnLoadTableFinish != null)
                OnLoadTableFinish();
        });
    }

	/// <summary>
	/// Must run before any Show…MsgBox method, because they all clone m_uiMsgBoxRef.
	/// </summary>
	public void RegisterUIMessageBox(GameObject uiMsgBox)
	{
		m_uiMsgBoxRef = uiMsgBox;
	}

	/// <summary>
	/// Wires the controller's two timeout paths. A request timeout only rewrites the waiting page
	/// text. A connection timeout opens the retry/cancel box. It also pushes loadingTime into
	/// TimeOutSce.
	/// </summary>
	public void ActiveTimeOutControler(ServerTimeOutControler controler, float loadingTime)
	{
		TimeOutControler = controler;
		TimeOutControler.TimeOutFunction = OnTimeOut;
		TimeOutControler.ConnectionTimeOutFunction = OnConnectionTimeOut;
		m_LoadingTimeOut = loadingTime;
        TimeOutControler.TimeOutSce = m_LoadingTimeOut;
    }

    void SetTimeOutSec()
    {
        m_LoadingTimeOut = loadingTimeOut;
        TimeOutControler.TimeOutSce = m_LoadingTimeOut;
    }

	void OnTimeOut()
	{
		DisplayTimeOutMsgInWaitingPage();
	}

	void OnConnectionTimeOut()
	{
		ShowTimeOutMsgBox();
	}

	/// <summary>
	/// Disposes the web request manager and ServerAssist, then clears object references through
	/// MRelease.
	/// </summary>
	public void OnDestroy()
	{
		CWebRequestManager.Instance.Dispose();
		ServerAssist.Instance.Dispose();
        MRelease.ClearAllObjectPoint(this);
    }

	/// <summary>
	/// Same teardown as OnDestroy without the MRelease step; OnRcvLoginResult uses it when login
	/// fails.
	/// </summary>
	public void OnDisconnect()
	{
		CWebRequestManager.Instance.Dispose();
		ServerAssist.Instance.Dispose();

	}

	public void ShowNeworkErrorMsg()
	{
	}

	/// <summary>
	/// Destroys any earlier timeout box and the waiting page first. Destroy takes effect at the end
	/// of the frame, after which Unity's null comparison treats m_WaitingPage as null, so a later
	/// Show call can create a fresh page.
	/// </summary>
	public void ShowTimeOutMsgBox()
	{
		Destroy(m_TimeOutMsgBox);
		if(m_WaitingPage != null)
		{
			Destroy(m_WaitingPage);
		}
		UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
		messageInf.title = StaticData.Instance.FindString(904);
		string errorStr = StaticData.Instance.FindString(906);
		messageInf.inforation = errorStr;
		messageInf.chechInfo = string.Empty;
		messageInf.isSingle = false;
		messageInf.okBthstring =  StaticData.Instance.FindString(908);
		messageInf.cancelBtnstring = StaticData.Instance.FindString(909);
		// Parented to waitingPagePanel and placed at z -500, the same depth as the waiting page.
		m_TimeOutMsgBox = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef);
		m_TimeOutMsgBox.transform.localPosition = new Vector3 (0,0,-500);
		UIMessageBox messageBox = m_TimeOutMsgBox.GetComponent<UIMessageBox>();
		// OK resends the timed-out message through ServerAssist. Cancel runs
		// ActiveTimeOutFunction, which hides the page, logs out and notifies OnTimeOutFunction.
		messageBox.OKFunction = ServerAssist.Instance.ResentTimeOutMsg;
		messageBox.CancelFunction = ActiveTimeOutFunction;
		messageBox.ShowMesageBox(messageInf);
	}

	/// <summary>
	/// Shows at most one live box; its single button calls ServerAssist.ReLoadStaticData. Its
	/// strings come from FindStringOffline.
	/// </summary>
	public void ShowLoadTableFailMsgBox()
	{
		if(m_LoadTableFailMsgBox != null)
			return;
		UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
		messageInf.title = StaticData.Instance.FindStringOffline(4);
		string errorStr = StaticData.Instance.FindStringOffline(6);
		messageInf.inforation = errorStr;
		messageInf.chechInfo = string.Empty;
		messageInf.isSingle = true;
		messageInf.singleBthstring = StaticData.Instance.FindStringOffline(8);
		m_LoadTableFailMsgBox = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef);
		m_LoadTableFailMsgBox.transform.localPosition = new Vector3 (0,0,-500);
		UIMessageBox messageBox = m_LoadTableFailMsgBox.GetComponent<UIMessageBox>();
		messageBox.SingleBtnFunction = ServerAssist.Instance.ReLoadStaticData;
		messageBox.ShowMesageBox(messageInf);
	}

	/// <summary>
	/// Hides the waiting page, then shows a box with one button and no button callback. The box is
	/// not tracked, so several can be open at once.
	/// </summary>
	public void ShowErrorMsgBox(string errorStr)
	{
		if(m_WaitingPage != null)
		{
			HideWaitingPage();
		}
		UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
		messageInf.title = StaticData.Instance.FindString(904);
		messageInf.inforation = errorStr;
		messageInf.chechInfo = string.Empty;
		messageInf.isSingle = true;
		messageInf.singleBthstring =  StaticData.Instance.FindString(907);
		GameObject errorMsg = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef);
		errorMsg.transform.localPosition = new Vector3 (0,0,-500);
		UIMessageBox messageBox = errorMsg.GetComponent<UIMessageBox>();
		messageBox.ShowMesageBox(messageInf);
	}

	/// <summary>
	/// Skipped while a time-error box or a timeout box is live. The single button calls
	/// UIPlayerManager.CheckSystemTime.
	/// </summary>
	public void ShowTimeErrorMsgBox()
	{
		if(m_TimErrorMsgBox != null)
			return;
		if(m_TimeOutMsgBox != null)
			return;
		if(m_WaitingPage != null)
		{
			HideWaitingPage();
		}
		UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
		messageInf.title = StaticData.Instance.FindString(533);
		string errorStr = StaticData.Instance.FindString(534);
		messageInf.inforation = errorStr;
		messageInf.chechInfo = string.Empty;
		messageInf.isSingle = true;
		messageInf.singleBthstring =  StaticData.Instance.FindString(101);
		m_TimErrorMsgBox = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef);
		m_TimErrorMsgBox.transform.localPosition = new Vector3 (0,0,-500);
		UIMessageBox messageBox = m_TimErrorMsgBox.GetComponent<UIMessageBox>();
		messageBox.SingleBtnFunction = UIPlayerManager.Instance.CheckSystemTime;
		messageBox.ShowMesageBox(messageInf);
	}

	/// <summary>
	/// Does nothing when no waiting page is shown. Otherwise it keeps the page open and changes its
	/// text, passing an empty first string and a string-table entry.
	/// </summary>
	public void DisplayTimeOutMsgInWaitingPage()
	{
		if(m_WaitingPage != null)
		{
			string iniStr = string.Empty;
			string timeOutStr = StaticData.Instance.FindString(961);
			m_WaitingPage.GetComponent<WaitingPage>().ChangeWaitingPageInfo(iniStr, timeOutStr);
		}
	}
	
	/// <summary>
	/// Cancel path of the timeout box. The Daemon instance is checked before the static isLoggedIn
	/// flag is read.
	/// </summary>
	void ActiveTimeOutFunction()
	{
		if(m_WaitingPage != null)
		{
			HideWaitingPage();	
		}
		if(Daemon<CAccount>.Instance != null && CAccount.isLoggedIn)
			CAccount.Logout();

		if(OnTimeOutFunction != null)
		{
			OnTimeOutFunction();
		}
	}
	/// <summary>
	/// Parent for every waiting page, loading page and message box created here.
	/// </summary>
	public GameObject waitingPagePanel;
	/// <summary>
	/// Clones the picture prefab only when it is assigned and no page is live. The page is created
	/// inactive and activated by WaitingPageEnable.
	/// </summary>
	public void ShowPicWaitingPage()
	{
		if(picWaitingPage != null && m_WaitingPage == null)
        {
            m_WaitingPage = NGUITools.AddChild(waitingPagePanel, picWaitingPage);
            NGUITools.SetActive(m_WaitingPage, false);
            StartCoroutine(WaitingPageEnable());
        }
	}
	/// <summary>
	/// Same as ShowPicWaitingPage, using the plain waitingPage prefab.
	/// </summary>
	public void ShowWaitingPage()
	{
		if(waitingPage != null && m_WaitingPage == null)
		{
			m_WaitingPage = NGUITools.AddChild(waitingPagePanel, waitingPage);
            NGUITools.SetActive(m_WaitingPage, false);
            StartCoroutine(WaitingPageEnable());
        }
	}
    /// <summary>
    /// Shows the page immediately but keeps its tweenObject hidden for one second. A reply that
    /// hides the page within that second means the animation is never seen.
    /// </summary>
    IEnumerator WaitingPageEnable() {
        NGUITools.SetActive(m_WaitingPage, true);
        m_WaitingPage.transform.localPosition = new Vector3(0, 0, -500);
        m_WaitingPage.GetComponent<WaitingPage>().ShowWaitingPage();
        NGUITools.SetActive(m_WaitingPage.GetComponent<WaitingPage>().tweenObject, false);

        yield return new WaitForSeconds(1f);
        // The page may have been destroyed or released during the wait; Unity's implicit bool on
        // the object is false in both cases.
        if(m_WaitingPage)
            NGUITools.SetActive(m_WaitingPage.GetComponent<WaitingPage>().tweenObject, true);
    }

	/// <summary>
	/// Lets the WaitingPage component remove itself, then drops the reference so the Show methods
	/// can create a new one.
	/// </summary>
	public void HideWaitingPage()
	{
		if(waitingPage != null && m_WaitingPage != null)
		{
			m_WaitingPage.GetComponent<WaitingPage>().RemoveWaitingPage();
			m_WaitingPage = null;
			Debug.Log("Hide Waiting Page");
		}
	}



	/// <summary>
	/// Login fails if the reply has no JSON body or its errorcode is not the OK value; a missing
	/// errorcode reads as -1. Failure hides the page and tears the connection down. Success asks
	/// ServerAssist for the player.
	/// </summary>
	public void OnRcvLoginResult(CWebServiceResult rslt)
	{
		// The string selects which pending request's timer stops; each handler passes its own key.
		m_TimeOutControler.EndTimeOutControler("LoginIn");
		bool bLoginFail = true;
		if (rslt.jsonObject != null && !rslt.jsonObject.IsNull())
		{
			GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
			int errorcode =  read.ReadInteger("errorcode", -1);
			if (errorcode != (int)Zalrivio.Server.ELoginResult.eGAME_LOGIN_RESULT_OK)
			{
				GUtDebug.Print(read.ReadString("msg", "unknown"), DebugLevel.Error);
			}
			else
			{
				bLoginFail = false;
				GUtDebug.Print(read.ReadString("msg", "unknown"), DebugLevel.Normal);
				ServerAssist.Instance.GetPlayer();
			}
		}
		if(bLoginFail)
		{
			Instance.HideWaitingPage();
			Instance.OnDisconnect();
		}
	}
	
	/// <summary>
	/// Starts login readiness. It resets the flags, gives UIPlayerManager fresh data objects and
	/// sends the seven tracked requests. It also sends mail, invite-reward, contact and mailbox
	/// syncs, which set no flag.
	/// </summary>
	public void OnPlayerEnter()
	{
		m_TimeOutControler.EndTimeOutControler("PlayerEnter");
		_playerEnter = true;
		_combatLevel = false;
		_cardAlbum = false;
		_cardgroup = false;
		_stageID = false;
		_cardRecord = false;
		_activateActivities = false;
		_getBindInfo = false;
        
		// Replaced before the requests go out, so no data from an earlier session remains in
		// UIPlayerManager.
		if (UIPlayerManager.Instance != null) {
			UIPlayerManager.Instance.SelfData = new PlayerData();
			UIPlayerManager.Instance.ActivityData = new ActivityData();
		}
		
		ServerAssist.Instance.SendGetCardAlbumMsg();
		ServerAssist.Instance.SendGetCombatLevelMsg();
		ServerAssist.Instance.SendGetCardGroupMsg();
		ServerAssist.Instance.SendGetStageAchievementsMsg();
		ServerAssist.Instance.SendGetCardRecordsResultMsg();
		ServerAssist.Instance.SendGetActivateActivitiesMsg();

		// The bind-info request is the seventh tracked one; OnGetBindInfoMsg sets its flag.
		ServerAssist.Instance.SendGetBindInfoMsg();

		// The replies to these requests do not take part in CheckPlayerEnterState.
		ServerAssist.Instance.SendGetSystemMailMsg();
		ServerAssist.Instance.SendCheckInviteCodeRewardMsg();

		CGameContactManager.Instance.SyncData();

		CGameMailBox.Instance.SendSyncRequest();

		if(m_WaitingPage != null)
		{
			TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
			WaitingPageText.SetValue("Player Enter");
		}
        m_PlayerState = true;
    }
	
	/// <summary>
	/// Sets _combatLevel only during login readiness. A null level is allowed and only changes the
	/// log line.
	/// </summary>
	public void OnRcvLevelInstanceResult(GDsMsg pMsg, GDsStub pStub)
	{
		m_TimeOutControler.EndTimeOutControler("GetCombatLevel");
		GetLevelInstanceResultMsg result = (GetLevelInstanceResultMsg)pMsg;
		Game.Level level = result.m_Level;
		if(m_WaitingPage != null)
		{
			TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
			WaitingPageText.SetValue("Get Combat Level");
		}
		if(level != null)
			Debug.Log("Get Combat Level, level ID :" + level.m_InfoID);
		else
			Debug.Log("Get Combat Level");
		if(_playerEnter)
		{
			_combatLevel = true;
			CheckPlayerEnterState();
		}

	}
	/// <summary>
	/// OK stores the level in MissionResult and refreshes the display. AlreadyIn only writes the
	/// result onto the page, and any other result is only logged. The waiting page stays open on
	/// every path.
	/// </summary>
	public void OnRcvEnterLevelResultMsg(GDsMsg pMsg, GDsStub pStub)
	{
		m_TimeOutControler.EndTimeOutControler("EnterLevel");
		EnterLevelResultMsg result = (EnterLevelResultMsg)pMsg;
		Debug.Log(result.m_Result);
		TextValueController WaitingPageText = null;
		if(m_WaitingPage != null)
			WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
		if(result.m_Result == eEnterLevelResult.OK)
		{
			UIPlayerManager.Instance.MissionResult = result.m_Level;
			UpdatePlayerDataDisplay();
			if(OnDataUpdateFinish != null)
				OnDataUpdateFinish();
		}else if(result.m_Result == eEnterLevelResult.AlreadyIn)
		{
			if(WaitingPageText != null)
			{
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
	}

	/// <summary>
	/// OK hands off to LeaveLevelWork. Any other result is written onto the waiting page, which
	/// stays open.
	/// </summary>
	public void OnRcvLeaveLevelResultMsg(GDsMsg pMsg, GDsStub pStub)
	{
		m_TimeOutControler.EndTimeOutControler("LeaveLevel");
		LeaveLevelResultMsg result = (LeaveLevelResultMsg)pMsg;
		if(result.m_Result == eLeaveLevelResult.OK)
		{
			StartCoroutine(LeaveLevelWork(result));
		}else
		{
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue("Leave Level, Result :" + result.m_Result);
			}
		}
	}
	
	/// <summary>
	/// Builds one texture key per returned card, equal to head ID plus one as a string: head ID 7
	/// gives "8". It waits for those textures before firing completion, refreshing data and hiding
	/// the page.
	/// </summary>
	IEnumerator LeaveLevelWork (LeaveLevelResultMsg result)
	{
		List<string> bodyTexture = new List<string>();
		foreach(Card card in result.m_CardList)
		{
			bodyTexture.Add((card.Info.m_DisplayData.m_HeadID+1).ToString());
		}
		yield return StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTexture(bodyTexture));
		if(OnDataUpdateFinish != null)
		{
			OnDataUpdateFinish();
		}
		UIPlayerManager.Instance.UpdatePlayerData();
		UpdatePlayerDataDisplay();
		HideWaitingPage();
	}
	
	/// <summary>
	/// Proceeds only when the server's total equals the local album dictionary's count. For
	/// example, a server total of 120 against 119 local cards writes the mismatch text and leaves
	/// _cardAlbum false, so login readiness cannot complete from this reply.
	/// </summary>
	public void OnRcvGetCardAlbumResultMsg(GDsMsg pMsg, GDsStub pStub)
	{
		m_TimeOutControler.EndTimeOutControler("GetCardAlbum");
		GetCardAlbumResultMsg result = (GetCardAlbumResultMsg)pMsg;
        Dictionary<string, Card> playCardRef = UIPlayerManager.Instance.SelfData.CardAlbum;



		int serverCardTotal = (int)result.m_Total ;
		int clientCardTotal = playCardRef.Values.Count;

		if (serverCardTotal == clientCardTotal) {

			UIPlayerManager.Instance.UpdatePlayerData();
			if (m_WaitingPage != null) {
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController> ();
				WaitingPageText.SetValue ("Get Card Album, Album Size :" + UIPlayerManager.Instance.CardList.Count);
			}
			// Outside login readiness, a matching count is treated as a standalone refresh: hide
			// the page and fire OnDataUpdateFinish.
			if (_playerEnter == false) {
				HideWaitingPage ();
				if (OnDataUpdateFinish != null) {
					OnDataUpdateFinish ();
				}
			} else {
				_cardAlbum = true;
				CheckPlayerEnterState ();
			}
		}
		else{
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue("card count not right");
			}
		}
	}

	/// <summary>
	/// Only reloads player data through UIPlayerManager; the message itself is not read.
	/// </summary>
	public void OnAddCards(GDsMsg pMsg, GDsStub pStub)
	{
		UIPlayerManager.Instance.UpdatePlayerData();
	}

	/// <summary>
	/// Only reloads player data through UIPlayerManager; the message itself is not read.
	/// </summary>
	public void OnRemoveCards(GDsMsg pMsg, GDsStub pStub)
	{
		UIPlayerManager.Instance.UpdatePlayerData();
	}

	/// <summary>
	/// On OK, OnFormCardGroupOK runs before UpdatePlayerData and before the page is hidden. On
	/// failure the result text stays on the page.
	/// </summary>
	public void OnRcvFormCardGroupResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("FormCardGroup");
		FormCardGroupResultMsg result = (FormCardGroupResultMsg)msg;
		Debug.Log ("OnRcvFormCardGroupResultMsg");
		Debug.Log(result.m_Result);
		if(result.m_Result == eFormCardGroupResult.OK)
		{
			if(OnFormCardGroupOK != null)
			{
				OnFormCardGroupOK();
			}
			UIPlayerManager.Instance.UpdatePlayerData();
			HideWaitingPage();
		}else
		{
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
	}

	/// <summary>
	/// On OK the sale price is added locally: 500 silver plus a sale price of 120 gives 620. The
	/// display is refreshed before UpdatePlayerData runs.
	/// </summary>
	public void OnRcvSaleCardsResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("SaleCards");
		SaleCardsResultMsg result = (SaleCardsResultMsg)msg;
		if(result.m_Result == eSaleCardResult.OK)
		{
			Debug.Log("Sale Card OK!");
			//Update SilverCoin display
			UIPlayerManager.Instance.SelfData.SilverCoin = UIPlayerManager.Instance.SelfData.SilverCoin + result.m_TotalSalePrice;
			UpdatePlayerDataDisplay();
			//Update Player data
			UIPlayerManager.Instance.UpdatePlayerData();
			Debug.Log(result.m_TotalSalePrice);
			if(OnDataUpdateFinish != null)
				OnDataUpdateFinish();
			HideWaitingPage();
		}else
		{
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
	}

	/// <summary>
	/// Does not read the message; the logged group size comes from SelfData. Outside login
	/// readiness it ends the request; during readiness it sets _cardgroup.
	/// </summary>
	public void OnRcvGetCardGroupResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("GetCardGroup");
		Debug.Log("Get Card Group:" + UIPlayerManager.Instance.SelfData.CardGroup.Count);
		Debug.Log("Group Member Count:" + UIPlayerManager.Instance.SelfData.CardGroup.Count);
		if(m_WaitingPage != null)
		{
			TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
			WaitingPageText.SetValue("Get Card Group OK");
		}
		if(_playerEnter == false)
		{
			HideWaitingPage();
			if(OnDataUpdateFinish != null)
				OnDataUpdateFinish();
		}else
		{
			_cardgroup = true;
			CheckPlayerEnterState ();
		}
	}
	/// <summary>
	/// Requires all seven flags. It is called after each flag is set, so the texture load starts
	/// when the last reply arrives, in whatever order they came.
	/// </summary>
	void CheckPlayerEnterState()
	{
		if(_combatLevel == true && _cardgroup == true && _cardAlbum == true && _stageID == true && 
		   _cardRecord == true && _activateActivities == true && _getBindInfo == true)
		{
			StartCoroutine(_PlayerReadyWork());
		}
	}
	LoadingBar _waitingLoadingBar;
	public delegate void addLoadingBar(float per);
	/// <summary>
	/// One-shot action run when the bar reaches 100 percent; _PlayerReadyWork sets it to
	/// _PlayerReadyStep2.
	/// </summary>
	System.Action mLoadingBarFinish;
	/// <summary>
	/// per is a percentage. The label truncates it, so 57.8 shows "Loading 57 %". At 100 or more
	/// the finish action runs once and is cleared, so later calls at 100 do not repeat it.
	/// </summary>
	public void AddLoardingBarValue(float per)
	{
		if(_waitingLoadingBar != null)
		{
			_waitingLoadingBar.SetBarValue(per);
            int v = (int)per;
            _waitingLoadingBar.Setword("Loading " + v.ToString() + " %");
		}

        if (per >= 100f && mLoadingBarFinish != null) {
            mLoadingBarFinish();
            mLoadingBarFinish = null;
        }
	}

	/// <summary>
	/// Collects texture keys: every card in the player's records first, then cards from photo info
	/// list 1 and cards whose function is Rankup, each skipped if its key is already present. It
	/// then creates the loading page and loads with progress reported to AddLoardingBarValue.
	/// </summary>
	IEnumerator _PlayerReadyWork()
	{
		List<string> bodyTextures = new List<string>();
	
		foreach(int cardID in UIPlayerManager.Instance.SelfData.CardRecords.Keys)
		{
			CardInfo cardInfo = StaticData.Instance.FindCardInfo(cardID);
			bodyTextures.Add((cardInfo.m_DisplayData.m_HeadID+1).ToString());
		}

        List<ShowPhotoInfo> infos = StaticData.Instance.GetPhotoInfoList(1);
        foreach(ShowPhotoInfo info in infos)
        {
            CardInfo cardInfo = StaticData.Instance.FindCardInfo(info.m_CardInfoID);
            if(bodyTextures.IndexOf((cardInfo.m_DisplayData.m_HeadID+1).ToString()) == -1)
                bodyTextures.Add((cardInfo.m_DisplayData.m_HeadID+1).ToString());
        }

        List<int> cids = StaticData.Instance.GetCardInfoIDList();
        foreach (int cid in cids)
        {
            CardInfo cardInfo = StaticData.Instance.FindCardInfo(cid);
            if (cardInfo.m_Function == eCardFunction.Rankup)
            {
                if (bodyTextures.IndexOf((cardInfo.m_DisplayData.m_HeadID + 1).ToString()) == -1)
                    bodyTextures.Add((cardInfo.m_DisplayData.m_HeadID + 1).ToString());
            }
        }




		GameObject _waitingLoadingPage = NGUITools.AddChild(waitingPagePanel, waitingLoadingPage);
		_waitingLoadingBar = _waitingLoadingPage.GetComponent<LoadingBar>();
		_waitingLoadingPage.transform.localPosition = new Vector3 (0,-40,-660);

        // Set before loading starts, so progress reaching 100 percent triggers step two.
        mLoadingBarFinish = _PlayerReadyStep2;

		_waitingLoadingPage.transform.localPosition = new Vector3 (0,-40,-660);

        yield return StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTextureLoadingBar(bodyTextures, AddLoardingBarValue));
	}

    /// <summary>
    /// Clears _playerEnter, so later replies of the tracked kinds act as ordinary refreshes. It
    /// then requests server time. The AlreadyInScreen check separates the initial login from a
    /// readiness pass run while already on screen.
    /// </summary>
    void _PlayerReadyStep2() {
        _playerEnter = false;
        if (target != null) {
            target.SendMessage("UpdataAll", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
        UIPlayerManager.Instance.RequestServerTime();
        if (UIPlayerManager.Instance.AlreadyInScreen == false) {
            // First login: adds the tutorial object, fires OnFirstLogin and hides the page.
            if (m_IsFirstLogin) {
                m_IsFirstLogin = false;
                UIPlayerManager.Instance.AddNewPlayerTeachingObject();
                if (OnFirstLogin != null) {
                    OnFirstLogin();
                }
                HideWaitingPage();
            }
            else {
                // Tutorial state is kept in PlayerPrefs under keys made of AccountStr plus a
                // suffix; for account A these are ANewPlayer, ANewPlayerLevel, AStage and APart.
                // Without the NewPlayer key, the tutorial references are cleared instead.
                if (PlayerPrefs.HasKey(UIPlayerManager.Instance.AccountStr + "NewPlayer")) {
                    // Resumes the tutorial only when the flag is 1, the saved level equals the
                    // current level and that level is at most 4. A saved level of 3 with current
                    // level 3 resumes; current level 5 does not.
                    if (PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "NewPlayer") == 1 && (PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "NewPlayerLevel") == (UIPlayerManager.Instance.SelfData.Level))
                         && UIPlayerManager.Instance.SelfData.Level <= 4) {
                        UIPlayerManager.Instance.NewPlayer = true;
                        UIPlayerManager.Instance.AddNewPlayerTeachingObject();
                        NewPlayerTeaching.Instance.RecoverRecordState(PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "Stage"),
                            PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "Part"));
                        // With IsWithGR set, the main screen loads unless the stage is 4.
                        // Otherwise it loads unless the stage is 3 at part 2 or later: stage 3
                        // part 1 loads it, stage 3 part 2 does not. Loading it also drops
                        // OnDataUpdateFinish, so that listener is skipped.
                        if (UIPlayerManager.Instance.IsWithGR) {
                            if (NewPlayerTeaching.Instance.CurrentStage != 4) {
                                UIManager.Instance.LoadMainScreen();
                                OnDataUpdateFinish = null;
                            }
                        }
                        else {
                            if (NewPlayerTeaching.Instance.CurrentStage != 3 || NewPlayerTeaching.Instance.CurrentPart < 2) {
                                UIManager.Instance.LoadMainScreen();
                                OnDataUpdateFinish = null;
                            }
                        }
                    }
                }
                else {
                    UIPlayerManager.Instance.ClearUpNewPlayerReference();
                }
                HideWaitingPage();
            }
            if (OnDataUpdateFinish != null) {
                OnDataUpdateFinish();
            }
            OnDataUpdateFinish = null;
        }
        else {
            // Already on screen: only a reconnect triggers a callback, and AfterReconnect is
            // cleared after running so it fires once.
            if (ServerAssist.Instance.ReconnectState) {
                if (AfterReconnect != null) {
                    AfterReconnect();
                }
                AfterReconnect = null;
            }
        }

        // Removes the loading page created in _PlayerReadyWork and marks the player state ready.
        if (_waitingLoadingBar.gameObject != null) {
            Destroy(_waitingLoadingBar.gameObject);
            _waitingLoadingBar = null;
        }
        m_PlayerState = true;
    }

	/// <summary>
	/// OK defers to RankUpWork. Any other result is written onto the waiting page, which stays
	/// open.
	/// </summary>
	public void OnRcvCardRankupResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("RankUp");
		CardRankupResultMsg result = (CardRankupResultMsg)msg;
		Debug.Log(result.m_Result);
		if(result.m_Result == eCardRankupResult.OK)
		{
			StartCoroutine(RankUpWork(result));
		}else
		{
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
		Debug.Log("OnRcvCardRankupResultMsg");
	}

	/// <summary>
	/// Loads the ranked-up card's texture first, then deducts m_Charge from silver. RankUpCard is
	/// stored before OnDataUpdateFinish, so the listener can read the new card.
	/// </summary>
	IEnumerator RankUpWork(CardRankupResultMsg result)
	{
		List<string> bodytexture = new List<string>();
		bodytexture.Add((result.m_RanupkCard.Info.m_DisplayData.m_HeadID+1).ToString());
		yield return StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTextureInceptTask(bodytexture));
		UIPlayerManager.Instance.SelfData.SilverCoin = UIPlayerManager.Instance.SelfData.SilverCoin - result.m_Charge;		
		UpdatePlayerDataDisplay();
		if(target != null)
		{
			target.SendMessage("UpdataAll", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		UIPlayerManager.Instance.UpdatePlayerData();
		UIPlayerManager.Instance.RankUpCard = result.m_RanupkCard;
		if(OnDataUpdateFinish != null)
			OnDataUpdateFinish();
		HideWaitingPage();
	}

	/// <summary>
	/// On OK, deducts m_Charge locally and stores FedCard and FedCardExpRatio before notifying
	/// target and listeners, so they can read them.
	/// </summary>
	public void OnRcvFeedCardResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("FeedCard");
		FeedCardResultMsg result = (FeedCardResultMsg)msg;
		Debug.Log("OnRcvFeedCardResultMsg, Result:" + result.m_Result);
		if(result.m_Result == eFeedCardResult.OK)
		{
			UIPlayerManager.Instance.SelfData.SilverCoin = UIPlayerManager.Instance.SelfData.SilverCoin - result.m_Charge;
			UpdatePlayerDataDisplay();
			UIPlayerManager.Instance.FedCard = result.m_FedCard;
			UIPlayerManager.Instance.FedCardExpRatio = result.m_ExpRatio;
			if(target != null)
			{
				target.SendMessage("UpdataAll", this.gameObject, SendMessageOptions.DontRequireReceiver);
			}
			UIPlayerManager.Instance.UpdatePlayerData();
			if(OnDataUpdateFinish != null)
				OnDataUpdateFinish();
			HideWaitingPage();
		}else
		{
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
	}
	
	/// <summary>
	/// Currency is deducted locally from static-data prices, not from an amount in the reply.
	/// </summary>
	public void OnRcvBuyGachaResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("BuyGacha");
		BuyGachaResultMsg result = (BuyGachaResultMsg)msg;
		if(result.m_Result == eBuyGachaResult.OK)
		{
			UIPlayerManager.Instance.GachaCard = result.m_CardList;
			// More than one returned card is billed as a ten-pull: 10 cards give cardcount 10, and
			// a single card gives 1.
			int cardcount = UIPlayerManager.Instance.GachaCard.Count>1 ? 10 : 1;
			int charge = 0;
			if(result.m_GachaType == (int)GachaType.Friend)
			{
				StaticData.Instance.GetFreeGachaCharge(ref charge);
				// Friend gacha scales the single price: a charge of 200 with 10 cards removes 2000
				// friendship.
				UIPlayerManager.Instance.SelfData.FriendshipValue = UIPlayerManager.Instance.SelfData.FriendshipValue - charge*cardcount;
			}else if(result.m_GachaType == (int)GachaType.Gold)
			{
				int charge10 = 0;
				StaticData.Instance.GetGoldGachaCharge(ref charge,ref charge10);
				// Gold and GR gacha use a fixed ten-pull price instead of multiplying the single
				// price.
				int totalpaycharge = cardcount > 1 ? charge10 : charge;
				UIPlayerManager.Instance.SelfData.GoldCoin = UIPlayerManager.Instance.SelfData.GoldCoin - totalpaycharge;
			}else if(result.m_GachaType == (int)GachaType.GR)
			{
				int charge10 = 0;
				StaticData.Instance.GetGRGachaCharge(ref charge,ref charge10);
				int totalpaycharge = cardcount > 1 ? charge10 : charge;
				UIPlayerManager.Instance.SelfData.CatCoin = UIPlayerManager.Instance.SelfData.CatCoin - totalpaycharge;
			}
			StartCoroutine(BuyGachaWork());
		}else
		{
			Debug.Log(result.m_Result.ToString());
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
		
		Debug.Log("OnRcvBuyGachaResultMsg");
	}
	
	/// <summary>
	/// Waits for the textures of the gacha cards, then refreshes and fires OnBuyGachaFinish before
	/// UpdatePlayerData and hiding the page.
	/// </summary>
	IEnumerator BuyGachaWork()
	{
		List<string> bodyTexture = new List<string>();
		foreach(Card card in UIPlayerManager.Instance.GachaCard)
		{
			bodyTexture.Add((card.Info.m_DisplayData.m_HeadID+1).ToString());
		}
		yield return StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTextureInceptTask(bodyTexture));
		UpdatePlayerDataDisplay();
		if(OnBuyGachaFinish != null)
		{
			OnBuyGachaFinish();
		}
		if(target != null)
		{
			target.SendMessage("UpdataAll", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		UIPlayerManager.Instance.UpdatePlayerData();
		HideWaitingPage();
	}
	
	/// <summary>
	/// Sets _stageID only during login readiness; the page text is updated in every case.
	/// </summary>
	public void OnRcvGetLevelRecordsResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("GetStageAchievements");
		if(_playerEnter)
		{
			_stageID = true;
			CheckPlayerEnterState();
		}
		if(m_WaitingPage != null)
		{
			TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
			WaitingPageText.SetValue("Get Stage Achievements OK");
		}
		Debug.Log("GetStageAchievements");
	}
	
	public void OnRevUpdateActivitiesMsg(GDsMsg msg, GDsStub stub)
	{
	}
    
	/// <summary>
	/// Sets _activateActivities only during login readiness. Unlike the other handlers, it checks
	/// for a TextValueController before writing.
	/// </summary>
	public void OnRevActivateActivitiesMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("GetActivateActivities");
		if(_playerEnter)
		{
			_activateActivities = true;
			CheckPlayerEnterState();
		}
		if(m_WaitingPage != null)
		{
			TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
			if(WaitingPageText != null)
				WaitingPageText.SetValue("Activate Activities OK");
		}
		Debug.Log("ActivateActivities");
	}
	
	/// <summary>
	/// On OK, applies the product locally and then deducts m_Price gold for every type, Revive
	/// included. The waiting page is hidden whether or not the purchase succeeded.
	/// </summary>
	public void OnRcvPurchaseProductResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("PurchaseProduct");
		PurchaseProductResultMsg result = (PurchaseProductResultMsg)msg;
		if(result.m_Result == ePurchaseProduct.OK)
		{
			if(result.m_Type == eProductType.ExtendCardCapacity)
			{
				UIPlayerManager.Instance.SelfData.CardCapacityExtension = UIPlayerManager.Instance.SelfData.CardCapacityExtension + 1;
			}else if(result.m_Type == eProductType.ExtendFriendCapacity)
			{
				UIPlayerManager.Instance.SelfData.FriendNumExtension = UIPlayerManager.Instance.SelfData.FriendNumExtension + 1;
			}else if(result.m_Type == eProductType.RecoverAllStamina)
			{
				// Refills stamina to MaxStamina and stamps it with the current UTC time as Unix
				// time.
				UIPlayerManager.Instance.SelfData.ResetStaminaInfo(
					UIPlayerManager.Instance.SelfData.MaxStamina,GUtTime.DataTimeToUnixTime(System.DateTime.UtcNow));
			}else if(result.m_Type == eProductType.Revive)
			{
			}
			UIPlayerManager.Instance.SelfData.GoldCoin = UIPlayerManager.Instance.SelfData.GoldCoin - result.m_Price;
			UpdatePlayerDataDisplay();
			if(OnDataUpdateFinish != null)
				OnDataUpdateFinish();
		}else
		{
			Debug.Log(result.m_Result);
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue(result.m_Result.ToString());
			}
		}
		HideWaitingPage();
	}
	
	/// <summary>
	/// Fires OnFirstLogin, hides the page and starts the new-player tutorial.
	/// </summary>
	public void OnCreatePlayer()
	{
		m_TimeOutControler.EndTimeOutControler("CreatePlayer");
		if(OnFirstLogin != null)
			OnFirstLogin();
		HideWaitingPage();
		UIPlayerManager.Instance.NewPlayer = true;
		UIPlayerManager.Instance.AddNewPlayerTeachingObject();
	}
	
	/// <summary>
	/// Only acts during login readiness; outside it, the reply just stops its timer.
	/// </summary>
	public void OnRcvGetCardRecordsResultMsg(GDsMsg msg, GDsStub stub)
	{
		m_TimeOutControler.EndTimeOutControler("GetCardRecords");
		if(_playerEnter)
		{
			_cardRecord = true;
			CheckPlayerEnterState();
			GetCardRecordsResultMsg result = (GetCardRecordsResultMsg)msg;
			Debug.Log("OnRcvGetCardRecordsResultMsg, result:" + result.m_Records.Count);
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue("Get Card Records OK");
			}
		}
	}
	
	public void OnRcvClientCmdResultMsg(GDsMsg msg, GDsStub stub)
	{
	}
	
	/// <summary>
	/// Forwards to the mailbox when one exists; the message is not read here.
	/// </summary>
	public void OnRcvGetPersonalInboxResultMsg(GDsMsg msg, GDsStub stub)
	{
		if(CGameMailBox.Instance != null)
		{
			CGameMailBox.Instance.OnSyncMailList();
		}
	}
	
	public void OnRcvReadMailResultMsg(GDsMsg msg, GDsStub stub)
	{
	}
	
	/// <summary>
	/// Reports the outcome to the mailbox first. The inbox is then indexed with m_MailIndex even
	/// when the result is not OK, so that index must be valid for SelfData.Inbox.
	/// </summary>
	public void OnRcvGetAttachmentResultMsg(GDsMsg msg, GDsStub stub)
	{
		if(CGameMailBox.Instance != null)
		{
			GetAttachmentResultMsg getAttar = msg as GetAttachmentResultMsg;
			if(getAttar != null)
			{
				CGameMailBox.Instance.OnGotAttachmentResult(getAttar.m_Result == AttachmentResult.OK, getAttar.m_MailIndex, getAttar.m_Card);
				Mail m = UIPlayerManager.Instance.SelfData.Inbox[getAttar.m_MailIndex];
				// only what the server gave is credited
				if(getAttar.m_Result == AttachmentResult.OK)
				switch((AttachmentKind)m.m_Attachment.m_Type)
				{
				case AttachmentKind.SilverCoin:
					UIPlayerManager.Instance.SelfData.SilverCoin = UIPlayerManager.Instance.SelfData.SilverCoin + m.m_Attachment.m_Amount;
					break;
				case AttachmentKind.GoldCoin:
					UIPlayerManager.Instance.SelfData.GoldCoin = UIPlayerManager.Instance.SelfData.GoldCoin + m.m_Attachment.m_Amount;
					break;
				case AttachmentKind.FriendshipValue:
					UIPlayerManager.Instance.SelfData.FriendshipValue = UIPlayerManager.Instance.SelfData.FriendshipValue + m.m_Attachment.m_Amount;
					break;
				case AttachmentKind.CatCoin:
					UIPlayerManager.Instance.SelfData.CatCoin = UIPlayerManager.Instance.SelfData.CatCoin + m.m_Attachment.m_Amount;
					break;
				// A card attachment only starts its texture load; the coroutine is not awaited
				// before the data refresh below.
				case AttachmentKind.Card:
					CardInfo cardInfo = StaticData.Instance.FindCardInfo(m.m_Attachment.m_ID);
					List<string> cardBodyTexture = new List<string>();
					cardBodyTexture.Add((cardInfo.m_DisplayData.m_HeadID + 1).ToString());
					StartCoroutine ( 
						BodyTextureLoader.Instance.UpdateBodyTexture(cardBodyTexture) 
						);
					break;
				}
				UIPlayerManager.Instance.UpdatePlayerData();
				UpdatePlayerDataDisplay();
			}
		}
	}
	
	public void OnRcvDeleteMailResultMsg(GDsMsg msg, GDsStub stub)
	{
	}
	
	/// <summary>
	/// Updates the daily bonus UI from the reply when both exist, then asks the mailbox to sync
	/// again.
	/// </summary>
	public void OnRcvGetOnlineGiftResultMsg(GDsMsg msg, GDsStub stub)
	{
		if(CDailyBonus.Instance != null)
		{
			GetOnlineGiftResultMsg onlinegift = msg as GetOnlineGiftResultMsg;
			if(onlinegift != null)
			{
				CDailyBonus.Instance.UpdateUI(onlinegift.m_MailIndex, onlinegift.m_Step);
			}
		}
		if(CGameMailBox.Instance != null)
		{
			CGameMailBox.Instance.SendSyncRequest();
		}
	}
	
	/// <summary>
	/// errorcode reads as -1 when missing, which counts as failure. Failure does nothing; success
	/// asks ServerAssist for the player.
	/// </summary>
	public void OnRcvCreatePlayerResult(CWebServiceResult result)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(result.jsonObject);
		int errorcode =  read.ReadInteger("errorcode", -1);
		if (errorcode != (int)Zalrivio.Server.ELoginResult.eGAME_LOGIN_RESULT_OK)
		{
		}
		else
		{
			ServerAssist.Instance.GetPlayer();
			GUtDebug.Print(read.ReadString("msg", "unknown"), DebugLevel.Normal);
		}
	}
	
	/// <summary>
	/// On OK, resets stamina from the reply's stamina and time fields, each 0 when missing.
	/// Otherwise it only logs the message.
	/// </summary>
	public void OnSyncStaminaMsg(CWebServiceResult result)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(result.jsonObject);
		int errorcode = read.ReadInteger("errorcode", 0);
		if(errorcode == (int)ErrorCode.OK)
		{
			int stamina = read.ReadInteger("stamina", 0);
			long time = read.ReadLong("time", 0);
			SelfData.ResetStaminaInfo(stamina, time);
		}else
		{
			GUtDebug.Print(read.ReadString("msg", "unknown"), DebugLevel.Normal);
		}
	}
	
	/// <summary>
	/// Only the failure result is handled, by logging it and writing it onto the page.
	/// </summary>
	public void OnRcvCreatePlayerResult(GDsMsg msg, GDsStub stub)
	{
		CLgMsgCreatePlayerResult reply = (CLgMsgCreatePlayerResult)msg;
		if(reply.m_Result != eCreatePlayerResult.OK)
		{
			GUtDebug.Print("Failed to create player. Result = " + reply.m_Result.ToString());
			if(m_WaitingPage != null)
			{
				TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
				WaitingPageText.SetValue("Creat Player Error :" + reply.m_Result.ToString());
			}
		}
	}
	
	/// <summary>
	/// Casts before stopping the timer. Only an OK result starts ExploreLevelWork; the waiting page
	/// is not touched here.
	/// </summary>
	public void OnRcvExploreLevelResultMsg(GDsMsg msg, GDsStub stub)
	{
		ExploreLevelResultMsg result = (ExploreLevelResultMsg)msg;
		TimeOutControler.EndTimeOutControler("ExploreLevel");
		if(result.m_Result == eLeaveLevelResult.OK)
			StartCoroutine(ExploreLevelWork(result));
	}

	/// <summary>
	/// Loads textures for the gained cards, then refreshes data before passing the gains to
	/// OnExploreOK.
	/// </summary>
	IEnumerator ExploreLevelWork(ExploreLevelResultMsg result)
	{
		List<string> bodyTexture = new List<string>();
		foreach(Card card in result.m_CardList)
		{
			bodyTexture.Add((card.Info.m_DisplayData.m_HeadID+1).ToString());
		}
		yield return StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTexture(bodyTexture));
		UpdatePlayerDataDisplay();
		UIPlayerManager.Instance.UpdatePlayerData();
		if(OnExploreOK != null)
		{
			OnExploreOK(result.m_ExpGained, result.m_CoinGained, result.m_CardList, result.m_CatCoin,result.m_EventID);
		}
	}

	/// <summary>
	/// Notifies target with UpdataAll, then refreshes every UIStaterUnit.
	/// </summary>
	public void UpdatePlayerDataDisplay()
	{
		if(target != null)
		{
			target.SendMessage("UpdataAll", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
        UIStaterUnit.RefreshAll();
	}
	/// <summary>
	/// Creates a waiting page when none exists, so it needs the waitingPage prefab assigned;
	/// otherwise m_WaitingPage stays null and GetComponent fails.
	/// </summary>
	public TextValueController Debug_WaitingPageText
	{
		get{
			if(m_WaitingPage == null)
			{
				ShowWaitingPage();
			}
			TextValueController WaitingPageText = m_WaitingPage.GetComponent<TextValueController>();
			return WaitingPageText;
		}
	}

	/// <summary>
	/// Stores outerName as BindName, empty when missing, and sets _getBindInfo only during login
	/// readiness.
	/// </summary>
	public void OnGetBindInfoMsg(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		SelfData.BindName = read.ReadString("outerName", string.Empty);
		int reward = read.ReadInteger("reward", 0);
		if(_playerEnter)
		{
			_getBindInfo = true;
			CheckPlayerEnterState();
		}
	}

    public void OnCreateGRAccountMsg(CWebServiceResult rslt) {
        GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
	    // A missing errorcode reads as -6, which falls into the final error branch.
	    int errorCode = read.ReadInteger ("errorcode", -6);

        UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
        messageInf.title = StaticData.Instance.FindStringOffline(4);
        messageInf.isSingle = true;
        messageInf.singleBthstring = "OK";
	    if (errorCode == 0)
	    {
            // Success sends a promotion gift request with the key "GRCreatAcc", then invokes
            // OnGRAccountCreate.
            ServerAssist.Instance.SendPromotionGiftRequest("GRCreatAcc");
            if (OnGRAccountCreate != null)
                OnGRAccountCreate();
	    }
	    else
	    {
		    // Codes -1, -2, -4 and any unlisted code use entry 791, and -3 uses entry 790. -1 and
		    // -2 read it with FindString, the others with FindStringOffline.
		    if (errorCode == -1)
		    {
			    Debug.LogError ("parse parameters error");
			    messageInf.inforation =  StaticData.Instance.FindString(791);
		    }
		    else if (errorCode == -2)
		    {
			    Debug.LogError ("databases connect error");
                messageInf.inforation = StaticData.Instance.FindString(791);
		    }
		    else if (errorCode == -3)
		    {
			    Debug.LogError ("account duplicate");
                messageInf.inforation = StaticData.Instance.FindString(790);
		    }
		    else if (errorCode == -4)
		    {
			    Debug.LogError ("create account failed");
			    messageInf.inforation = StaticData.Instance.FindStringOffline(791);
		    }
		    else 
		    {
			    Debug.LogError ("other error");
			    messageInf.inforation = messageInf.inforation= StaticData.Instance.FindStringOffline(791);
		    }

            // The error box sits at z -100, and its button reopens the GR account creation page.
            UIMessageBox messageBox = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef).GetComponent<UIMessageBox>();
            messageBox.gameObject.transform.localPosition = new Vector3(0, 0, -100);
            messageBox.ShowMesageBox(messageInf);
            messageBox.SingleBtnFunction = GRConnectPageController.Instance().ShowGRAccountCreat;
        }
    }


	/// <summary>
	/// Stores the promotion time, which is 0 when the field is missing.
	/// </summary>
	public void OnPromotionGiftResult(CWebServiceResult rslt) {
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		SelfData.PromotionTime = read.ReadLong("time", 0);
		if(SelfData.PromotionTime > 0)
		{
		}
	}
	public void OnGetServerTime(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		long time = read.ReadLong("time", 0);
		if(time > 0)
		{
			if(OnGetServerTimeFinish != null)
				OnGetServerTimeFinish(time);
		}else
		{
			if(OnGetServerTimeFinish != null)
				OnGetServerTimeFinish(time);
		}
	}
	public void OnUnBindResult(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		bool result = false;
		read.Serialize("result", ref result);
		if(result)
		{
		}else
		{
		}
	}

	public void OnRecvRedeemPromoCode(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		// A missing errorcode reads as 4 before the cast to eRedeemPromoCodeResult.
		eRedeemPromoCodeResult errorCode = (eRedeemPromoCodeResult)read.ReadInteger("errorcode", 4);

        // The page is hidden before any box is shown. A code outside the four handled cases still
        // shows a box, with only isSingle set.
        HideWaitingPage();
        UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
        messageInf.isSingle = true;
		if(errorCode == eRedeemPromoCodeResult.OK)
		{
			messageInf.title = StaticData.Instance.FindString(796);
            messageInf.inforation = StaticData.Instance.FindString(829);
            messageInf.singleBthstring = StaticData.Instance.FindStringOffline(102);
        }else if(errorCode == eRedeemPromoCodeResult.ExpiredCode)
		{
            messageInf.title = StaticData.Instance.FindString(830);
            messageInf.inforation = StaticData.Instance.FindString(831);
            messageInf.singleBthstring = StaticData.Instance.FindStringOffline(102);
        }else if(errorCode == eRedeemPromoCodeResult.FinishedCode)
		{
            messageInf.title = StaticData.Instance.FindString(830);
            messageInf.inforation = StaticData.Instance.FindString(833);
            messageInf.singleBthstring = StaticData.Instance.FindStringOffline(102);
        }else if(errorCode == eRedeemPromoCodeResult.NotCorrectCode)
		{
            messageInf.title = StaticData.Instance.FindString(830);
            messageInf.inforation = StaticData.Instance.FindString(832);
            messageInf.singleBthstring = StaticData.Instance.FindStringOffline(102);
        }

        UIMessageBox messageBox = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef).GetComponent<UIMessageBox>();
        // Placed at z -700, in front of the -500 waiting page and boxes.
        messageBox.gameObject.transform.localPosition = new Vector3(0, 0, -700);
        messageBox.ShowMesageBox(messageInf);
	}

	/// <summary>
	/// Adds rewardCoins, 0 when missing, to gold and refreshes the display.
	/// </summary>
	public void OnRecvGetRewardCoins(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		int coins = read.ReadInteger("rewardCoins", 0);
		SelfData.GoldCoin = SelfData.GoldCoin + coins;
		UpdatePlayerDataDisplay();
	}
	
	/// <summary>
	/// Hides the page first. Success credits m_iGetNumber gold locally and fills the "&lt;$t&gt;"
	/// token with it: 300 yields a message containing 300.
	/// </summary>
	public void OnIAPVerifyResult(GDsMsg msg, GDsStub stub)
	{
		HideWaitingPage();
		Game.Player.IAPVerifyResult result = (Game.Player.IAPVerifyResult)msg;
		System.Console.Write("===== iap result" + result.m_bSuccess);
        UIMessageBoxInfo messageInf = new UIMessageBoxInfo();
        messageInf.isSingle = true;
		if(result.m_bSuccess){
            messageInf.title = StaticData.Instance.FindStringOffline(100);
            messageInf.inforation = StaticData.Instance.FindStringOffline(101).Replace("<$t>", result.m_iGetNumber.ToString());
            messageInf.singleBthstring = StaticData.Instance.FindStringOffline(102);
			UIPlayerManager.Instance.SelfData.GoldCoin += result.m_iGetNumber;
            if (UpdatePlayerBuyHistoryCallback != null) {
                UpdatePlayerBuyHistoryCallback();
            }
        }else{
            messageInf.title = StaticData.Instance.FindStringOffline(103);
            messageInf.inforation = StaticData.Instance.FindStringOffline(104);
            messageInf.singleBthstring = StaticData.Instance.FindStringOffline(105);
        }
		UpdatePlayerDataDisplay();
        UIMessageBox messageBox = NGUITools.AddChild(waitingPagePanel, m_uiMsgBoxRef).GetComponent<UIMessageBox>();
        messageBox.gameObject.transform.localPosition = new Vector3(0, 0, -700);
        messageBox.ShowMesageBox(messageInf);
        // Either result's button calls UISceneManager.BackGame.
        messageBox.SingleBtnFunction = UISceneManager.Instance.BackGame;
	}

	
	/// <summary>
	/// Logs each product entry, then passes the whole map and the purchase count to their
	/// callbacks.
	/// </summary>
	public void OnIAPItemListResult(GDsMsg msg, GDsStub stub)
	{
		Game.Player.IAPGetItemListResult result = (Game.Player.IAPGetItemListResult)msg;
		if(result.m_mapItemList.Count > 0)
		{
			foreach(System.Collections.Generic.KeyValuePair<string, int> s in result.m_mapItemList)
			{
				print(s.Key.ToString() + " " + s.Value.ToString());
			}
		}
		if(OnIAPItemListResultFunction != null)
		{
			OnIAPItemListResultFunction(result.m_mapItemList);
		}
        if(IAPHistoryCountRequestCallback != null)
        {
            IAPHistoryCountRequestCallback(result.m_Count);
        }
    }

    /// <summary>
    /// Forwards only the count to IAPHistoryCountRequestCallback.
    /// </summary>
    public void OnIAPHistoryCountResult(GDsMsg msg, GDsStub stub)
    {
        Game.Player.IAPHistoryCountResultMsg result = (Game.Player.IAPHistoryCountResultMsg)msg;
        if (IAPHistoryCountRequestCallback != null)
        {
            IAPHistoryCountRequestCallback(result.m_Count);
        }
    }

	/// <summary>
	/// On OK, deducts the charge and parses the card list. Cards that MsgHelper.ReadCard returns as
	/// null are skipped; the rest are added to SelfData and also collected into
	/// UIPlayerManager.PurchaseCard.
	/// </summary>
	public void OnRecvPurchaseCardResult(CWebServiceResult rslt)
	{
		TimeOutControler.EndTimeOutControler("PurchaseCard");
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		int buyResult = 0;
		read.Serialize("errorcode", ref buyResult);
		ePurchaseProduct result = (ePurchaseProduct)buyResult;
		
		if(result == ePurchaseProduct.OK)
		{
			int charge = 0;
			read.Serialize("charge", ref charge);
			UIPlayerManager.Instance.SelfData.GoldCoin = UIPlayerManager.Instance.SelfData.GoldCoin - charge;
			JSONObject cardsData = new JSONObject();
			read.Serialize ("cardlist", ref cardsData);
			List<Card> cards = new List<Card>();
			foreach (JSONObject jsCard in cardsData.list) {
				GUtJsSerializeRead cardsRead = new GUtJsSerializeRead (jsCard);
				Card card = MsgHelper.ReadCard (cardsRead);
				if (card != null) {
					cards.Add (card);
					SelfData.AddCard (card);
				}
			}
			UIPlayerManager.Instance.PurchaseCard = cards;
			// StartCoroutine runs PurchaseCardWork up to its only yield at once, so refresh and
			// page hiding finish before OnPurchaseCard fires.
			StartCoroutine(PurchaseCardWork());
		}
		if(OnPurchaseCard != null)
			OnPurchaseCard(result);
	}
	
	/// <summary>
	/// All work sits before the single yield, so it completes during the StartCoroutine call.
	/// </summary>
	IEnumerator PurchaseCardWork()
	{
		UpdatePlayerDataDisplay();
		if(target != null)
		{
			target.SendMessage("UpdataAll", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		
		UIPlayerManager.Instance.UpdatePlayerData();
		HideWaitingPage();
		
		yield return null;
	}

	/// <summary>
	/// Reads the code and player count only on OK and passes them on; other codes produce no
	/// callback.
	/// </summary>
	public void OnRecvGetInviteCodeResult(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);

		int iErrorCode = 0;
		read.Serialize("errorcode", ref iErrorCode);

		if(iErrorCode == (int)ErrorCode.OK)
		{
			string sInviteCode = string.Empty;
			int iPlayerCounts = 0;
			read.Serialize("InviteCode", ref sInviteCode);
			read.Serialize("InvitePlayerCounts", ref iPlayerCounts);

			if(OnGetInviteCode != null)
			{
				OnGetInviteCode(iErrorCode, sInviteCode, iPlayerCounts);
			}
		}
	}

	/// <summary>
	/// Reads errorcode, 0 when not set by the reader, and always forwards it.
	/// </summary>
	public void OnRecvEnterInvitationCodeResult(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		
		int iErrorCode = 0;
		read.Serialize("errorcode", ref iErrorCode);
		if(OnEnterInviteCode != null)
		{
			OnEnterInviteCode(iErrorCode);
		}
	}

	/// <summary>
	/// Same pattern: the raw errorcode is always forwarded.
	/// </summary>
	public void OnRecvValidateInvitationCodeResult(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
		
		int iErrorCode = 0;
		read.Serialize("errorcode", ref iErrorCode);
		
		if(OnValidateInvitationCode != null)
		{
			OnValidateInvitationCode(iErrorCode);
		}
	}

	/// <summary>
	/// Same pattern: the raw errorcode is always forwarded.
	/// </summary>
	public void OnRecvGetSocialNetworkRewardResult(CWebServiceResult rslt)
	{
		GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);

		int iErrorCode = 0;
		read.Serialize("errorcode", ref iErrorCode);

		if(OnGetSocialRewardResult != null)
		{
			OnGetSocialRewardResult(iErrorCode);
		}
	}
}
