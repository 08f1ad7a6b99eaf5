/*
 * Holds the player's state for the whole scene. It owns a PlayerData and an ActivityData created
 * in Awake, a card list rebuilt from the player's card album and kept sorted, and flags and values
 * that other screens set and read between scenes. The static Instance is only read and written
 * through its property, so something else must assign it before callers use it. Level and
 * card-group queries pass straight to SelfData and ActivityData, so replacing SelfData changes
 * every later answer. It also keeps a server-minus-local clock offset on SelfData, refreshed when
 * the app resumes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
using GLib;

public class UIPlayerManager : MonoBehaviour {

    /// <summary>
    /// Shared reference behind Instance; Awake does not assign it, so it stays null until a caller
    /// sets Instance.
    /// </summary>
    private static		UIPlayerManager instance;
    
    //----------------------------------------------
    private PlayerData m_PlayerData;
    private ActivityData m_ActivityData;

    /// <summary>
    /// Filled only by UpdatePlayerData from SelfData.CardAlbum and sorted in place; Awake starts it
    /// empty.
    /// </summary>
    private List<Card>				m_CardList;						//卡片列表
    private Card					m_FedCard;
    private float					m_FedCardExpRatio;
    private List<Card>				m_GachaCard;
    private List<Card>				m_PurchaseCard;
    private Level					m_MissionResult;
    private Card					m_RankUpCard;
    private bool					m_EnterLevelState;
    private bool					m_SceneState;

    private GameObject				m_CardItemRef;
    private GameObject				m_CardButtonRef;
    private GameObject				m_CardPreLoadSpace;
    private Dictionary<string, GameObject>	m_CardItemMap;
    private Dictionary<int, GameObject>		m_IllustrationMap;
    private bool					m_NewPlayer;
    private int						m_LevelGroupEnter;
    private MissionEventManager.LevelGroupType m_LevelGroupTypeEnter;
    private int					m_LevelGroupIDEnter;
    private List<RuntimeLevelGroup>	m_BonusLevel;

    private bool					m_isWithGR = false;
    private bool					m_isWithOfferWall = false;
    private int						m_GRLoadingID;

    /// <summary>
    /// -1 means no server time has been received yet, and CheckSystemTime does nothing while it
    /// holds that value.
    /// </summary>
    private long					m_ServerTimeSec = -1;
    private long					timedifSec = 3600;
	private string					m_PelvoNoUID = string.Empty;
	private string					m_AccountStr;
    

    private bool					m_AlreadyInScreen;
    /// <summary>
    /// Last sort applied by SortCardList, reused by UpdatePlayerData so a refresh keeps the chosen
    /// order; starts as NewCard.
    /// </summary>
    private SortType				m_currentSort;
    //----------------------------------------------
    public Level CombatLevel {
        get { return SelfData.LevelInstance; }
    }
    public List<Card> CardList {
        get { return m_CardList; }
    }
    public List<string> CardGroupID {
        get { return SelfData.CardGroup; }
    }

    public Card FedCard {
        get { return m_FedCard; }
        set { m_FedCard = value; }
    }

    public float FedCardExpRatio {
        get { return m_FedCardExpRatio; }
        set { m_FedCardExpRatio = value; }
    }
    
    public SortType CurrentSort {
        get { return m_currentSort;}
    }

    public List<Card> GachaCard {
        get { return m_GachaCard; }
        set { m_GachaCard = value; }
    }

    public List<Card> PurchaseCard {
        get { return m_PurchaseCard; }
        set { m_PurchaseCard = value; }
    }

    public Card RankUpCard {
        get { return m_RankUpCard; }
        set { m_RankUpCard = value; }
    }

    public Level MissionResult {
        get { return m_MissionResult; }
        set { m_MissionResult = value; }
    }
    
    public bool EnterLevelState {
        get { return m_EnterLevelState; }
        set { m_EnterLevelState = value; }
    }

    public bool SceneState {
        get { return m_SceneState; }
        set { m_SceneState = value; }
    }

    public Dictionary<string, GameObject> CardItemMap {
        get { return m_CardItemMap; }
    }

    public Dictionary<int, GameObject> IllustrationMap {
        get { return m_IllustrationMap; }
    }

    public bool NewPlayer {
        get { return m_NewPlayer; }
        set { m_NewPlayer = value; }
    }

    public bool AlreadyInScreen {
        get { return m_AlreadyInScreen; }
        set { m_AlreadyInScreen = value; }
    }

    public PlayerData SelfData {
        get { return m_PlayerData; }
        set { m_PlayerData = value; }
    }

    public ActivityData ActivityData {
        get { return m_ActivityData; }
        set { m_ActivityData = value; }
    }

    public int LevelGroupEnterCount {
        get { return m_LevelGroupEnter; }
        set { m_LevelGroupEnter = value; }
    }

    public MissionEventManager.LevelGroupType LevelGroupTypeEnter {
        get { return m_LevelGroupTypeEnter; }
        set { m_LevelGroupTypeEnter = value; }
    }

    public int LevelGroupIDEnter {
        get { return m_LevelGroupIDEnter; }
        set { m_LevelGroupIDEnter = value; }
    }

    public List<RuntimeLevelGroup> BonusLevel {
        get { return m_BonusLevel; }
        set { m_BonusLevel = value; }
    }

    public bool IsWithGR {
        get { return m_isWithGR; }
        set { m_isWithGR = value;}
    }

    public bool IsWithOfferWall {
        get { return m_isWithOfferWall; }
        set { m_isWithOfferWall = value;}
    }

    public int GRLoadingID {
        get { return m_GRLoadingID; }
        set { m_GRLoadingID = value; }
    }

    public long ServerTimeSec {
        get { return m_ServerTimeSec; }
        set { m_ServerTimeSec = value; }
    }

    public string PelvoNoUID {
        get { return m_PelvoNoUID; }
        set { m_PelvoNoUID = value; }
    }

	public string AccountStr {
		get {return m_AccountStr;}
		set {m_AccountStr = value;}
	}

    public static UIPlayerManager Instance {
        get { return instance; }
        set { instance = value; }
    }
    //-------------------------------------------Init
    void Awake() {
        m_CardList = new List<Card>();
        m_currentSort = SortType.NewCard;
        m_EnterLevelState = false;

        m_CardItemMap = new Dictionary<string, GameObject>();
        m_IllustrationMap = new Dictionary<int, GameObject>();

        m_PlayerData = new PlayerData();
        m_ActivityData = new ActivityData();
    }
    void Start() {}
    //-------------------------------------------
    public Card FindCardWithStringID(string cardID) {
        return SelfData.FindCard(cardID);
    }

    //-------------------------------------------
    public Level GetMissionResult() {
        return m_MissionResult;
    }

    /// <summary>
    /// Copies the keys of the available-level map into a new list, so the order follows that
    /// SortedDictionary's key ordering; the map comes from a fresh GetAvaliableLevel call each
    /// time.
    /// </summary>
    public List<LevelGroupInfo> GetTotalLevelGroup() {
        List<LevelGroupInfo> groupAvaliable = new List<LevelGroupInfo>();
        foreach(LevelGroupInfo info in ActivityData.GetAvaliableLevel(SelfData).Keys) {
            groupAvaliable.Add(info);
        }
        return groupAvaliable;
    }

    /// <summary>
    /// Returns null, not an empty list, when the group is not a key of the current available-level
    /// map, so callers must check for it.
    /// </summary>
    public List<LevelInfo> GetLevelInfoList(LevelGroupInfo gruopInfo) {
        List<LevelInfo> levelInfoList;
        if(ActivityData.GetAvaliableLevel(SelfData).TryGetValue(gruopInfo, out levelInfoList))
            return levelInfoList;
        else
            return null;
    }

    public bool IsLevelGroupClear(int stageID) {
        return SelfData.IsLevelGroupClear(stageID);
    }

    public bool IsLevelClear(int levelID) {
        return SelfData.IsLevelClear(levelID);
    }
    /// <summary>
    /// The order of steps matters: the list is rebuilt from SelfData.CardAlbum and re-sorted with
    /// the remembered sort type, and only then are UIStaterUnit views refreshed, so they read the
    /// sorted list.
    /// </summary>
    public void UpdatePlayerData() {        
        SetCardList(SelfData.CardAlbum);                           
        SortCardList(m_currentSort);
        UIStaterUnit.RefreshAll();
    }

    /// <summary>
    /// Clears and refills the same list object, so references callers hold through CardList stay
    /// valid. The order is the album's enumeration order until SortCardList runs.
    /// </summary>
    private void SetCardList(Dictionary<string, Card> CardAlubm) {
        m_CardList.Clear();
        Dictionary<string, Card>.ValueCollection CardValues = CardAlubm.Values;
        foreach(Card card in CardValues) {
            m_CardList.Add(card);
        }
    }

    /// <summary>
    /// Sorts m_CardList in place through CardsSorting and stores the type, so the next
    /// UpdatePlayerData repeats it and CurrentSort reports it.
    /// </summary>
    public void SortCardList(SortType type) {
        CardsSorting tmp = new CardsSorting();
        tmp.Type = type;
        tmp.SortCards(m_CardList);
        m_currentSort = type;
    }

    /// <summary>
    /// Works on a copy of SelfData.CardGroup, so the player's group list keeps its own order; Sort
    /// uses the default string comparison.
    /// </summary>
    public List<string> GetSortedGroupID() {
        List<string> SortGroup = new List<string>();
        SortGroup = new List<string>(CardGroupID);
        SortGroup.Sort();
        return SortGroup;
    }

    public void SetCardItemPreLoad(GameObject cardbuttonRef,GameObject itemRef, GameObject cardPreLoadSpace) {
        m_CardButtonRef = cardbuttonRef;
        m_CardItemRef = itemRef;
        m_CardPreLoadSpace = cardPreLoadSpace;
    }

    public SortedDictionary<LevelGroupInfo, List<LevelInfo>> GetAvaliableLevel() {
        return ActivityData.GetAvaliableLevel(SelfData);
    }

    public List<List<RuntimeLevelGroup>> GetRuntimeLevelGroup() {
        return ActivityData.GetRuntimeLevelGroup(SelfData);
    }

    /// <summary>
    /// Keeps CardGroupID order but drops null IDs and IDs with no entry in CardAlbum, so the result
    /// can be shorter than the group. Example: IDs A, null, B where only A is in the album give a
    /// one-card list.
    /// </summary>
    public List<Card> GetCardGroupCards() {
        List<Card> cards = new List<Card>();
        for(int i=0;i<CardGroupID.Count;i++) {
            if(CardGroupID[i]!=null) {
                Card tmp;
                SelfData.CardAlbum.TryGetValue(Instance.CardGroupID[i],out tmp);
                if(tmp!=null)
                    cards.Add(tmp);
            }
        }
        return cards;
    }

    /// <summary>
    /// Instantiates the teaching prefab only when no NewPlayerTeaching instance exists and
    /// UISceneManager holds a prefab. The new object's component becomes
    /// NewPlayerTeaching.Instance, so repeated calls do not stack copies.
    /// </summary>
    public void AddNewPlayerTeachingObject() {
        if(NewPlayerTeaching.Instance==null) {
            GameObject tmp = (UISceneManager.Instance!=null)?UISceneManager.Instance.newPlayerTeaching:null;
            if(tmp!=null)
                NewPlayerTeaching.Instance = ((GameObject)GameObject.Instantiate(tmp)).GetComponent<NewPlayerTeaching>();
        }
    }

    /// <summary>
    /// Destroys the current teaching object and also clears the prefab reference on UISceneManager,
    /// so a later AddNewPlayerTeachingObject finds no prefab and creates nothing.
    /// </summary>
    public void ClearUpNewPlayerReference() {
        if(NewPlayerTeaching.Instance!=null)
            Destroy(NewPlayerTeaching.Instance.gameObject);
        if(UISceneManager.Instance!=null)
            UISceneManager.Instance.newPlayerTeaching = null;
    }

    /// <summary>
    /// Unity passes false when the app resumes. The server clock is re-requested then, but only
    /// once AlreadyInScreen is set, so a resume before that point skips the sync.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if(!pauseStatus&&m_AlreadyInScreen) {
            RequestServerTime();
        }
    }

    /// <summary>
    /// Does nothing unless ServerMsgReciver reports PlayerState. The callback is installed before
    /// the request is sent so the reply reaches ReciveServerTime, and each call replaces any
    /// earlier OnGetServerTimeFinish handler.
    /// </summary>
    public void RequestServerTime() {
        if(ServerMsgReciver.Instance.PlayerState) {
            ServerMsgReciver.Instance.OnGetServerTimeFinish = new ServerMsgReciver.ServerTimeRequest(ReciveServerTime);
            ServerAssist.Instance.SendServerTimeRequest();
        }
    }
    
    
    private void ReciveServerTime(long serverTime) {
        m_ServerTimeSec = serverTime;
        CheckSystemTime();
    }
    /// <summary>
    /// Stores the server time minus the value GUtTime.DataTimeToUnixTime gives for the current UTC
    /// time. Example: server 1000 and local 990 give LocalServerTimeDis 10, a positive offset
    /// meaning the server is ahead.
    /// </summary>
    public void CheckSystemTime() {
        if(m_ServerTimeSec!=-1) {
            long LocalTimeNow = GUtTime.DataTimeToUnixTime(System.DateTime.UtcNow);
            SelfData.LocalServerTimeDis = m_ServerTimeSec - LocalTimeNow;
        }
    }

    #region public function
    /// <summary>
    /// Same effect as the IsWithGR setter; WithOfferWall below likewise mirrors IsWithOfferWall.
    /// </summary>
    public void WithGR(bool isWithGR) {
        m_isWithGR = isWithGR;
    }
    public void WithOfferWall(bool isWithOfferWall) {
        m_isWithOfferWall = isWithOfferWall;
    }
    #endregion
}
