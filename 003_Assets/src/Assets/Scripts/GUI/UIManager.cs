/*
 * Drives the menu scene's page switching: Awake spawns the cat-house scene root and publishes the
 * component through the static Instance property, and the Show and Load methods move between the
 * start, login, main, mission, reward, shop and sub-window pages by calling the page managers
 * wired in the inspector. After a battle, CheckPlayerScreen (reached by SendMessage from the scene
 * manager) snapshots the pre-battle level, experience and group-clear state, sends the leave-level
 * message and registers LoadMissionScreen or LoadRewardScreen as the sole handler for the server's
 * data-update-finished event. LoadRewardScreen then compares that snapshot with the refreshed
 * player data. Objects passed to AddGenerateObject are destroyed as one batch by
 * ReleaseGenerateObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes or
	/// after it is destroyed.
	/// </summary>
	private	static	UIManager			inst;

	public GameObject ProgressBarRef;

	//畫面
	public GameObject StartScreen;
	public MainPageManager MainScreen;
	public SystemPageManager SystemScreen;
	public SubWindowManager subWindows;
	public UIStringManager stringManager;
	public UIBackgroundManager background;
	public UITapjoyWindows	tapjoyScreen; 
	public UIPageManager soldierPageManager;
	public ShopPageManager shopManager;
	public MissionEventManager missionManager;
	public LoginManager loginManager;
	public TrainingManager trainingManager;
	public OtherListManager otherListManager;
	public GameObject teachingScreenPanel; 

	public ServerMsgReciver serverMsgReciver;

	public GameObject catHouseSceneRootRef;
	public GameObject grLoadingRef;	
	private CCatHouseSceneHandler catHouse;

	private List<GameObject> m_GenerateObject;

	private DataLoader       _Loader;
	private DataLoaderLite   _LoaderLite;
	/// <summary>
	/// Player level, experience and level-group clear state, captured just before the leave-level
	/// message is sent for a nonzero battle result; LoadRewardScreen compares them with the data
	/// the server returns.
	/// </summary>
	private int	m_BeforeLevelLV;
	private int m_BeforeExp;
	private bool m_BeforeLevelClear;

	// Use this for initialization
	void Awake () 
	{
		// The cat-house root is spawned before inst is published, so CatHouse and the show and
		// hide cat-house methods have a handler from the moment Instance is reachable.
		GameObject obj = (GameObject)Instantiate(catHouseSceneRootRef);
		catHouse = obj.GetComponent<CCatHouseSceneHandler>();

		inst = this;
	}

	void OnDestroy()
	{
		inst = null;
		MRelease.ClearAllObjectPoint(this);
	}

	void Start () {		
		
	}	

	//檢查返回的畫面
	void CheckPlayerScreen()
	{
		// Runs only when a battle has just ended; the flag is cleared below, so a repeated call
		// does nothing.
		if(!UIPlayerManager.Instance.EnterLevelState)
		{
			return;
		}
		
		ServerMsgReciver.Instance.HideWaitingPage();
		LoginManager loginPage	=	StartScreen.GetComponent<LoginManager>();
		loginPage.HideEnterPage();
		
		UIPlayerManager.Instance.EnterLevelState = false;

		// If the key is absent, TryGetValue leaves 0, so a missing result takes the same path as a
		// stored 0.
		int BattleResult	=	0;
		
		CrossSceneDataModel.Instance.intTable.TryGetValue("BattleResult", out BattleResult);

		SystemScreen.EnableBlocker(false);

		Game.LevelInfo data = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID);                       

		UIPlayerManager.Instance.BonusLevel = UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData)[(int)Game.eLevelType.Bonus];

		if(BattleResult == 0)
		{
			ServerAssist.Instance.SendLeaveLevelMsg(data.m_ID,0);
			ServerMsgReciver.Instance.ShowWaitingPage();
			// Assigning null first drops any handler left from an earlier call, so only the screen
			// chosen here runs when the update finishes.
			ServerMsgReciver.Instance.OnDataUpdateFinish = null;
			ServerMsgReciver.Instance.OnDataUpdateFinish += new  ServerMsgReciver.DataUpdateFinish(LoadMissionScreen);    
		}
		else
		{            
			// The snapshot is taken before the leave message goes out, so it reflects the player
			// before the server applies rewards.
			m_BeforeLevelLV = UIPlayerManager.Instance.SelfData.Level;
			m_BeforeLevelClear = UIPlayerManager.Instance.IsLevelGroupClear(data.LevelGroupID);
            m_BeforeExp = UIPlayerManager.Instance.SelfData.Exp;
            ServerAssist.Instance.SendLeaveLevelMsg(data.m_ID,1);
			ServerMsgReciver.Instance.ShowWaitingPage();
			ServerMsgReciver.Instance.OnDataUpdateFinish = null;
			ServerMsgReciver.Instance.OnDataUpdateFinish += new  ServerMsgReciver.DataUpdateFinish(LoadRewardScreen);
		}
		
		// The result is removed so a later scene load does not act on a stale battle result.
		CrossSceneDataModel.Instance.intTable.Remove("BattleResult");
		SupportList.m_StrangerList.Clear();
	}

	/// <summary>
	/// Looks up the level behind the player's current level instance, takes the runtime groups
	/// listed for its custom type, and returns true only if one of them has that level's group ID;
	/// List.Find returns null when none does.
	/// </summary>
	public bool CheckEnterLevel()
	{
		Game.LevelInfo data = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.SelfData.LevelInstance.m_InfoID);
		List<Game.RuntimeLevelGroup> list =UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData)[data.m_CustomType];
		Game.RuntimeLevelGroup group  =  list.Find(i=>i.m_GroupInfo.m_ID == data.LevelGroupID);
		return (group == null)?false:true;
	}

	//載入主畫面
	public void LoadMainScreen()
	{		
		// showNormal stays true when there is no level instance and is set back to true if
		// EnterLevel fails, so in both cases the normal main screen is shown below.
		bool showNormal = true;
		if(UIPlayerManager.Instance.SelfData.LevelInstance!=null)
		{
			showNormal = false;
    		UIPlayerManager.Instance.MissionResult	=	UIPlayerManager.Instance.CombatLevel;	

			if (!UIPlayerManager.Instance.IsWithGR)
			{			
				ServerMsgReciver.Instance.ShowWaitingPage();
				if(!missionManager.EnterLevel())
				{
					ServerMsgReciver.Instance.HideWaitingPage();					
					missionManager.CancelEnterLevel();
					showNormal = true;
				};
			}
			else
			{
					GameObject LoadingPage = ShowGRLoadingPage();											
					LoadingPage.GetComponent<GRLoadingScreen>().OnScreenClickEvent = missionManager.EnterLevelQuick;
					LoadingPage.GetComponent<GRLoadingScreen>().StartEnterBattleProcess();			
			}
		}	

		if (showNormal) {
			LoginManager loginPage = StartScreen.GetComponent<LoginManager>();		
			loginPage.HideEnterPage();
			LoadMainScreenCallback();
		}
	}

    public void LoadMainScreenCallback()
    {       
        loginManager.HideAllChildPage();
        stringManager.ShowAllLabelString();
        MainScreen.UpdatePlayerData();
        MainScreen.ShowPlayerStatus();
        MainScreen.ShowMainMenu();

        ShowMain();
        tapjoyScreen.StartTapjoyPage();		
        SystemScreen.EnableBlocker(false);
    }//載入任務地圖

    public void LoadMissionScreen()
	{
		stringManager.ShowAllLabelString();		
		MainScreen.UpdatePlayerData();
		MainScreen.ShowPlayerStatus();
		MainScreen.ShowMainMenu();
		missionManager.EndMissionBackFunction();		
		ShowCatHouseSceneRoot();
		subWindows.SetActivePageID(0);
	}

	public void LoadRewardScreen()
	{		
		stringManager.ShowAllLabelString();		
		MainScreen.UpdatePlayerData();
		MainScreen.ShowPlayerStatus();
		MainScreen.ShowMainMenu();

		//判斷升級
		int BeforeExp = 0;
		// Example: m_BeforeExp 80 plus a reward of 30 gives 110; with the level unchanged and
		// NextLvExp 100, this counts as a level-up, while a changed level counts only if it rose.
		int ExpReward	=	UIPlayerManager.Instance.MissionResult.GetTotalEnemyReward().m_Exp;
		BeforeExp = m_BeforeExp+ExpReward;
			
		bool UpLevel = false;
		if(	m_BeforeLevelLV == UIPlayerManager.Instance.SelfData.Level ) 
		{
			UpLevel = ( BeforeExp >= UIPlayerManager.Instance.SelfData.NextLvExp ) ? true:false;
		}
		else
		{
			UpLevel = ( m_BeforeLevelLV <  UIPlayerManager.Instance.SelfData.Level ) ? true:false;
		}

		//判斷任務清空
		bool MissionClear = false;
		Game.LevelInfo data = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID);
		// MissionClear is true only when the group was not clear before the battle and is clear
		// now, so replaying a cleared group never reports it again.
		if(!m_BeforeLevelClear && UIPlayerManager.Instance.SelfData.IsLevelGroupClear(data.LevelGroupID))
		{
			MissionClear = true;
		}

		missionManager.ShowRewardPage(UpLevel,MissionClear,m_BeforeExp,m_BeforeLevelLV);
		ShowCatHouseSceneRoot();
		subWindows.SetActivePageID(0);
	}

    //關閉主畫面
    public void HideMainScreen()
    {
        MainScreen.HidePlayerStatus();
        MainScreen.HideMainMenu();
        MainScreen.HideSubWindows();
        LoginManager loginPage              =   StartScreen.GetComponent<LoginManager>();
        loginPage.HideEnterPage();
    }

    public void ShowAnnouncement()
    {
        HideMainScreen();
        loginManager.ShowAnnouncement();
    }

    public void ShowFirstPage()
    {
		subWindows.ShowPage7(gameObject);
    }

    public void ShowMain()
    {
        // ShowMain removes itself from OnPageOut after being triggered, and ShowMissionScreen
        // removes it too, so a later page-out does not run the main screen's first show over the
        // mission map.
        SystemScreen.OnPageOut -= ShowMain;
		MainScreen.FirstShow();		
    }

	//顯示任務地圖
	public void ShowMissionScreen()
    {
        SystemScreen.OnPageOut -= ShowMain;
		MainScreen.ShowMissionScreen();
	}

    public void ShowTrainPage()
    {
		subWindows.ShowPageDirectly(1);		
		soldierPageManager.ShowPage(4);		
    }
    public void ShowSellingPage()
    {
		subWindows.ShowPageDirectly(1);
		soldierPageManager.ShowPage(3);		
    }

    public void ShowTrainingWithCard(Game.Card card)
    {
        ShowTrainPage();
        trainingManager.ShowTrainingPageWithCard(card);
    }	

    public void ShowStartPage()
    {
        ITapjoyAD.DisplayAD(1);         
		StartScreen.SendMessage("ShowDefaultPage",gameObject , SendMessageOptions.DontRequireReceiver);
    }

    public void ShowLoginPage()
	{
        subWindows.SetActivePageID(-1);
        ITapjoyAD.HideAD();
        loginManager.DestoryCreatCharPage();
		StartScreen.GetComponent<LoginManager>().ShowLoginPage();
    }

	public static UIManager Instance
	{
		get
		{
			return inst;
		}
	}

    public void AddGenerateObject(GameObject item)
    {        
        if(m_GenerateObject == null)
        {
            m_GenerateObject = new List<GameObject>();
        }

        m_GenerateObject.Add(item);
    }

    public void ReleaseGenerateObject()
    {        
        if(m_GenerateObject == null)
        {
            m_GenerateObject = new List<GameObject>();
        }

        // Each tracked object is destroyed and the list is then emptied, so a later call does not
        // destroy the same objects again.
        for(int i = 0 ; i < m_GenerateObject.Count ;i++)
        {
            Destroy(m_GenerateObject[i]);
        }

        m_GenerateObject.Clear();
    }

    public CCatHouseSceneHandler CatHouse
    {
        get
        {
            return catHouse;
        }
    }
	
	public void ShowCatHouseSceneRoot()
	{
		catHouse.ShowPlayerCatHouse();
	}

	public void HideCatHouseSceneRoot()
	{
		catHouse.HidePlayerCatHouse();
	}

	public void ShowBuyGoldList()
	{
		subWindows.ShowPageDirectly(3);		
		subWindows.SetActivePageID(3);
		shopManager.ShowBuyGoldList();
	}

	public void ShowAddFriendSpace()
	{
		subWindows.HideAll();
		subWindows.SetActivePageID(3);
		shopManager.ShowAddFriendSpace();
	}

	void DisplayAddFriendSpace()
	{
		shopManager.ShowAddFriendSpace();
	} 

	public void ShowGRConnect()
	{		
		subWindows.ShowPageDirectly(5);
		subWindows.SetActivePageID(5);
		otherListManager.ShowGRConnect();
	}
	
	public void TeachingFinishScreen()
	{		
	}

	public GameObject ShowGRLoadingPage()
	{		
		GameObject obj = NGUITools.AddChild(teachingScreenPanel,grLoadingRef);
		obj.transform.localPosition = new Vector3(0,0,-300);
				
		List<int> tempList = Game.StaticData.Instance.GetGRLoadingIDList();
		
		// Random.Range with int arguments excludes the upper bound, so with three IDs the index is
		// 0, 1 or 2; the list must not be empty.
		int loadingID = tempList[Random.Range(0,tempList.Count)];

		UIPlayerManager.Instance.GRLoadingID = loadingID;

		return obj;
	}
}
