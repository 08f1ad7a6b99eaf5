using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Game;
using GLib;
using System.Text;

public class ServerAssist : System.IDisposable
{
	public delegate void OnLoadTableFinish();

	string m_Account = string.Empty;
	Game.EAccountKind m_AccountKind = Game.EAccountKind.Name;
	string m_Password = string.Empty;
    string m_BuildName = string.Empty;
	bool m_bInitialize = false;
	
	public OnLoadTableFinish LoadTableFinish;

    private enum ConectStatus
    {
        NeverConnect = 0,
        Disconnected = 1,
        Connected = 2,
    }

    CCtClientApp m_App;

    // start
	public ServerAssist()
	{
		
	}
    private static ServerAssist s_Instance = null;
    public static ServerAssist Create()
    {
        ServerAssist assist = new ServerAssist();
        assist.Awake();
        return assist;
    }

    public static ServerAssist Instance
    {
        get { return s_Instance; }
        set { s_Instance = value; }
    }

    public bool ReconnectState
    {
        get { return m_ReconnectState;}
    }

    public string TableURL
    {
        get { return m_TableURL; }
    }

    public string PortalURL
    {
        get { return m_PortalURL; }
    }

    public string BuildName
    {
        get { return m_BuildName; }
    }

    public bool CountTimeout 
    {
        get { return true; }
    }

	
	public bool Initialized
	{
		get{ return m_bInitialize;}
	}
    
	// Use this for initialization
	public bool Initialize( IGameAdptor gameAdaptor , string sAccount , EAccountKind kind , int iserver)
	{
		RegisterGameAdaptor( gameAdaptor );
		SetAccount(sAccount ,kind);
        SetServerID(iserver);
        m_bInitialize = true;

		CAccount.eventHandler += _OnAccountEvent;
        return true;
	}

	public void Dispose()
	{
        CAccount.Logout();
        m_App.DisconnectAll();
	}

	void Awake()
	{
        UnityEngine.Debug.Log("Assist Controct!");
        m_ServerIP = "192.168.1.117";
        m_ServerPort = 51110;
        
        m_StandAlone = false;

        m_App = CCtClientApp.Inst();

        m_ConnectStatus = ConectStatus.NeverConnect;		
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	public void Update ()
	{
        if (m_App != null)
        {
            m_App.AllTimerRunOnce(false);
            if (m_App.GetGameStage() != null)
                ServerMsgReciver.Instance.TimeOutControler.EndTimeOutControler("GameEnter");
        }
        CWebRequestManager.Instance.Update();

        if (!m_StaticDataOK && Game.StaticData.Instance.IsAllTasksDone() && !m_LoadDataFail && AssetModel.Instance.Initialized)
        {
            StaticData.Instance.MakeAssociation();

            if (LoadTableFinish != null)
                LoadTableFinish();

            m_StaticDataOK = true;
        }
	}
	
	public CCtClientApp GetClientApp()
	{
		return m_App;
	}
	
	static ErrorCode _PreProcessRecvMsg(GUtMsg msg, CWebServiceResult rslt)
	{
        GUtJsSerializeRead read = new GUtJsSerializeRead(rslt.jsonObject);
        UnityEngine.Debug.Log("WebMsg Receive:" + msg.MsgName);
		msg.Serialize(read);
        int iResult = 0;
        read.Serialize("errorcode", ref iResult);
        System.Console.Write("...\n");
        System.Console.Write("WebMsg Receive:" + msg.MsgName + "(" + iResult + ")");
		return (ErrorCode)iResult;
	}
	
	IGameAdptor m_GameAdaptor;
	public void RegisterGameAdaptor( IGameAdptor gameAdaptor )
	{
		m_GameAdaptor = gameAdaptor;
		m_App.GameAdaptor = gameAdaptor;
	}
	
	public IGameAdptor GameAdaptor { get { return m_GameAdaptor; } }
	string	m_ServerIP;
	int		m_ServerPort;

	// Network
	public void SetLoginIP_Port( string ip , int port )
	{
		m_ServerIP = ip;
		m_ServerPort = port;
	}

	// Alone
	bool	m_StandAlone;
	public void EnableStandAlone( bool val )
	{
		m_StandAlone = val;

	}
	public bool IsStanAlone()
	{
		return m_StandAlone;
	}
    string m_TableURL = string.Empty;
    string m_AssetBundleURL = string.Empty;
    string m_PortalURL = string.Empty;
    
	public void SetAccount( string name , EAccountKind kind)
	{
		m_Account = name;
		m_AccountKind = kind;
	}

	public void SetPassword( string pw )
	{
		m_Password = pw;
	}

    int m_ServerID = 0;
    public void SetServerID(int id)
    {
        m_ServerID = id;
    }
	ConectStatus	m_ConnectStatus;

    bool m_ReconnectState = false;

    GUtMsg m_MsgRecord;
    System.Action<CWebServiceResult> m_DelegateRecord;
    object[] m_sParamsRecord;

    GUtMsg m_MsgResent;
    System.Action<CWebServiceResult> m_DelegateResent;
    object[] m_sParamsResent;
    #region login flow
    public int iDebugEnterLevel = 0;
    public string sDebugEnterLevelAssist = string.Empty;

    CAccount.eType m_loginType;
    public delegate void CallBackDelegate();
    public CallBackDelegate OnEnterLevelError;
    public CallBackDelegate OnExploreError;
	public void Login(int iLoginType , string username,string password)
	{
        CAccount.Login(CAccount.eType.Name, username, string.Empty);
        return;
	}
    //                      AccountType                   username       password
    public void Login(CAccount.eType iLoginType, string username, string password)
    {
        m_Account = username;
        m_Password = password;

        m_loginType = iLoginType;
        CAccount.Login(iLoginType, username, password);
        return;
    }

    // relogin
    public void Login()
    {
        
    }

    void _OnAccountEvent(CAccount.eEvent e, object o)
    {
        JSONObject loginInfo = new JSONObject();

        switch (e)
        {
            case CAccount.eEvent.LoginSuccess:
            case CAccount.eEvent.LoginFail:
                loginInfo.AddField("msg", "success");
                loginInfo.AddField("errorcode", (int)e);
                string serializeString = loginInfo.print();
                Instance.OnLoginResult(serializeString);
                break;
            case CAccount.eEvent.LoggedOut:
                ServerMsgReciver.Instance.OnDisconnect();
                break;
        }

       
    }
    public void OnLoginResult(string s)
    {
        m_GameAdaptor.OnRcvLoginResult(new CWebServiceResult(s, null));
    }

	public void GetPlayer()
	{
        Game.Player.MsgGetPlayer a = new Game.Player.MsgGetPlayer();
        a.m_iDetail = 0;
        SendMsgToWebServer(a, _OnPlayerLoad, null);
	}

    void _OnPlayerLoad(CWebServiceResult rslt)
    {
        if (!PlayerPrefs.HasKey("FastLoginAccount"))
        {
            string id = UISceneManager.Instance.NewGuid;
            PlayerPrefs.SetString("FastLoginAccount", id);
        }

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.EndTimeOutControler("CreatePlayer");
        }

        if (rslt.jsonObject)
        {
            GUtJsSerializeRead jsonRead = new GUtJsSerializeRead(rslt.jsonObject);
            int nvalue = jsonRead.ReadInteger("errorcode", 0);
            if (nvalue == 0)
            {
                m_GameAdaptor.SelfData.IsSelf = true;
                ConnectToServer();
                m_GameAdaptor.OnPlayerEnter();
                m_GameAdaptor.SelfData.SerializeFromJson(rslt.jsonObject);

                SendSyncStaminaMsg();
            }
            else if (nvalue == 4)
            {
                m_GameAdaptor.OnCreatePlayer();
                return;
            }
        }
    }
	
	public void StartConnect()
	{
		CCtClientApp.CommandLine = "-name "+ m_Account + "-server "+ m_ServerID;
		if( m_ConnectStatus == ConectStatus.NeverConnect)
		{
			m_ConnectStatus = _ConnectToServer()	? ConectStatus.Connected:ConectStatus.NeverConnect;
		}
		else
		{
			m_App.Login( m_Account, m_Password, m_AccountKind );
			m_ConnectStatus = ConectStatus.Connected;
		}

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GameEnter");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("PlayerEnter");
        }
	}
	
	public void Stop()
	{
        UnityEngine.Debug.Log("Disconnect!");
        m_ConnectStatus  = ConectStatus.Disconnected;
        ServerMsgReciver.Instance.ConnectState = false;
        ServerMsgReciver.Instance.PlayerState = false;
	}

    public bool _ConnectToServer()
	{
		if( m_StandAlone )
		{
			m_App.Initialize();
			m_App.EnableCellStandalone(true);
			m_App.ConnectToCellSA( m_ServerIP , m_ServerPort);
		}
		else
		{
			m_App.Initialize();
			m_App.EnableCellStandalone(false);
			m_App.SetLoginServer(m_ServerIP, m_ServerPort);
		}
		return m_App.Login( m_Account, m_Password, m_AccountKind );
	}
	
	public void OnConsoleCommand(string[] commands)
	{
		string[] resultLst = null;
	    m_App.GetGameClient().GetCommandHelper().HandleCommand(commands,99,ref resultLst);
	}
    #endregion

    #region Tables loader

    GUtFileLoaderBase CreateLoader()
    {
        if (m_StandAlone)
        {
            GUtFileLoaderWww loader = new GUtFileLoaderWww();
            string strPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/"));
            loader.WorkingDirectory = strPath + "/tables";
            return loader;
        }

        GUtFileLoaderWww loaderWww = new GUtFileLoaderWww();
        loaderWww.WorkingDirectory = m_TableURL;
        return loaderWww;
    }

    public void LoadConfig()
	{
		TextAsset configFile = Resources.Load("Config/Client") as TextAsset;
		if( configFile == null)
		{
			GUtDebug.Print("Failed to load client.txt");
			return;
		}
		
        GUtConfiguration cfg = new GUtConfiguration();
		cfg.AppendString(configFile.text);
		EnableStandAlone( cfg.GetExt("StandaloneMode",false ) );

        if (IsStanAlone())
        {
            cfg.SelectBlock("StandaloneServer");
            SetLoginIP_Port(cfg.GetExt("IP", "127.0.0.1"), cfg.GetExt("Port", 13200));
        }
        else
        {
            cfg.SelectBlock("LoginServer");
            SetLoginIP_Port(cfg.GetExt("IP", "127.0.0.1"), cfg.GetExt("Port", 31110));
        }

        cfg.SelectBlock("Build");
        m_BuildName = cfg.GetExt("BuildName", "IS");

        cfg.SelectBlock("PortalServer");
        m_PortalURL = cfg.GetExt("URL", "http://203.0.113.10:8080/");

        cfg.SelectBlock("WebServer");
        m_TableURL = cfg.GetExt("URL", "http://203.0.113.10:30000/dev/tables");
        m_AssetBundleURL = cfg.GetExt("BundleUrl", "http://203.0.113.10:30000/dev/assetBundles");

        m_AssetBundleURL = m_AssetBundleURL.Replace("win32", "android");
        m_AssetBundleURL = m_AssetBundleURL.Replace("ios", "android");

        cfg.SelectBlock("WebGameServer");
#if UNITY_EDITOR
        string platservername = "editor";
#else
        string platservername = "android";
#endif

        string bstrurl = cfg.GetExt("URL." + ServerInterface.Version(), string.Empty);
        if (bstrurl == string.Empty)
        {
            bstrurl = cfg.GetExt("URL." + ServerInterface.Version() + "." + platservername, string.Empty);
        }
        if (bstrurl == string.Empty)
        {
            bstrurl = cfg.GetExt("URL", "http://localhost:46110/");
        }
        CWebService.m_sBaseURL = bstrurl;

        cfg.SelectBlock("OAuthServer");
        CAcctPelvoNo.m_sBaseURL = cfg.GetExt("URL", CAcctPelvoNo.m_sBaseURL);
        CAcctPelvoNoFast.m_sBaseURL = cfg.GetExt("URL", CAcctPelvoNoFast.m_sBaseURL);
    }

    public void ConnectToServer()
    {
        TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
        controller.SetValue("Load Table Finish!");
        controller.SetValue("Start Connect to Server!");
        SetAccount(CAccount.account, m_AccountKind);
        SetPassword(m_Password);
        SetServerID(m_ServerID);
        StartConnect();
    }

    public void LoadStaticData()
	{
        StaticData.Instance.FileLoaderCreator = CreateLoader;
        StaticData.Instance.m_LoadFileFailedCB = OnLoadStaticDataError;
        StaticData.Instance.GetResourceVersion();
        StaticData.Instance.Initialize();

        string str = System.DateTime.Now.ToString();
        str = str.Replace("/", "_");
        str = str.Replace(" ", "_");
        str = str.Replace(":", "_");
        AssetModel.Instance.assetBundleBaseURL = m_AssetBundleURL + "/";
        AssetModel.Instance.StartCoroutine(AssetModel.Instance.Initialize(m_AssetBundleURL + "/assetMap.txt?" + str, m_AssetBundleURL + "/bundleTable.txt?" + str));
        m_StaticDataOK = false;

        m_LoadDataFail = false;
	}

    public void OnLoadStaticDataError(string fileName, string error)
    {
        ServerMsgReciver.Instance.ShowLoadTableFailMsgBox();
        m_LoadDataFail = true;
    }

    //------------------------------------------------------------------------
    public void ReLoadStaticData()
    {
        StaticData.Instance.CancelLoadingTasks();
        StaticData.Instance.ClearAllData();
        LoadStaticData();
    }

    bool m_StaticDataOK = true;
    bool m_LoadDataFail = false;
    public void OnEnterLoading()
    {
    }
    #endregion    
	#region World



	#region web msg commands   
    public bool SendMsgToWebServer(string sAction, System.Action<CWebServiceResult> fnCallback, JSONObject jso , params object[] sParams)
    {
        string[] sParam = { jso.ToString() };
        CWebService.Request(sAction, sParam, fnCallback, sParams);
        return true;
    }

    public bool SendMsgToWebServer(GUtMsg msg, System.Action<CWebServiceResult> fnCallback, params object[] sParams)
    {
        GUtJsSerializeWrite write = new GUtJsSerializeWrite();

        string sMsgName = msg.MsgName;
        write.Serialize("msgname", ref sMsgName);
        msg.Serialize(write);
        string result;
        result = write.m_jsObj.print();

        byte[] data = System.Text.Encoding.UTF8.GetBytes(result);

        m_MsgRecord = msg;
        m_DelegateRecord = fnCallback;
        m_sParamsRecord = sParams;

        CWebService.Request(msg.ActionUrl, data, fnCallback, sParams);

        System.Console.WriteLine("WebMsg Send:" + msg.MsgName);
        UnityEngine.Debug.Log("WebMsg Send:" + msg.MsgName);
        return true;
    }

    void _OnWebResponse( CWebServiceResult rslt )
    {
    }


    public bool SendMsgToRegion(GUtMsg msg)
    {
        m_MsgRecord = msg;
        SendMsgToWebServer(msg, _OnWebResponse, null);

        return true;
    }

    public void SendGetCombatLevelMsg()
    {
        Game.Player.GetLevelInstanceMsg msg = new Game.Player.GetLevelInstanceMsg();
        SendMsgToWebServer(msg, _OnGetCombatLevelResult, null);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendGetCombatLevel!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetCombatLevel");
        }
    }

    void _OnGetCombatLevelResult(CWebServiceResult rslt)
    {
        Game.Player.GetLevelInstanceResultMsg msg = new Game.Player.GetLevelInstanceResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.SelfData.LevelInstance = msg.m_Level;
                m_GameAdaptor.OnRcvLevelInstanceResult(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendGetStageAchievementsMsg()
    {
        Game.Player.GetLevelRecordsMsg msg = new Game.Player.GetLevelRecordsMsg();
        SendMsgToWebServer(msg, _OnGetStageAchievements, null);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendGetStageAchievementsMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetStageAchievements");
        }
    }

    void _OnGetStageAchievements(CWebServiceResult rslt)
    {
        Game.Player.GetLevelRecordsResultMsg msg = new Game.Player.GetLevelRecordsResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.SelfData.LevelRecords = msg.m_Data;
                m_GameAdaptor.OnRcvGetLevelRecordsResultMsg (msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void _DebugLevelLevel()
    {
        SendLeaveLevelMsg((int)iDebugEnterLevel, 1);
    }
    public void SendEnterLevelMsg(int levelID , string suportID)
    {
        Game.Player.EnterLevelMsg msg = new Game.Player.EnterLevelMsg();
        msg.m_LevelID = levelID;
        msg.m_Assistant = suportID;

        iDebugEnterLevel = levelID;
        sDebugEnterLevelAssist = suportID;

        SendMsgToWebServer(msg, _OnEnterLevel, null);

        TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
        controller.SetValue("SendEnterLevelMsg!");

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("EnterLevel");
        }
    }

    void _OnEnterLevel(CWebServiceResult rslt)
    {
        Game.Player.EnterLevelResultMsg msg = new Game.Player.EnterLevelResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (msg.m_Result == eEnterLevelResult.OK)
            {
                m_GameAdaptor.SelfData.ResetStaminaInfo(msg.m_Stamina, msg.m_LastStaminaUpdateTime);
                m_GameAdaptor.SelfData.LevelInstance = msg.m_Level;
            }
            m_GameAdaptor.OnRcvEnterLevelResultMsg(msg, null);
        }
        else
        {
            MsgErrorFunction(nresult);

            if (nresult == ErrorCode.GetPlayerDate)
            {
                if (OnEnterLevelError != null)
                    OnEnterLevelError();
            }
        }
    }

    public void SendLeaveLevelMsg(int levelID ,int rankID)
    {
        Game.Player.LeaveLevelMsg msg = new Game.Player.LeaveLevelMsg();
		msg.m_LevelID = levelID;
		msg.m_Rank = rankID;
		SendMsgToWebServer(msg, _OnLeaveLevel, null);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendLeaveLevelMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("LeaveLevel");
        }
    }

    void _OnLeaveLevel(CWebServiceResult rslt)
    {
        Game.Player.LeaveLevelResultMsg msg = new Game.Player.LeaveLevelResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (msg.m_Result == eLeaveLevelResult.OK)
            {
                m_GameAdaptor.SelfData.SerializeFromJson(msg.m_Attributes);
                m_GameAdaptor.SelfData.AddCards(msg.m_CardList);
				m_GameAdaptor.SelfData.SetLevelRank (msg.m_LevelID, msg.m_Rank);
                m_GameAdaptor.SelfData.LevelInstance = null;
			}
            m_GameAdaptor.OnRcvLeaveLevelResultMsg(msg, null);
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendExploreLevelMsg(int levelID)
    {
        Game.Player.ExploreLevelMsg msg = new Game.Player.ExploreLevelMsg();
        msg.m_LevelID = levelID;
        SendMsgToWebServer(msg, _OnExploreLevel, null);

        TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
        controller.SetValue("SendExploreLevelMsg!");

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("ExploreLevel");
        }
    }

    void _OnExploreLevel(CWebServiceResult rslt)
    {
        Game.Player.ExploreLevelResultMsg msg = new Game.Player.ExploreLevelResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (msg.m_Result == eLeaveLevelResult.OK)
            {
                m_GameAdaptor.SelfData.SerializeFromJson(msg.m_Attributes);
                m_GameAdaptor.SelfData.AddCards(msg.m_CardList);
                m_GameAdaptor.SelfData.LevelInstance = null;

                if (msg.m_BindResult == -2)
                    SendUnbindRequest();
            }
            m_GameAdaptor.OnRcvExploreLevelResultMsg(msg, null);
        }
        else
        {
            MsgErrorFunction(nresult);

            if (OnExploreError != null)
                OnExploreError();
        }
    }

    public void SendGetCardAlbumMsg()
    {
        Game.Player.GetCardAlbumMsg msg = new Game.Player.GetCardAlbumMsg();
        SendMsgToWebServer(msg, _OnGetCardAlbum, null);

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetCardAlbum");
        }
    }

    void _OnGetCardAlbum(CWebServiceResult rslt)
    {
        Game.Player.GetCardAlbumResultMsg msg = new Game.Player.GetCardAlbumResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.SelfData.AddCards(msg.m_CardList);
                m_GameAdaptor.OnRcvGetCardAlbumResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendGetCardGroupMsg()
    {
        Game.Player.GetCardGroupMsg msg = new Game.Player.GetCardGroupMsg();
        SendMsgToWebServer(msg, _OnGetCardGroup, null);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendGetCardGroupMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetCardGroup");
        }
    }

    void _OnGetCardGroup(CWebServiceResult rslt)
    {
        Game.Player.GetCardGroupResultMsg msg = new Game.Player.GetCardGroupResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.SelfData.CardGroup = msg.m_CardIDs;
                m_GameAdaptor.OnRcvGetCardGroupResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendFormCardGroupMsg(List<string> CardGroup)
    {
        Game.Player.FormCardGroupMsg msg = new Game.Player.FormCardGroupMsg();
        msg.m_CardIDs = CardGroup;
        SendMsgToWebServer(msg, _OnFormCardGroup, null);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendFormCardGroupMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("FormCardGroup");
        }
    }

    void _OnFormCardGroup(CWebServiceResult rslt)
    {
        Game.Player.FormCardGroupResultMsg msg = new Game.Player.FormCardGroupResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.OnRcvFormCardGroupResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendSaleCardsMsg(List<string> CardsID)
    {
        Game.Player.SaleCardsMsg msg = new Game.Player.SaleCardsMsg();
        msg.m_CardIDs = CardsID;
        SendMsgToWebServer(msg, _OnSaleResult, CardsID);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendSaleCardsMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("SaleCards");
        }
    }

    void _OnSaleResult(CWebServiceResult rslt)
    {
        Game.Player.SaleCardsResultMsg msg = new Game.Player.SaleCardsResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                if (msg.m_Result == eSaleCardResult.OK)
                    m_GameAdaptor.SelfData.RemoveCards((List<string>)rslt.sCustomInfos[0]);
                m_GameAdaptor.OnRcvSaleCardsResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendFeedCardMsg(string fedCardID, List<string> feedIDs)
    {
        Game.Player.FeedCardMsg msg = new Game.Player.FeedCardMsg();
        msg.m_FedCardID = fedCardID;
        msg.m_FeedIDs = feedIDs;

        SendMsgToWebServer(msg, _OnFeedResult, feedIDs);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendFeedCardMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("FeedCard");
        }
    }

    void _OnFeedResult(CWebServiceResult rslt)
    {
        Game.Player.FeedCardResultMsg msg = new Game.Player.FeedCardResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        msg.m_FeedList = rslt.sCustomInfos[0] as List<string>;
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                if (msg.m_Result == eFeedCardResult.OK)
                {
                    m_GameAdaptor.SelfData.RemoveCards(msg.m_FeedList);
                    m_GameAdaptor.SelfData.RemoveCard(msg.m_FedCard.ID);
                    m_GameAdaptor.SelfData.AddCard(msg.m_FedCard);
                }
                m_GameAdaptor.OnRcvFeedCardResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }


    public void SendRankUpMsg(string rankUpCardID, List<string> materialsID)
    {
        Game.Player.CardRankupMsg msg = new Game.Player.CardRankupMsg();
        msg.m_CurrentCardID = rankUpCardID;
        msg.m_MaterialIDs = materialsID;

        SendMsgToWebServer(msg, _OnCardRankup, materialsID);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendRankUpMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("RankUp");
        }
    }

    void _OnCardRankup(CWebServiceResult rslt)
    {
        Game.Player.CardRankupResultMsg msg = new Game.Player.CardRankupResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);
        msg.m_MaterialIDs = rslt.sCustomInfos[0] as List<string>;
        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                if (msg.m_Result == eCardRankupResult.OK)
                {
                    m_GameAdaptor.SelfData.RemoveCard(msg.m_RanupkCard.ID);
                    m_GameAdaptor.SelfData.RemoveCards(msg.m_MaterialIDs);
                    m_GameAdaptor.SelfData.AddCard(msg.m_RanupkCard);

                }
                m_GameAdaptor.OnRcvCardRankupResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }
	
	#region temp card buying
	public void SendBuyGachaMsg(int gachaType, int gachaCount)
	{
        GUtMsg msg = new Game.Player.BuyGachaMsg();
        UnityEngine.Debug.Log("gachaType:" + gachaType.ToString());
        UnityEngine.Debug.Log("gachaCount:" + gachaCount.ToString());


        if (gachaType == 1 && gachaCount > 1)
            gachaCount++;
        

		(msg as Game.Player.BuyGachaMsg).m_GachaType = gachaType;
		(msg as Game.Player.BuyGachaMsg).m_Num = gachaCount;
        SendMsgToWebServer(msg, _OnBuyGacha, gachaType );

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("BuyGacha");
        }
	}
	
	void _OnBuyGacha(CWebServiceResult rslt)
	{
		Game.Player.BuyGachaResultMsg msg = new Game.Player.BuyGachaResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

		if (nresult == ErrorCode.Success)
        {
            msg.m_GachaType = (int)rslt.sCustomInfos[0];
            if (m_GameAdaptor != null)
            {
                if (msg.m_Result == eBuyGachaResult.OK)
                {
                    //set for level UI Display
                    m_GameAdaptor.SelfData.ClearNewCardRecord();
                    foreach (Game.Card card in msg.m_CardList)
                        if (!m_GameAdaptor.SelfData.CardRecords.ContainsKey(card.Info.ID))
                            m_GameAdaptor.SelfData.AddNewCardRecord(card.Info.ID);
                    m_GameAdaptor.SelfData.AddCards(msg.m_CardList);
                }
                m_GameAdaptor.OnRcvBuyGachaResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
	}
    #endregion

    public void SendGetActivateActivitiesMsg()
    {
        GetActivateActivitiesMsg msg = new GetActivateActivitiesMsg();
        SendMsgToWebServer(msg, _OnGetActivateActivities, null);

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetActivateActivities");
        }
    }

    void _OnGetActivateActivities(CWebServiceResult rslt)
    {
        ActivateActivitiesMsg msg = new ActivateActivitiesMsg();
        ErrorCode nResult = _PreProcessRecvMsg(msg, rslt);
        if (nResult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                foreach (int id in msg.m_Activities)
                {
                    ActivityInfo info = StaticData.Instance.FindActivityInfo(id);
                    if (info != null)
                    {
                        m_GameAdaptor.ActivityData.Activities.Add(id, info);
                    }
                }
                m_GameAdaptor.OnRevActivateActivitiesMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nResult);
        }
    }

    public void SendCmdMsg(string[] cmd)
    {
        Game.Player.ClientCmdMsg msg = new Game.Player.ClientCmdMsg();
        msg.m_Cmd = cmd;
        SendMsgToRegion(msg);
    }

    public void SendAddCardMsg(int cardInfoID, int lv, int count)
    {
        string[] cmds = new string[4];
        Game.Player.ClientCmdMsg msg = new Game.Player.ClientCmdMsg();

        cmds[0] = "addcard";
        cmds[1] = cardInfoID.ToString();
        cmds[2] = lv.ToString();
        cmds[3] = count.ToString();
        msg.m_Cmd = cmds;
        SendMsgToRegion(msg);
    }

	public void SendCardValuableMsg(List<string> cardID,List<bool> valueable)
	{
        Game.Player.UpdateValuableCardsMsg msg = new Game.Player.UpdateValuableCardsMsg();

        msg.m_CardIDs = cardID;
        msg.m_Values = valueable;
        SendMsgToWebServer(msg, _OnUpdateValuableCard, null);
	}
	
	void _OnUpdateValuableCard(CWebServiceResult rslt)
	{
		
	}

    public void SendPurchaseProductMsg(Game.eProductType type)
    {
        Game.Player.PurchaseProductMsg msg = new Game.Player.PurchaseProductMsg();

        msg.m_Type = type;
        SendMsgToWebServer(msg, _OnPurchaseProduct, null);

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("PurchaseProduct");
        }
    }

    void _OnPurchaseProduct(CWebServiceResult rslt)
    {
        Game.Player.PurchaseProductResultMsg msg = new Game.Player.PurchaseProductResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.OnRcvPurchaseProductResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }

    }
    
    public void SendGetCardRecordsResultMsg()
    {
        Game.Player.GetCardRecordsMsg msg = new Game.Player.GetCardRecordsMsg();

        SendMsgToWebServer(msg, _OnGetCardRecords);

        if (CountTimeout)
        {
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("GetCardRecords");
        }
    }

    void _OnGetCardRecords(CWebServiceResult rslt)
    {
        Game.Player.GetCardRecordsResultMsg msg = new Game.Player.GetCardRecordsResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.SelfData.CardRecords = msg.m_Records;
                m_GameAdaptor.OnRcvGetCardRecordsResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }
    public void SendGiftMsg()
    {
        Game.Player.GetOnlineGiftMsg msg = new Game.Player.GetOnlineGiftMsg();

        SendMsgToWebServer(msg, _OnGotOnlineGift);
    }

    void _OnGotOnlineGift(CWebServiceResult rslt)
    {
        Game.Player.GetOnlineGiftResultMsg msg = new Game.Player.GetOnlineGiftResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.OnRcvGetOnlineGiftResultMsg(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void CreatPlayerData(string name, int cardID)
    {
        if (name == null)
        {
        }
        else
        {
            int elementType = 0;

            if (cardID == 5)
                elementType = 0;
            else if (cardID == 331)
                elementType = 1;
            else
                elementType = 2;

            Game.Player.CreatePlayerMsg a = new Game.Player.CreatePlayerMsg();
            a.m_playerName = name;
            a.m_elementType = elementType;
            SendMsgToWebServer(a, m_GameAdaptor.OnRcvCreatePlayerResult, null);

            if (CountTimeout)
            {
                ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("CreatePlayer");
            }
        }
    }
	
    public void CreatPlayerData(string name, int cardID, string inviteCode)
    {
        if (name == null)
        {
        }
        else
        {
            int elementType = 0;
			
            if (cardID == 5)
                elementType = 0;
            else if (cardID == 331)
                elementType = 1;
            else
                elementType = 2;

            Game.Player.CreatePlayerMsg a = new Game.Player.CreatePlayerMsg();
            a.m_playerName = name;
            a.m_elementType = elementType;
            a.m_InviteCode = inviteCode;
            
            SendMsgToWebServer(a, m_GameAdaptor.OnRcvCreatePlayerResult, null);

            if (CountTimeout)
            {
                ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("CreatePlayer");
            }
        }
    }

    public void SendClearCardNewGot(List<string> cardsID)
    {
        Game.Player.ClearNewGotCardsMsg msg = new Game.Player.ClearNewGotCardsMsg();

        msg.m_CardIDs = cardsID;
        SendMsgToWebServer(msg, _OnClearCardNewGot, null);
        return;
    }

    void _OnClearCardNewGot(CWebServiceResult rslt)
    {
    }

    public void OnSynctest()
    {
        Debug.Log("Level Change Enter!");

        string[] resultLst = null;
        m_App.GetGameClient().GetCommandHelper().HandleCommand("player synctest", 99, ref resultLst);

    }


    void OnDestroy()
    {
        Stop();
    }

    IEnumerator ReconnectToServer(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        StartConnect();
        ServerMsgReciver.Instance.TimeOutControler.StopAll();
        m_ReconnectState = true;
    }
     

    public void SendSyncStaminaMsg()
    {
        Game.Player.SyncStaminaMsg msg = new Game.Player.SyncStaminaMsg();

        SendMsgToWebServer(msg, m_GameAdaptor.OnSyncStaminaMsg);
    }


    public void ResentTimeOutMsg()
    {
        if (UIPlayerManager.Instance.AlreadyInScreen)
        {
            CWebService.ReSendMsgs();
        }
        else
        {
            ServerMsgReciver.Instance.OnDataUpdateFinish = null;
            ServerMsgReciver.Instance.OnDataUpdateFinish += UIManager.Instance.ShowAnnouncement;
            ReLogin();
        }
    }

    //relogin for ticket expired
    public void ReLogin()
    {
        if (m_Account != string.Empty)
        {
            Login(m_loginType , m_Account , m_Password);
        }
    }

    #endregion
    #endregion

    #region ReconnectSetting

    public void MsgErrorFunction(ErrorCode errorCode)
    {
        if (errorCode == ErrorCode.ReLogin)
        {
            ReLogin();
            m_ReconnectState = true;

            m_MsgResent = m_MsgRecord;
            m_DelegateResent = m_DelegateRecord;
            m_sParamsResent = m_sParamsRecord;

            ServerMsgReciver.Instance.AfterReconnect = ReSentMsg;
        }
        else if (errorCode == ErrorCode.Update)
        {
        }
        else if (errorCode == ErrorCode.GetPlayerDate)
        {
            GetPlayer();
            m_ReconnectState = true;
            ServerMsgReciver.Instance.AfterReconnect = AfterReGetPlayer;
        }
        else if (errorCode == ErrorCode.Unkonw)
        {
            ServerMsgReciver.Instance.ShowTimeOutMsgBox();
        }
        else if (errorCode == ErrorCode.NetworkError)
        {
            ServerMsgReciver.Instance.ShowTimeOutMsgBox();
        }
    }

    public void ShowNeworkErrorMsg()
    {
        ServerMsgReciver.Instance.ShowTimeOutMsgBox();
    }

    public void ReSentMsg()
    {
        if (m_MsgResent != null && m_DelegateResent != null)
        {
            SendMsgToWebServer(m_MsgResent, m_DelegateResent, m_sParamsResent);
        }

        m_ReconnectState = false;
    }

    public void AfterReGetPlayer()
    {
        ServerMsgReciver.Instance.ShowErrorMsgBox(Game.StaticData.Instance.FindString(905));
        m_ReconnectState = false;
    }
    #endregion

    #region Nonchallance

    #region SendMessageToServer

    public void SendGetBindInfoMsg()
    {
        Game.Player.GetBindInfoMsg msg = new Game.Player.GetBindInfoMsg();
        SendMsgToWebServer(msg, m_GameAdaptor.OnGetBindInfoMsg);
    }

    public void SendCreateGRAccountMsg(string account, string password)
    {
        Game.Player.CreateGRAccountMsg msg = new Game.Player.CreateGRAccountMsg();
        msg.m_AccountName = account;
        msg.m_Password = password;
        SendMsgToWebServer(msg, m_GameAdaptor.OnCreateGRAccountMsg);
    }

    public void SendPromotionGiftRequest(string giftType)
    {
        Game.Player.PromotionGiftMsg msg = new Game.Player.PromotionGiftMsg();
        msg.m_GiftType = giftType;
        SendMsgToWebServer(msg, m_GameAdaptor.OnPromotionGiftResult);
    }

    public void SendServerTimeRequest()
    {
        Game.Player.GetServerTimeMsg msg = new Game.Player.GetServerTimeMsg();
        SendMsgToWebServer(msg, m_GameAdaptor.OnGetServerTime);
    }

    public void SendUnbindRequest()
    {
        Game.Player.UnbindMsg msg = new Game.Player.UnbindMsg();
        SendMsgToWebServer(msg, m_GameAdaptor.OnUnBindResult);
    }

    #endregion

    #endregion


    public void SendIAPVerify(string code)
    {
        Game.Player.IAPVerify msg = new Game.Player.IAPVerify();
        msg.m_sCode = code;
        msg.m_iItemItemStamp = 0;
        SendMsgToWebServer(msg, _OnIAPVeirfy);
    }

    public void SendIAPVerify(Dictionary<string, string> mapParam)
    {
        Game.Player.IAPVerify msg = new Game.Player.IAPVerify();
        string sStore = "apple";
        mapParam.TryGetValue("store", out sStore);
        if (sStore == "googleplay")
        {
            msg.FillGooglePlay(mapParam["purchase"], mapParam["sign"]);
        }
        else if (sStore == "twm")
        {
            msg.FillTWM(mapParam["trans_id"], mapParam["productID"]);
        }
        else if (sStore == "cht")
        {
            msg.FillCHT(mapParam["trans_id"], mapParam["productID"], mapParam["authReceipt"], mapParam["sandbox"]);
        }
        else if (sStore == "play168")
        {
            msg.FillPlay168(mapParam["order_id"], mapParam["trans_id"], mapParam["productID"], mapParam["sandbox"], mapParam["paymentID"], mapParam["amount"], mapParam["itemChange"]);
        }
        msg.m_iItemItemStamp = 0;
        SendMsgToWebServer(msg, _OnIAPVeirfy);
    }

    void _OnIAPVeirfy(CWebServiceResult rslt)
    {
        Game.Player.IAPVerifyResult msg = new Game.Player.IAPVerifyResult();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.OnIAPVerifyResult(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendIAPGetItemListRequest()
    {
        Game.Player.IAPGetItemList msg = new Game.Player.IAPGetItemList();
        SendMsgToWebServer(msg, _OnGetItemListRequest);
    }

    void _OnGetItemListRequest(CWebServiceResult rslt)
    {
        Game.Player.IAPGetItemListResult msg = new Game.Player.IAPGetItemListResult();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.OnIAPItemListResult(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendIAPHistoryCountRequest()
    {
        Game.Player.IAPHistoryCountMsg msg = new Game.Player.IAPHistoryCountMsg();
        SendMsgToWebServer(msg, _OnIAPHistoryCountRequest);
    }

    void _OnIAPHistoryCountRequest(CWebServiceResult rslt)
    {
        Game.Player.IAPHistoryCountResultMsg msg = new Game.Player.IAPHistoryCountResultMsg();
        ErrorCode nresult = _PreProcessRecvMsg(msg, rslt);

        if (nresult == ErrorCode.Success)
        {
            if (m_GameAdaptor != null)
            {
                m_GameAdaptor.OnIAPHistoryCountResult(msg, null);
            }
        }
        else
        {
            MsgErrorFunction(nresult);
        }
    }

    public void SendRedeemPromoCode(string strPromoCode)
    {
        Game.Player.RedeemPromoCodeMsg msg = new Game.Player.RedeemPromoCodeMsg();
        msg.m_strPromoCode = strPromoCode;
        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvRedeemPromoCode);
    }

    public void SendGetRewardCoins()
    {
        Game.Player.GetRewardCoinsMsg msg = new Game.Player.GetRewardCoinsMsg();
        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvGetRewardCoins);
    }

    public void SendLoseLevelMsg()
    {
        Game.Player.LoseLevelMsg msg = new Game.Player.LoseLevelMsg();
        SendMsgToWebServer(msg, null);
    }

    public void SendGetSystemMailMsg()
    {
        Game.Player.GetSystemMailMsg msg = new Game.Player.GetSystemMailMsg();
        SendMsgToWebServer(msg, null);
    }
    //------------------------------------------------------------------------
    public void SendPurchaseCardMsg(List<int> cardIDList)
    {
        Game.Player.PurchaseCardMsg msg = new Game.Player.PurchaseCardMsg();
        msg.m_CardIDList = cardIDList;
        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvPurchaseCardResult);

        if (CountTimeout)
        {
            TextValueController controller = ServerMsgReciver.Instance.waitingPage.GetComponent<TextValueController>();
            controller.SetValue("SendPurchaseCardMsg!");
            ServerMsgReciver.Instance.TimeOutControler.StartTimeOutControler("PurchaseCard");
        }
    }

    //------------------------------------------------------------------------
    public void SendGetInviteCodeMsg()
    {
        Game.Player.GetInviteCodeMsg msg = new Game.Player.GetInviteCodeMsg();
        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvGetInviteCodeResult);
    }
    //------------------------------------------------------------------------
    public void SendCheckInviteCodeRewardMsg()
    {
        Game.Player.CheckInviteCodeRewardMsg msg = new Game.Player.CheckInviteCodeRewardMsg();
        SendMsgToWebServer(msg, null);
    }
    //------------------------------------------------------------------------
    public void SendEnterInvitationCodeMsg(string invitationCode)
    {
        Game.Player.EnterInvitationCodeMsg msg = new Game.Player.EnterInvitationCodeMsg();
        msg.m_InvitationCode = invitationCode;
        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvEnterInvitationCodeResult);
    }

    public void SendValidateInvitationCodeMsg(string sInvitationCode)
    {
        Game.Player.ValidateInvitationCodeMsg msg = new Game.Player.ValidateInvitationCodeMsg();
        msg.m_InvitationCode = sInvitationCode;
        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvValidateInvitationCodeResult);
    }

    public void SendGetSocialNetworkRewardMsg(Game.Player.GetSocialNetworkRewardMsg.SocialNetworkType type, Game.Player.GetSocialNetworkRewardMsg.SocialNetworkRewardType rewardType, string parameter)
    {
        Game.Player.GetSocialNetworkRewardMsg msg = new Game.Player.GetSocialNetworkRewardMsg();

        msg.m_SocialNetworkType = type;
        msg.m_RewardType = rewardType;
        msg.m_Parameter = parameter;

        SendMsgToWebServer(msg, m_GameAdaptor.OnRecvGetSocialNetworkRewardResult);
    }
}
