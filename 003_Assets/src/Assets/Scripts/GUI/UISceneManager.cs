/*
 * Bootstraps the menu scene: Start creates, when missing, the persistent service components on the
 * Main object (message receiver with its time-out controller, server assist, player data,
 * contacts, mail box and body-texture loader), then asks the UIManager object to check for a
 * return from battle. When player data had to be created, it also loads offline strings, config
 * and static data and queries the portal for the game URL. InitialData then queues asset downloads
 * while RunFakeLoadingBar fills a bar until both finish, after which fonts and the cat-head atlas
 * are rebound and the version check leads to the update prompt or the start page. Update turns
 * Escape, throttled to once per 1.2 seconds, into a back message or a quit prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISceneManager : MonoBehaviour {
	public GameObject uIManager;

    private ServerMsgReciver m_MsgReciver;

	public GameObject  uiPanel;
	public GameObject waitingPage;
	public GameObject picWaitingPage;
	public GameObject playerAttribute;	
	public GameObject cardButtonRef;
	public GameObject cardItem;
	public GameObject uiMsgBoxRef;
    public GameObject newPlayerTeaching;
	public GameObject loadingBar;

	//Game Test
	public string playerAccount	=	"tester";
	public int	serverID	=	1001;
	public float timeOutSec		=	15f;

	/// <summary>
	/// Page and method name that Escape and BackGame send a message to; when no page is set, Escape
	/// opens the quit prompt instead.
	/// </summary>
	private GameObject  nowCanBackPage;
	private string      BackFunctionName;
    public bool         TeachingTest;
	
	/// <summary>
	/// bClose and bBack stop repeated key presses from stacking quit prompts or resending the back
	/// message; SetBackPage resets bBack, and cancelling the quit prompt resets bClose.
	/// </summary>
	bool bClose			=	false;
	bool bBack 			= 	false;
	public string NewGuid =	string.Empty;

	float UpdateCount	=	1.2f;

	Main main;

	private	LoadingBar _waitingLoadingBar;

	/// <summary>
	/// True only when this Start created UIPlayerManager, which selects the full loading path
	/// below.
	/// </summary>
	private bool m_GameStart;
		
    System.Action mLoadingBarFinish;

	//圖片下載中
	bool PicWaiting;

	/// <summary>
	/// RunFakeLoadingBar keeps looping until both are true: the asset download has finished and the
	/// portal request has ended.
	/// </summary>
	bool bIsInitialized;
	bool m_bGameUrlGet;
	
	// Use this for initialization
	void Awake () {
		instance	=	this;
	}

    public void SetBackPage(GameObject page, string functionName)
    {
		bBack			=	false;
        nowCanBackPage  =   page;
        BackFunctionName    =   functionName;
    }

	// Use this for initialization
	void Start () 
	{
		Debug.Log("UIScene Start!");		
		main						=	Main.Inst();
		// The message receiver is set up first because AddServerConnectOject passes
		// ServerMsgReciver.Instance to ServerAssist.Initialize, and AddUIPlayerDataObject must run
		// before m_GameStart is read below.
		ServerTimeOutControler controler	=	(ServerTimeOutControler)main.gameObject.AddComponent<ServerTimeOutControler>();
		AddServerResponse(controler,timeOutSec);
		AddServerConnectOject();
		AddUIPlayerDataObject();

		AddGameContactManager();
		AddGameMailBox();
        AddBodyTextureLoader();
					
		CheckPlayerScreen();   

		Debug.Log ("Disable multitouch!");
		Input.multiTouchEnabled = false;
		CGameAudioManager.PlayMusic ("SP_Battle_rhythm");

        if (TeachingTest)
        {
            UIPlayerManager.Instance.NewPlayer = TeachingTest;
        }
        if (UIPlayerManager.Instance.NewPlayer)
        {
            AddNewPlayerTeaching();
        }

		//Load
	    if(m_GameStart)
	    {	
			Game.StaticData.Instance.LoadOfflineStringTable();
			_ShowPicWaitingPage();
			ServerAssist.Instance.LoadConfig();
			StartCoroutine(CheckServerPublicInfo());
		
			// The finish callback is assigned before LoadStaticData starts, so it is in place when
			// table loading completes.
			ServerAssist.Instance.LoadTableFinish = InitialData;
			ServerAssist.Instance.LoadStaticData();	
			m_GameStart = false;

			ServerInterface.ScheduleNotificationNoLogin(Game.StaticData.Instance.FindStringOffline(782),
													    Game.StaticData.Instance.FindStringOffline(783));

			LocalNotificationManager.CancelAllNotification();

			FacebookInterface.Initialize();
	    }
	    else
	    {
	    	_InitFontData();
	    }	    		
	}

	IEnumerator CheckServerPublicInfo()
	{
		Debug.Log(CommonData.Operator.ToString());
		string url = ServerAssist.Instance.PortalURL + "status/publicInfo?revision=" + ServerInterface.Version() + "&operator=" + CommonData.Operator.ToString();

		WWW www = new WWW(url);
		yield return www;

		if(www.isDone)
		{
			// Only a successful, non-empty response replaces CWebService's base URL with the
			// game_url field.
			if(www.error == null && www.bytes.Length > 0)
			{
				JSONObject json = new JSONObject(www.text);
				CWebService.m_sBaseURL = json.GetField("game_url").str;
				m_bGameUrlGet = true;
			}
			www.Dispose();
		}
		// The flag is set whether or not the request succeeded, so the loading bar's wait ends
		// once the request is over.
		m_bGameUrlGet = true;
	}
	
	void _ShowPicWaitingPage()
	{
		ServerMsgReciver.Instance.picWaitingPage = picWaitingPage;
		ServerMsgReciver.Instance.ShowPicWaitingPage();
		PicWaiting = true;	
	}

	void _AfterDownloadFinished()
	{				
		_InitFontData();
		CGameAudioManager.PlayMusic ("SP_Battle_rhythm");
		_VersionCheck();        
	}
	
	void _InitFontData()
	{		
		// Rebinds the font and cat-head assets: the main font takes the Chinese font's material,
		// both fonts use the downloaded dynamic font, and the cat-head atlas material gets the
		// downloaded texture; AssetModel must already hold both assets.
		GameObject MainFontResource 	= (GameObject) Resources.Load ("Localization/MainFont36") as GameObject;
		GameObject ChineseFontResource 	= (GameObject) Resources.Load ("Localization/simpleChinese/Font/cnFont",typeof(GameObject)) as GameObject;
	    
		UIFont mainFontPrefab	= MainFontResource.GetComponent<UIFont>();
		UIFont ChineseFontPrefab= ChineseFontResource.GetComponent<UIFont>();

		mainFontPrefab.material    = ChineseFontResource.GetComponent<UIFont>().material;
		mainFontPrefab.dynamicFont = (Font)AssetModel.Instance.GetAsset(CommonData.GameFontAssetName);
		ChineseFontPrefab.dynamicFont = (Font)AssetModel.Instance.GetAsset(CommonData.GameFontAssetName);

		Material catHeadMat = (Material)Resources.Load ("CatHead/catHead",typeof(Material)) as Material;
		GameObject catHeadAtlas = (GameObject) Resources.Load ("CatHead/catHead",typeof(GameObject)) as GameObject;
		catHeadMat.mainTexture = (Texture)AssetModel.Instance.GetAsset(CommonData.GameCatHeadAssetName);
		UIAtlas catHeadAtlasPrefab = catHeadAtlas.GetComponent<UIAtlas>();
		catHeadAtlasPrefab.spriteMaterial = catHeadMat;

		ServerMsgReciver.Instance.HideWaitingPage();
		PicWaiting = false;	
	}


	//檢查版本狀態
	void _VersionCheck()
	{
        // When a version check is required, it runs asynchronously behind the waiting page and
        // continues in OnVersionCheckFinished; otherwise the start page opens at once.
        if(Game.StaticData.Instance.VersionCheck())
        {
            ServerMsgReciver.Instance.ShowWaitingPage();
            VersionChecker.Instance.OnVersionCheckError = VersionChecker.Instance.OnError;
            VersionChecker.Instance.OnVersionChecked    = OnVersionCheckFinished;
            VersionChecker.Instance.versionCheck();
        }
        else
        {
			UIManager.Instance.ShowStartPage();
			Game.StaticData.Instance.GamePreloadAssetLoaded = true;
        }

                      
    }

	/// <summary>
	/// Worked example: fTotalSecond drops by 2 each second, so the bar shows 2, 4 and so on,
	/// reaching 98 after 50 ticks. From then on the value is clamped to 2 and the bar holds at 98
	/// until both flags are set. It then jumps to 100, waits one second, removes the bar and
	/// continues with fonts and the version check.
	/// </summary>
	public IEnumerator RunFakeLoadingBar()
	{
		float fTotalSecond	= 100;
		float fWaitSecond	= 1f;
				
		while (!bIsInitialized || !m_bGameUrlGet)
		{	
	        yield return new WaitForSeconds(fWaitSecond);
			
			fTotalSecond	-=	(fWaitSecond*2);
			
			
			if(fTotalSecond <= 0)
			{
				fTotalSecond = 2f;
			}
			
			AddLoardingBarValue((100-fTotalSecond));
		}

		AddLoardingBarValue(100);
		yield return new WaitForSeconds(1f);
		
		if(_waitingLoadingBar.gameObject !=null)
			{
				Destroy(_waitingLoadingBar.gameObject);
				_waitingLoadingBar = null;
			}
			_AfterDownloadFinished();

    }


   /// <summary>
   /// Sets the bar and a label with the value truncated, so 97.6 shows as Loading 97 %; at 100 or
   /// more, the pending finish callback runs once and is cleared.
   /// </summary>
   public void AddLoardingBarValue(float per)
   {
	  	if(_waitingLoadingBar!=null)
        {
            _waitingLoadingBar.SetBarValue(per);
            int value = (int)per;
            _waitingLoadingBar.Setword("Loading "+value.ToString()+" %");
        }

		if(per >= 100f)
		{
			if(mLoadingBarFinish != null)
			{
				mLoadingBarFinish();		
				mLoadingBarFinish = null;
			}
		}
   }

	void InitialData()
	{
		ServerMsgReciver.Instance.LoadTableFinish();
		List<string> _TaskList	=new List<string>();
		_TaskList.Add(CommonData.GameFontAssetName);
		_TaskList.Add(CommonData.GameCatHeadAssetName);
		_TaskList.Add("209003002");
		_TaskList.Add("SP_Battle_rhythm");
		GameObject t_barObject	= NGUITools.AddChild(uiPanel,loadingBar);
		_waitingLoadingBar		= t_barObject.GetComponent<LoadingBar>();
		t_barObject.transform.localPosition = new Vector3(0,-40f,-660f);
		StartCoroutine(RunFakeLoadingBar() );
		// The bar coroutine starts before the download task is queued; the callback marks
		// initialization done only for a negative index and ignores other values.
		AssetModel.Instance.InceptTask(_TaskList,
		                               new AssetModel.OnTaskFinished((index) => {
			if(index < 0)
			{
				bIsInitialized = true;
			}
		}));
	}

    /// <summary>
    /// Opens the app store unless a custom URL is configured, in which case only the TW_CHT
    /// operator opens its own URL; the update box is then shown again with its button wired back
    /// here, so each press reopens the prompt.
    /// </summary>
    void UpdateVersionUrl()
    {
        if (!CommonData.UseCustomAppURL)
        {
            GooglePlayDownloader.OpenAppMarket();   
        }
        else
        {
            CommonData.OPERATOR Op = CommonData.Operator;
            if(Op == CommonData.OPERATOR.OPERATOR_TW_CHT)
            {
                ServerInterface.OpenURL(CommonData.HamiAppURL);   
            }
        }        
            ShowUpdateVersionMsgBox();        
    }

    /// <summary>
    /// A true result shows the update prompt; false opens the start page and marks the preload
    /// assets loaded.
    /// </summary>
    void OnVersionCheckFinished(bool bupdate)
    {
        ServerMsgReciver.Instance.HideWaitingPage();
        if(bupdate)
        {                      
            ShowUpdateVersionMsgBox();                         
        }
        else
        {
			UIManager.Instance.ShowStartPage();
			Game.StaticData.Instance.GamePreloadAssetLoaded = true;
        }
    }

    void ShowUpdateVersionMsgBox()
    {
        UIMessageBoxInfo UpdateInfo =   new UIMessageBoxInfo();
        UpdateInfo.title            =   Game.StaticData.Instance.FindStringOffline(11);
		UpdateInfo.isSingle 		= 	true;
		UpdateInfo.singleBthstring 	= 	"OK";
		UpdateInfo.inforation 		= 	Game.StaticData.Instance.FindStringOffline(12);
		
		GameObject t_messageBoxObject	=	NGUITools.AddChild(uiPanel, uiMsgBoxRef);
		UIMessageBox messageBoxScript	=	t_messageBoxObject.GetComponent<UIMessageBox>() ;

		t_messageBoxObject.transform.localPosition = new Vector3(0,0,-100);
		messageBoxScript.ShowMesageBox(UpdateInfo);
        messageBoxScript.SingleBtnFunction = UpdateVersionUrl;
    }

	//返回遊戲畫面
	public void BackGame()
	{
		if(nowCanBackPage!=null && !bBack)
		{
			bBack	=	true;
			nowCanBackPage.SendMessage(BackFunctionName, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Escape is read only after the 1.2-second countdown expires; while PicWaiting or the
		// account's NewPlayer key is set, the early returns also skip the countdown reset.
		UpdateCount = UpdateCount - Time.deltaTime;
		if(UpdateCount < 0 && Input.GetKey(KeyCode.Escape))
		{			
			if(PicWaiting)
			{
				return;
			}
					
			if(PlayerPrefs.HasKey(UIPlayerManager.Instance.AccountStr+"NewPlayer"))
			{
				return;
			}		

			if(nowCanBackPage != null)		
			{
				
				if(!bBack)
				{
					bBack	=	true;				
					nowCanBackPage.SendMessage(BackFunctionName, SendMessageOptions.DontRequireReceiver);					
				}				
			}
			else
			{
				// With no back page registered, Escape opens a quit prompt once; bClose stays true
				// until the player cancels it.
				if(!bClose)
				{
					Debug.Log("back quit");
					bClose		=	true;
					OnQuit();
				}
			}
			UpdateCount	=	1.2f;
		}
	}

	public void OnQuit()
	{
		UIMessageBoxInfo BoxInfo	=	new UIMessageBoxInfo();
		BoxInfo.isSingle 			= 	false;
		BoxInfo.title 				= 	Game.StaticData.Instance.FindStringOffline(1001);		
		BoxInfo.inforation 			= 	Game.StaticData.Instance.FindStringOffline(1002);		
		BoxInfo.okBthstring 		= 	Game.StaticData.Instance.FindStringOffline(102);
		BoxInfo.cancelBtnstring 	= 	Game.StaticData.Instance.FindStringOffline(1000);
		
		GameObject t_BoxObject		=	NGUITools.AddChild(uiPanel, uiMsgBoxRef);
		UIMessageBox t_Box			=	t_BoxObject.GetComponent<UIMessageBox>() ;		
		t_BoxObject.transform.localPosition = new Vector3(0,0,-500);
		
		//判斷確認防呆
		t_Box.OKFunction			=	CloseGame;
		t_Box.CancelFunction		=	BackToGame;
		t_Box.ShowMesageBox(BoxInfo);
	}

	void BackToGame()
	{
		bClose						=	false;
	}

	void CloseGame()
	{
		Application.Quit();
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	void AddUIPlayerDataObject()
	{			
		// Runs only once; the card-items holder is kept across scene loads, and creating it sets
		// m_GameStart.
		if(UIPlayerManager.Instance == null)
		{	
			UIPlayerManager.Instance		=	(UIPlayerManager)main.gameObject.AddComponent<UIPlayerManager>();			
			GameObject t_NewObject			=	new GameObject();
		    t_NewObject.name				=	"CardItems";
			t_NewObject.AddComponent<UIPanel>();
			NGUITools.SetLayer(t_NewObject, 8);// 8 is Card layer
			UIPlayerManager.Instance.SetCardItemPreLoad(cardButtonRef,cardItem, t_NewObject);
			DontDestroyOnLoad(t_NewObject);
			m_GameStart				=	true;					     
		}
	}

	void AddServerConnectOject()
	{
		if(ServerAssist.Instance == null)
		{
			ServerAssist.Instance	=	ServerAssist.Create();
			ServerAssist.Instance.Initialize(ServerMsgReciver.Instance,playerAccount,Game.EAccountKind.Name,serverID);
		}
	}

	void AddServerResponse(ServerTimeOutControler controler, float loadingTimeOut )
	{		                
        // The receiver is created only if missing, but the pages and panels from this scene are
        // reassigned on every Start so it points at the current scene's objects.
        if(ServerMsgReciver.Instance == null)
        {
    	    ServerMsgReciver.Instance	=	(ServerMsgReciver)main.gameObject.AddComponent<ServerMsgReciver>();
        }

		ServerMsgReciver.Instance.waitingPage					=	waitingPage;
		ServerMsgReciver.Instance.waitingLoadingPage			=	loadingBar;		
        ServerMsgReciver.Instance.waitingPagePanel				=	uiPanel;
        ServerMsgReciver.Instance.target						=	playerAttribute;		

        ServerMsgReciver.Instance.RegisterUIMessageBox(uiMsgBoxRef);
		
		ServerMsgReciver.Instance.ActiveTimeOutControler(controler,timeOutSec);	
		ServerMsgReciver.Instance.LoadingTimeOut				=	loadingTimeOut;
		ServerMsgReciver.Instance.OnTimeOutFunction				=	ShowLoginPage;	
	}

	void AddGameContactManager()
	{
		if(CGameContactManager.Instance == null)
		{
			main.gameObject.AddComponent<CGameContactManager>();
		}
	}

	void AddGameMailBox()
	{
		if(CGameMailBox.Instance == null)
		{
			main.gameObject.AddComponent<CGameMailBox>();
		}
	}

	void CheckPlayerScreen()
	{
		uIManager.SendMessage("CheckPlayerScreen",gameObject,SendMessageOptions.DontRequireReceiver);		
	}
	
	void ShowLoginPage()
	{       
        // Without SceneState, the main screen is hidden and the login page is shown in place;
        // otherwise the scene is reloaded and the flag cleared. AlreadyInScreen is cleared in both
        // cases.
        if (!UIPlayerManager.Instance.SceneState)
        {      
            UIManager UIMan = uIManager.GetComponent<UIManager>();
            UIMan.HideMainScreen();
            
            UIMan.ShowLoginPage();				
        }
        else
        {
            Application.LoadLevel("testscene");
            UIPlayerManager.Instance.SceneState = false;
        }
        UIPlayerManager.Instance.AlreadyInScreen = false;
	}

    void AddNewPlayerTeaching()
    {
		if(NewPlayerTeaching.Instance==null)
		{
	        NewPlayerTeaching.Instance = ((GameObject)(Instantiate(newPlayerTeaching))).GetComponent<NewPlayerTeaching>();
    	}
	}
	
	void AddBodyTextureLoader()
	{
		if(BodyTextureLoader.Instance == null)
		{
			BodyTextureLoader.Instance = main.gameObject.AddComponent<BodyTextureLoader>();
		}
	}
	
	static UISceneManager instance = null;
	public static UISceneManager Instance	
	{
		get
		{
			return instance;
		}
	}
	
	public void OpenLikeURL()
	{
		string FBHomePage = "http://www.facebook.com/ExampleGamePage";

		// The promotion gift is requested only once per account, tracked by a PlayerPrefs key,
		// while the page is opened on every call.
		if(!PlayerPrefs.HasKey(UIPlayerManager.Instance.AccountStr+"LikeReward"))
		{
			ServerAssist.Instance.SendPromotionGiftRequest("FacebookLike");
			PlayerPrefs.SetString(UIPlayerManager.Instance.AccountStr+"LikeReward","true");
		}
		
        ServerInterface.OpenURL(FBHomePage);		
	}
	
}
