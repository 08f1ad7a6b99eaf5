/*
 * Runs the mission-selection screens and the hand-off into battle, in this order: level group
 * list, level list, support list, team page, an enter-level request to the server, then a scene
 * load. Each list and team page is created from a prefab reference as a child of this object and
 * given callbacks back into this component. Each of those pages is also stored in m_CurrentPage,
 * so EndCurrentPage can ask it to leave. Selections pass from page to page through fields such as
 * m_LevelGroupOnSelect, m_LevelOnSelect and m_SupportInfo, so a later page needs the earlier
 * choice to have been made. Before the battle loads, enemy, team, skill, element and drop data are
 * packed into CrossSceneDataModel tables. After a battle, ShowRewardPage and
 * EndMissionBackFunction return the player to the matching list, and new-player tutorial steps are
 * checked and advanced through NewPlayerTeaching along the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using Game.Contact;

public class MissionEventManager : MonoBehaviour 
{    
    /// <summary>
    /// Stored level data uses a numeric m_CustomType that EnterLevel maps onto this enum with a
    /// switch: 0 becomes WarLevel, 1 becomes BonusLevel and 2 becomes EventLevel. That order
    /// differs from the declaration order here, so convert through that switch and never by
    /// casting.
    /// </summary>
    public enum LevelGroupType
    {
        WarLevel,
        EventLevel,
        BonusLevel,
        End,
    }

    /// <summary>
    /// The LevelGroupList page passes this to ReciveLevelGroupOnSelect. That method reads only
    /// runTimeLevelGroup and levelGroupType; the other fields travel with the page's own data.
    /// </summary>
    public sealed class MissionInfo
    {
        public LevelGroupType levelGroupType;
        public RuntimeLevelGroup runTimeLevelGroup;
        public ActivityInfo activeInfo;
        public RemainTimeType remainTimeType;
        public int remainTime;
        public bool stageClear;
    }

    /// <summary>
    /// The LevelList page passes this to ReciveLevelOnSelect. There runtimeLevel supplies the
    /// selected level, and staminaCost is compared with the player's current stamina to decide
    /// whether the mission can start.
    /// </summary>
    public sealed class SubMissionInfo
    {
        public LevelGroupType levelGroupType;
        public RuntimeLevel runtimeLevel;
        public bool levelClear;
        public int staminaCost;
    }

    /// <summary>
    /// Serves the buy-gold, training and selling pages. The GR connect prompt goes through
    /// UIManager.Instance instead of this reference.
    /// </summary>
    public UIManager uiManager;
    /// <summary>
    /// Receives the OnLoadScene message in LoadGameScene, which starts the move to the battle
    /// scene.
    /// </summary>
    public GameObject sceneLoader;
    /// <summary>
    /// Must carry a MarqueeManager, because ChangeMarqueeLabel fetches it on every label change
    /// from the list pages.
    /// </summary>
    public GameObject marquee;
    public GameObject statminaScreen;
    /// <summary>
    /// Prefab for the card-capacity dialog opened by ShowWarehouseScreen.
    /// </summary>
    public GameObject warehouseScreen;
    /// <summary>
    /// This and the prefab references below are created with NGUITools.AddChild under this object.
    /// Each prefab must carry the component that its Show method fetches with GetComponent, or the
    /// callback wiring fails on a null component.
    /// </summary>
    public GameObject rewardPageRef;
    public GameObject SupportInviterRef;
    public GameObject SupportListRef;
    public GameObject missionMemberRef;
    public GameObject levelGroupListRef;
    public GameObject levelListRef;
    public GameObject uiMsgBoxRef;
    public GameObject uiMsgBoxMailRef;
    public GameObject grLoadingRef;

    #region Events
    public delegate void PageLeaveEvent();

    public PageLeaveEvent OnPageLeaveFunction = null;
    #endregion

    /// <summary>
    /// Filled by GetRuntimeLevelGroup. The page methods below call
    /// ActivityData.GetRuntimeLevelGroup again each time and do not read this cache.
    /// </summary>
    private List<List<RuntimeLevelGroup>> m_RuntimeLevelList;

    private LevelGroupInfo m_StageOnSelect;
    /// <summary>
    /// Set in ReciveLevelOnSelect. ShowSupportList reads the level's name from it and StartMission
    /// reads its ID, so a level has to be selected before either runs.
    /// </summary>
    private LevelInfo m_LevelOnSelect;
    private List<MissionInfo> m_MissionList;
    private List<SubMissionInfo> m_SubMissionList;
    /// <summary>
    /// Set when a support member is picked. While it is null, StartMission sends an empty contact
    /// ID and ShowMissionMember passes no support card. Nothing in this class clears it again, so a
    /// pick carries over into later visits.
    /// </summary>
    private CContactInfo m_SupportInfo;
    /// <summary>
    /// Set when a group is chosen and restored by EndMissionBackFunction after a battle.
    /// ShowCurrentLevelList and OnBackToSubMissionList reopen this group's level list, so it must
    /// be set before either is called.
    /// </summary>
    private RuntimeLevelGroup m_LevelGroupOnSelect;
    /// <summary>
    /// Maps a round ID to the enemies of that round in setting order. AddCrossSceneData rebuilds it
    /// and _AddEnemyGeneral reads it.
    /// </summary>
    private Dictionary<int, List<EnemyInfo>> m_RoundEnemy;

    /// <summary>
    /// The tab shown in the group list, which is also passed to the LevelList page. It is reset to
    /// WarLevel when the menu starts and set to UIPlayerManager.LevelGroupTypeEnter when returning
    /// from battle.
    /// </summary>
    private LevelGroupType m_LevelType;

    /// <summary>
    /// Stays undefined until a support is picked. MakeMissionStageInfo turns undefined into Friend
    /// or Stranger by checking the friend list, and writes the result back here.
    /// </summary>
    private CContactSystem.EContactType m_SupportType = CContactSystem.EContactType.undefined;
    /// <summary>
    /// The most recent list, support or team page. Each Show method overwrites it, and
    /// EndCurrentPage inspects its components to decide which LeaveFunction to call.
    /// </summary>
    private GameObject m_CurrentPage;

    private bool m_TechingOn = false;
    /// <summary>
    /// Holds the open warehouse dialog. ShowWarehouseScreen creates a new one only while this
    /// compares equal to null, so repeated capacity checks open a single dialog.
    /// </summary>
    private GameObject m_CardSpaceNotEnough = null;
    /// <summary>
    /// Guards ShowRewardPage the same way, so at most one reward page is built while this reference
    /// is live.
    /// </summary>
    private GameObject m_RewardPageRecord;
    /// <summary>
    /// The current GR loading page. CheckForEnterState resets it and CloseGRLoadingPage destroys
    /// it.
    /// </summary>
    private GameObject m_GRLoadingPage;
    /// <summary>
    /// Parent object handed to NewPlayerTeaching.CreatTeachingScreen for every tutorial screen
    /// created here.
    /// </summary>
    public GameObject techingScreenPanel;

    /// <summary>
    /// Copied from ShowRewardPage's isLvUp argument. EndMissionBackFunction reads it to decide on
    /// the GR connect prompt and clears it once that prompt is shown.
    /// </summary>
    private bool m_IsLVUp = false;
    /// <summary>
    /// Becomes true when the enter-level reply arrives on a GR build. CheckForEnterState waits for
    /// it before loading the battle.
    /// </summary>
    private bool _isEnterOK = false;

    /// <summary>
    /// Creates the collections when the component is created, so the methods that use them never
    /// meet an empty reference.
    /// </summary>
    private void Awake()
    {
        m_MissionList = new List<MissionInfo>();
        m_SubMissionList = new List<SubMissionInfo>();
        m_RoundEnemy = new Dictionary<int, List<EnemyInfo>>();
    }
    private void Start()
    {

    }

    private void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Does the same as MissionMenuStart without hiding the previous page first.
    /// ShowLevelGroupList(type) already runs the same card-capacity check, and the second check
    /// opens no extra dialog because ShowWarehouseScreen does nothing while m_CardSpaceNotEnough is
    /// set.
    /// </summary>
    private void OnPageShow()
    {
        m_LevelType = LevelGroupType.WarLevel;
        ShowLevelGroupList(m_LevelType);
        if (UIPlayerManager.Instance.CardList.Count > UIPlayerManager.Instance.SelfData.MaxCardCapacity)
        {
            ShowWarehouseScreen();
        }
    }

    /// <summary>
    /// Entry point from outside this class. It deactivates the previous page (it is not destroyed)
    /// and reopens the group list on the war-level tab.
    /// </summary>
    public void MissionMenuStart()
    {
        if (m_CurrentPage != null)
        {
            NGUITools.SetActive(m_CurrentPage, false);
        }

        m_LevelType = LevelGroupType.WarLevel;
        ShowLevelGroupList(m_LevelType);

        if (UIPlayerManager.Instance.CardList.Count > UIPlayerManager.Instance.SelfData.MaxCardCapacity)
        {
            ShowWarehouseScreen();
        }
    }

    /// <summary>
    /// Callback used after the bonus reminder closes and after card space is bought. It reopens the
    /// warehouse dialog only while the card count exceeds capacity: 52 cards with capacity 50 opens
    /// it, 50 with 50 does not.
    /// </summary>
    private void GenerateCSNotEnoughScreen()
    {
        if (UIPlayerManager.Instance.CardList.Count > UIPlayerManager.Instance.SelfData.MaxCardCapacity)
        {
            ShowWarehouseScreen();
        }
    }

    /// <summary>
    /// Two-button message box whose OK button opens UIManager's GR connect page. No cancel callback
    /// is set here, so cancelling only closes the box.
    /// </summary>
    private void ShowGRConnectInfo()
    {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = StaticData.Instance.FindString(778);
        string msg = StaticData.Instance.FindString(779);
        // The stored text marks line breaks as <br>, which is converted to newlines before
        // display. The other message boxes below do the same.
        msg = msg.Replace("<br>","\n");
        msgInfo.inforation = msg;
        msgInfo.chechInfo = string.Empty;
        msgInfo.warningInfo = string.Empty;
        msgInfo.isSingle = false;
        msgInfo.okBthstring = StaticData.Instance.FindString(776);
        msgInfo.cancelBtnstring = StaticData.Instance.FindString(780);

        GameObject tempSatminBox = NGUITools.AddChild(this.gameObject,uiMsgBoxMailRef);
        // Uses z -300, the most negative z of the objects placed here; list pages use -100, the
        // warehouse -130, the reward page -190 and the loading page -250.
        tempSatminBox.transform.localPosition = new Vector3(0.0f,0.0f,-300.0f);
        UIMessageBox tempBox = tempSatminBox.GetComponent<UIMessageBox>();
        tempBox.OKFunction = new UIMessageBox.CallBackDelegate(UIManager.Instance.ShowGRConnect);
        tempBox.ShowMesageBox(msgInfo);
    }

    /// <summary>
    /// Shown when the level costs more stamina than the player has but less than the maximum
    /// stamina. The &lt;$t&gt; placeholder is filled with the gold price of a full stamina recovery
    /// from GetRecoverStaminaCharge. OK tries the purchase, and cancel reopens the current level
    /// list.
    /// </summary>
    private void ShowStaminaNotEnough()
    {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = StaticData.Instance.FindString(509);
        string buySucessString = StaticData.Instance.FindString(510);
        buySucessString = buySucessString.Replace("<br>", "\n");
        int tempValue = 0;
        StaticData.Instance.GetRecoverStaminaCharge(ref tempValue);
        buySucessString = buySucessString.Replace("<$t>", tempValue.ToString());
        msgInfo.inforation = buySucessString;
        msgInfo.chechInfo = string.Empty;
        msgInfo.isSingle = false;
        msgInfo.okBthstring = StaticData.Instance.FindString(101);
        msgInfo.cancelBtnstring = StaticData.Instance.FindString(108);

        GameObject tempSatminBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        tempSatminBox.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
        UIMessageBox tempBox = tempSatminBox.GetComponent<UIMessageBox>();
        tempBox.OKFunction = new UIMessageBox.CallBackDelegate(BuyStatminaFunction);
        tempBox.CancelFunction = new UIMessageBox.CallBackDelegate(ShowCurrentLevelList);
        tempBox.ShowMesageBox(msgInfo);    
    }

    /// <summary>
    /// Shown when the level's cost is at least the player's maximum stamina, so a refill cannot
    /// cover it. It has only one button, which reopens the level list.
    /// </summary>
    private void ShowStaminaMaxNotEnough()
    {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = StaticData.Instance.FindString(509);
        string buySucessString = StaticData.Instance.FindString(537);
        buySucessString = buySucessString.Replace("<br>", "\n");
        int tempValue = 0;
        StaticData.Instance.GetRecoverStaminaCharge(ref tempValue);
        buySucessString = buySucessString.Replace("<$t>", tempValue.ToString());
        msgInfo.inforation = buySucessString;
        msgInfo.chechInfo = string.Empty;
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = StaticData.Instance.FindString(101);

        GameObject tempSatminBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        tempSatminBox.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
        UIMessageBox tempBox = tempSatminBox.GetComponent<UIMessageBox>();
        tempBox.SingleBtnFunction = new UIMessageBox.CallBackDelegate(ShowCurrentLevelList);
        tempBox.ShowMesageBox(msgInfo);
    }

    /// <summary>
    /// Reached from BuyStatminaFunction when the player lacks gold. It reuses the stamina text,
    /// adds a warning line, and sends OK to the buy-gold list; cancel reopens the level list.
    /// Unlike the other boxes, it leaves its position at the prefab's default.
    /// </summary>
    private void ShowBuyGoldMessage()
    {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = StaticData.Instance.FindString(509);
        string buySucessString = StaticData.Instance.FindString(510);
        buySucessString = buySucessString.Replace("<br>", "\n");
        int tempValue = 0;
        StaticData.Instance.GetRecoverStaminaCharge(ref tempValue);
        buySucessString = buySucessString.Replace("<$t>", tempValue.ToString());
        msgInfo.inforation = buySucessString;
        msgInfo.chechInfo = string.Empty;
        msgInfo.warningInfo = StaticData.Instance.FindString(330);
        msgInfo.isSingle = false;
        msgInfo.okBthstring = StaticData.Instance.FindString(110);
        msgInfo.cancelBtnstring = StaticData.Instance.FindString(108);

        GameObject tempSatminBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox tempBox = tempSatminBox.GetComponent<UIMessageBox>();
        tempBox.OKFunction = new UIMessageBox.CallBackDelegate(uiManager.ShowBuyGoldList);
        tempBox.CancelFunction = new UIMessageBox.CallBackDelegate(ShowCurrentLevelList);
        tempBox.ShowMesageBox(msgInfo);    
    }

    /// <summary>
    /// Builds the message by turning every &lt;$t&gt; placeholder into an underscore and splitting
    /// on underscores. Piece 0 is dropped, the group name goes before piece 1, and the level name
    /// goes before piece 2. Example: "X&lt;$t&gt;Y&lt;$t&gt;Z" splits into X, Y and Z, and the
    /// message becomes bonusName+Y+bonusLevelName+Z. The template needs at least two placeholders,
    /// and any literal underscore in it shifts the pieces.
    /// </summary>
    private void ShowBonusMissionRemind(string bonusName, string bonusLevelName)
    {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = StaticData.Instance.FindString(505);
        string buySucessString = StaticData.Instance.FindString(506);
        buySucessString = buySucessString.Replace("<br>", "\n");
        buySucessString = buySucessString.Replace("<$t>", "_");
        string[] tempStringArray = buySucessString.Split(new char[] { '_' });
        msgInfo.inforation = bonusName + tempStringArray[1] + bonusLevelName + tempStringArray[2];
        msgInfo.chechInfo = string.Empty;
        msgInfo.warningInfo = string.Empty;
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = StaticData.Instance.FindString(101);

        GameObject tempSatminBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        tempSatminBox.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
        UIMessageBox tempBox = tempSatminBox.GetComponent<UIMessageBox>();        
        // When the reminder closes, the card-capacity check runs again, so the warehouse dialog
        // can follow it.
        tempBox.SingleBtnFunction = new UIMessageBox.CallBackDelegate(GenerateCSNotEnoughScreen);
        tempBox.ShowMesageBox(msgInfo);    
    }

    /// <summary>
    /// Compares the full-recovery price with the player's gold. Example: price 5 with gold 5 sends
    /// the purchase, while gold 4 opens ShowBuyGoldMessage. When the purchase is sent, the level
    /// list reopens after the server's data update finishes.
    /// </summary>
    private void BuyStatminaFunction()
    {
        int tempValue = 0;
        StaticData.Instance.GetRecoverStaminaCharge(ref tempValue);

        if (tempValue <= UIPlayerManager.Instance.SelfData.GoldCoin)
        {
            ServerMsgReciver.Instance.ShowWaitingPage();
            // Clearing first drops handlers left by earlier requests, so only ShowCurrentLevelList
            // runs when this update finishes.
            ServerMsgReciver.Instance.OnDataUpdateFinish = null;
            ServerMsgReciver.Instance.OnDataUpdateFinish += new ServerMsgReciver.DataUpdateFinish(ShowCurrentLevelList);
            ServerAssist.Instance.SendPurchaseProductMsg(eProductType.RecoverAllStamina);
        }
        else
        {
            ShowBuyGoldMessage();           
        }
    }

    /// <summary>
    /// Tells the current page to leave. It returns false only when that page is a level group list,
    /// and true otherwise, including when no page is stored or the page has none of the four known
    /// components. m_CurrentPage itself is not cleared.
    /// </summary>
    public bool EndCurrentPage()
    {
        if (m_CurrentPage != null)
        {
            if (m_CurrentPage.GetComponent<LevelGroupList>() != null)
            {
                m_CurrentPage.GetComponent<LevelGroupList>().LeaveFunction();
                return false;
            }
            else if (m_CurrentPage.GetComponent<LevelList>() != null)
            {
                m_CurrentPage.GetComponent<LevelList>().LeaveFunction();
            }
            else if (m_CurrentPage.GetComponent<SupportList>() != null)
            {
                m_CurrentPage.GetComponent<SupportList>().LeaveFunction();
            }
            else if (m_CurrentPage.GetComponent<MissionMember>() != null)
            {
                m_CurrentPage.GetComponent<MissionMember>().LeaveFunction();
            }
            return true;
        }
        else 
        {
            return true;
        }
    }

    /// <summary>
    /// Returns true when a page was told to leave or when no page is stored. It returns false when
    /// the page is a group list and isSamePage is true, unless the page also carries one of the
    /// other three components, and also when the page has none of the known components.
    /// </summary>
    public bool EndCurrentPage(bool isSamePage)
    {
        if (m_CurrentPage != null)
        {
            if (m_CurrentPage.GetComponent<LevelGroupList>() != null&&!isSamePage)
            {
                m_CurrentPage.GetComponent<LevelGroupList>().LeaveFunction();
                return true;
            }
            else if (m_CurrentPage.GetComponent<LevelList>() != null)
            {
                m_CurrentPage.GetComponent<LevelList>().LeaveFunction();
                return true;
            }
            else if (m_CurrentPage.GetComponent<SupportList>() != null)
            {
                m_CurrentPage.GetComponent<SupportList>().LeaveFunction();
                return true;
            }
            else if (m_CurrentPage.GetComponent<MissionMember>() != null)
            {
                m_CurrentPage.GetComponent<MissionMember>().LeaveFunction();
                return true;
            }

            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Wraps uiManager.ShowBuyGoldList so it can be handed to the warehouse dialog's BuyGoldEvent
    /// delegate.
    /// </summary>
    void ShowBuyGoldList()
    {
        uiManager.ShowBuyGoldList();
    }

    /// <summary>
    /// Opens the card-capacity dialog only once. Its buttons lead to training, selling, buying
    /// gold, or back to the group list, and a successful card-space purchase reruns the capacity
    /// check. A destroyed Unity object compares equal to null, so a new dialog can be built after
    /// the old one is gone.
    /// </summary>
    void ShowWarehouseScreen()
    {
        if (m_CardSpaceNotEnough == null)
        {
            m_CardSpaceNotEnough = NGUITools.AddChild(this.gameObject, warehouseScreen);
            m_CardSpaceNotEnough.transform.localPosition = new Vector3(0.0f, 0.0f, -130.0f);
            WarehouseNotEnough tempRef = m_CardSpaceNotEnough.GetComponent<WarehouseNotEnough>();
            tempRef.TrainingWork = new WarehouseNotEnough.OnTrainingCard(uiManager.ShowTrainPage);
            tempRef.SellingCardWork = new WarehouseNotEnough.OnSelling(uiManager.ShowSellingPage);
            tempRef.CancelWork = new WarehouseNotEnough.OnCancel(ShowMissionListWithType);
            tempRef.OnBuyGold = new WarehouseNotEnough.BuyGoldEvent(ShowBuyGoldList);
            tempRef.OnBuyCardSpaceOK = new WarehouseNotEnough.BuyCardSpaceOK(GenerateCSNotEnoughScreen);
            tempRef.ShowWarehouseNotEnough();
        }
    }

    /// <summary>
    /// Builds the reward page only if none exists. It activates this object first and stores the
    /// level-up flag for EndMissionBackFunction. Closing the reward page leads to
    /// ShowSupportInviter. For a new player, at most one tutorial is attached: the first that
    /// applies of part (0,9) pending, part (1,7) pending, or current stage 2.
    /// </summary>
    public void ShowRewardPage(bool isLvUp,bool isLevelGroupClear,int beforeExp,int beforeLV)
    {
        if (m_RewardPageRecord == null)
        {
            m_IsLVUp = isLvUp;
            gameObject.SetActive(true);
            m_RewardPageRecord = NGUITools.AddChild(this.gameObject, rewardPageRef);
            m_RewardPageRecord.transform.localPosition = new Vector3(0.0f, 0.0f, -190.0f);

            RewardPage tempReward = m_RewardPageRecord.GetComponent<RewardPage>();
            tempReward.OnRewardClosed = new RewardPage.RewardClosed(ShowSupportInviter);
            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 9) == false)
            {
                GameObject tempTeachingGo = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 0, 9);
                tempTeachingGo.GetComponent<RewardStart>().StartTeaching();
                tempReward.SetTechingObject(tempTeachingGo);
            }
            else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 7) == false)
            {
                GameObject tempTeachingGo = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 1, 7);
                tempTeachingGo.GetComponent<InviteFriend>().HideAll();

                // Here the tutorial screen starts hidden and is driven from the reward page's
                // OK-button callback instead of starting at once.
                tempReward.OnOKBtnShow = new RewardPage.RewardClosed(tempTeachingGo.GetComponent<InviteFriend>().StartRewardOK);
            }
            else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 2)
            {
                GameObject tempTeachingGo = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 10);
                // When this tutorial finishes, StartStage4Teaching records its part and opens the
                // next one.
                tempTeachingGo.GetComponent<RewardGold>().OnTeachingFinish = new RewardGold.TeachingFinish(StartStage4Teaching);
                tempTeachingGo.GetComponent<RewardGold>().StartTeaching();
            }
            tempReward.ShowRewargePage(UIPlayerManager.Instance.MissionResult, isLvUp, isLevelGroupClear,beforeExp,beforeLV);
        }
    }

    /// <summary>
    /// Called when the RewardGold tutorial finishes. If part (2,10) is not yet recorded, it records
    /// it and removes its screen. It then opens the ChangeGachaPage tutorial for part (3,0) if that
    /// part is still pending.
    /// </summary>
    private void StartStage4Teaching()
    {
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 10) == false)
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 10);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(3, 0) == false)
        {
            GameObject tempTeachingGo = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 3, 0);
            tempTeachingGo.GetComponent<ChangeGachaPage>().StartTeaching();
        }
    }

    /// <summary>
    /// Runs after the reward page closes. If the mission result names an assistant, meaning the ID
    /// is anything other than "0", it opens the invite-support dialog for that contact and chains
    /// tutorial callbacks ahead of EndMissionBackFunction. Otherwise it completes tutorial part
    /// (0,9), may start part (1,0), and returns straight to the lists.
    /// </summary>
    private void ShowSupportInviter()
    {
        if (UIPlayerManager.Instance.MissionResult.m_Assistant != "0")
        {
            GameObject inviterGo = NGUITools.AddChild(this.gameObject, SupportInviterRef);
            inviterGo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            CContactInfo tempInfo = null;
            CGameContactManager.Instance.GetHelperContact(UIPlayerManager.Instance.MissionResult.m_Assistant, out tempInfo);

            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 7) == false)
            {
                GameObject currentTeaching = NewPlayerTeaching.Instance.GetCurrentCreat();
                currentTeaching.GetComponent<InviteFriend>().StartTeaching();

                // Confirming in the dialog moves the InviteFriend tutorial on to its OK step
                // through ShowMidSupportTeaching.
                inviterGo.GetComponent<UIInviteSupportControl>().onConfirmCallback = new UIInviteSupportControl.ConfirmCallback(ShowMidSupportTeaching);
                if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 0) == false)
                {
                    // onFinishCallback is cleared and rebuilt, so the finish order is
                    // EndSupportTeaching, then StartStage3Teaching, then the
                    // EndMissionBackFunction handler added below.
                    inviterGo.GetComponent<UIInviteSupportControl>().onFinishCallback = null;
                    inviterGo.GetComponent<UIInviteSupportControl>().onFinishCallback += new UIInviteSupportControl.FinishCallback(EndSupportTeaching);
                    inviterGo.GetComponent<UIInviteSupportControl>().onFinishCallback += new UIInviteSupportControl.FinishCallback(StartStage3Teaching);
                }               
            }
            else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 2)
            {
                // Stage 2 tutorial: the RewardGold screen moves to its OK step now and shows its
                // stage-end screen when the dialog finishes.
                NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<RewardGold>().PageOKScreen();

                inviterGo.GetComponent<UIInviteSupportControl>().onFinishCallback = null;
                inviterGo.GetComponent<UIInviteSupportControl>().onFinishCallback += new UIInviteSupportControl.FinishCallback(NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<RewardGold>().ShowStageEndScreen);
            }
            // Added after any tutorial handlers, so returning to the lists is the last thing that
            // runs when the dialog finishes.
            inviterGo.GetComponent<UIInviteSupportControl>().onFinishCallback += new UIInviteSupportControl.FinishCallback(EndMissionBackFunction);
            inviterGo.GetComponent<UIInviteSupportControl>().OnShow(tempInfo);

        }
        else 
        {
            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 9) == false)
            {
                NewPlayerTeaching.Instance.RecordTeachingPart(0, 9);
                NewPlayerTeaching.Instance.DestoryCurrentTeaching();
            }
            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 0) == false)
            {
                GameObject currentTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 1, 0);
                currentTeaching.GetComponent<SecondStageStart>().StartTeaching();
            }
            EndMissionBackFunction();
        }
    }

    /// <summary>
    /// Returns from battle. It looks up the finished level from MissionResult, finds the entered
    /// group by LevelGroupIDEnter within the level's custom-type list, and reopens that group's
    /// level list unless the finished level was the group's last. Example: in a group with levels
    /// A, B and C, finishing B reopens the level list, while finishing C opens the group list.
    /// Afterwards it may show the GR connect prompt or a bonus reminder.
    /// </summary>
    public void EndMissionBackFunction()
    {
        NGUITools.SetActive(gameObject, true);

        m_LevelType = UIPlayerManager.Instance.LevelGroupTypeEnter;
        LevelInfo tempGroup = StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID);
        List<List<RuntimeLevelGroup>> tempSet = UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData);
        // m_CustomType indexes the outer list directly, so it must be inside the range that
        // GetRuntimeLevelGroup returns.
        List<RuntimeLevelGroup> tempRec = tempSet[tempGroup.m_CustomType];

        if (tempRec == null)
        {
            ShowLevelGroupList(m_LevelType);
            return;
        }
        m_LevelGroupOnSelect = tempRec.Find(i => i.m_GroupInfo.m_ID == UIPlayerManager.Instance.LevelGroupIDEnter);
        if (m_LevelGroupOnSelect != null)
        {
            // Compares the finished level's ID with the last level in the group's list, so the
            // group must hold at least one level.
            if (tempGroup.m_ID != m_LevelGroupOnSelect.m_LevelList[m_LevelGroupOnSelect.m_LevelList.Count - 1].m_Info.m_ID)
            {

                ShowCurrentLevelList();
            }
            else
            {
                ShowLevelGroupList(m_LevelType);
            }
        }
        else
        {
            ShowLevelGroupList(m_LevelType);
        }
        // The GR connect prompt needs all four of these: a GR build, player level 10 or higher, a
        // level-up in the battle reported to ShowRewardPage, and no bound name. When it shows, the
        // bonus check is skipped.
        if (UIPlayerManager.Instance.IsWithGR && UIPlayerManager.Instance.SelfData.Level >= 10 && m_IsLVUp && UIPlayerManager.Instance.SelfData.BindName == string.Empty)
        {
            ShowGRConnectInfo();
            m_IsLVUp = false;
        }
        else if (UIPlayerManager.Instance.BonusLevel.Count < UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData)[1].Count)
        {
            RuntimeLevelGroup tempBonus = null;
            RuntimeLevel tempLevel = null;
            bool tf = false;
            // Picks a group that is missing from BonusLevel, or whose stored entry holds more
            // levels than the current group, together with that group's last level. If several
            // qualify, the last one in iteration order wins, so only one reminder is shown.
            foreach (RuntimeLevelGroup temp in UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData)[1])
            {
                if (UIPlayerManager.Instance.BonusLevel.IndexOf(temp) == -1)
                {
                    tempBonus = temp;
                    tempLevel = temp.m_LevelList[temp.m_LevelList.Count-1];
                }
                else
                {
                    int index = UIPlayerManager.Instance.BonusLevel.IndexOf(temp);

                    tf = UIPlayerManager.Instance.BonusLevel[index].m_LevelList.Count > temp.m_LevelList.Count ? true : false;

                    if (tf)
                    {
                        tempBonus = temp;
                        tempLevel = temp.m_LevelList[temp.m_LevelList.Count - 1];
                    }
                }
            }

            if (tempBonus != null && tempLevel != null)
            {
                ShowBonusMissionRemind(StaticData.Instance.FindString(tempBonus.m_GroupInfo.m_NameStringID), StaticData.Instance.FindString(tempLevel.m_Info.m_NameStringID));
            }        
        }       
    }
    /// <summary>
    /// Confirm callback of the invite dialog. It moves the InviteFriend tutorial to its OK step
    /// while part (1,7) is still pending.
    /// </summary>
    private void ShowMidSupportTeaching()
    {
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 7) == false)
        {           
            GameObject currentTeaching = NewPlayerTeaching.Instance.GetCurrentCreat();
            currentTeaching.GetComponent<InviteFriend>().StartOK();
        }
    }

    /// <summary>
    /// First finish callback of the invite dialog. It records part (1,7) and removes its screen if
    /// the part is not yet recorded.
    /// </summary>
    private void EndSupportTeaching()
    {
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 7) == false)
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(1, 7);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }
    }

    /// <summary>
    /// Second finish callback. It opens the FeedDescribe tutorial for part (2,0) if that part is
    /// still pending.
    /// </summary>
    private void StartStage3Teaching()
    {
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 0) == false)
        {
            GameObject tempTeachingGo = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 0);
            tempTeachingGo.GetComponent<FeedDescribe>().StartTeaching();
        }
    }

    private void GetRuntimeLevelGroup()
    {
        m_RuntimeLevelList = UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData);
    }

    /// <summary>
    /// Cancel target of the warehouse dialog. It opens the overload of the group list that takes no
    /// type.
    /// </summary>
    private void ShowMissionListWithType()
    {
        ShowLevelGroupList();
    }

    /// <summary>
    /// Overload without a type argument. The page setup is the same, but it runs no card-capacity
    /// check and has only the first tutorial branch of the typed overload. The previous page is
    /// neither hidden nor destroyed here.
    /// </summary>
    private void ShowLevelGroupList()
    {
        GameObject levelGroupListGo = NGUITools.AddChild(this.gameObject, levelGroupListRef);
        levelGroupListGo.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
        levelGroupListGo.GetComponent<LevelGroupList>().OnStageClickFunction = new LevelGroupList.StageButtonClick(ReciveLevelGroupOnSelect);
        levelGroupListGo.GetComponent<LevelGroupList>().OnChangeMarqueeEvent = new LevelGroupList.ChangeMarqueeEvent(ChangeMarqueeLabel);
        levelGroupListGo.GetComponent<LevelGroupList>().StartMissionList(UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData));

        m_CurrentPage = levelGroupListGo;

        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 1) == false)
        {         
            GameObject currentTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 0, 1);
            currentTeaching.GetComponent<LevelGroupStart>().StartTeaching();
        }      
    }

    /// <summary>
    /// Creates a new group list page on every call and stores it in m_CurrentPage. The previous
    /// page object is neither hidden nor destroyed by this method.
    /// </summary>
    private void ShowLevelGroupList(LevelGroupType type)
    {
        GameObject levelGroupListGo = NGUITools.AddChild(this.gameObject, levelGroupListRef);
        levelGroupListGo.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
        levelGroupListGo.GetComponent<LevelGroupList>().OnStageClickFunction = new LevelGroupList.StageButtonClick(ReciveLevelGroupOnSelect);
        levelGroupListGo.GetComponent<LevelGroupList>().OnChangeMarqueeEvent = new LevelGroupList.ChangeMarqueeEvent(ChangeMarqueeLabel);
        levelGroupListGo.GetComponent<LevelGroupList>().StartMissionList(UIPlayerManager.Instance.ActivityData.GetRuntimeLevelGroup(UIPlayerManager.Instance.SelfData),type);

        m_CurrentPage = levelGroupListGo;

        if (UIPlayerManager.Instance.CardList.Count > UIPlayerManager.Instance.SelfData.MaxCardCapacity)
        {
            ShowWarehouseScreen();
        }

        // Only the first branch that matches takes effect. The empty branch (part (1,2) pending
        // after (1,1) is recorded) does nothing itself, but it still keeps the (1,3) and (2,5)
        // hints below from showing.
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 1) == false)
        {
            GameObject currentTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 0, 1);
            currentTeaching.GetComponent<LevelGroupStart>().StartTeaching();
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2) == false && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 1))
        {
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 3) == false)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<SupportStart>().ShowLevelGroupSelect();
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 5) == false)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<ContinueMission>().ShowLevelGroupTouch();
        }
    }

    /// <summary>
    /// Looks up a bonus activity keyed by the group's ID, leaving null when there is none, and
    /// passes it with m_LevelType to the LevelList page. The page's back button leads to
    /// OnBackToMissionList and a level click to ReciveLevelOnSelect.
    /// </summary>
    private void ShowLevelList(RuntimeLevelGroup levelGroup)
    {
        Dictionary<int, ActivityInfo> tempBonus = UIPlayerManager.Instance.ActivityData.GetBonusActivities();
        ActivityInfo tempInfo = null;
        if (tempBonus.ContainsKey(levelGroup.m_GroupInfo.m_ID))
        {
            tempInfo = tempBonus[levelGroup.m_GroupInfo.m_ID];
        }

        GameObject levelListGo = NGUITools.AddChild(this.gameObject, levelListRef);
        levelListGo.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
        levelListGo.GetComponent<LevelList>().OnBackFunction = new LevelList.BackFunction(OnBackToMissionList);
        levelListGo.GetComponent<LevelList>().OnLevelClickFunction = new LevelList.LevelButtonClick(ReciveLevelOnSelect);
        levelListGo.GetComponent<LevelList>().OnChangeMarqueeEvent = new LevelList.ChangeMarqueeEvent(ChangeMarqueeLabel);     
        levelListGo.GetComponent<LevelList>().ShowSubMissionList(levelGroup,tempInfo,m_LevelType);

        m_CurrentPage = levelListGo;

        if (UIPlayerManager.Instance.CardList.Count > UIPlayerManager.Instance.SelfData.MaxCardCapacity)
        {
            ShowWarehouseScreen();
        }

        // Only the first branch that matches takes effect. The empty branches for a pending (1,0)
        // or (2,0) stop the SupportStart and ContinueMission hints further down from showing.
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 2) == false)
        {
            GameObject currentTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 0, 2);
            currentTeaching.GetComponent<LevelStart>().StartTeaching();
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 0) == false)
        {

        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 0) == false)
        {

        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 3) == false)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<SupportStart>().ShowLevelSelect();
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 0) == false)
        {

        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 5) == false)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<ContinueMission>().ShowLevelTouch();
        }
    }

    private void OnBackToMissionList()
    {
        ShowLevelGroupList(m_LevelType);
    }

    public void OnBackToSubMissionList()
    {
        ShowLevelList(m_LevelGroupOnSelect);
    }

    /// <summary>
    /// Completes tutorial part (0,1) if it is pending. It then stores the chosen group and its
    /// type, so back navigation and stamina dialogs reopen this group. ShowLevelList already runs
    /// the capacity check, so the check here adds no second dialog.
    /// </summary>
    private void ReciveLevelGroupOnSelect(MissionInfo info)
    {
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 1) == false)
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(0, 1);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }

        m_LevelGroupOnSelect = info.runTimeLevelGroup;
        m_LevelType = info.levelGroupType;
        ShowLevelList(info.runTimeLevelGroup);

        if (UIPlayerManager.Instance.CardList.Count > UIPlayerManager.Instance.SelfData.MaxCardCapacity)
        {
            ShowWarehouseScreen();
        }         
    }

    /// <summary>
    /// Stores the level, then checks stamina. If the cost is within current stamina, a player still
    /// in tutorial part (0,2) goes straight to the team page, and everyone else picks a support
    /// first. Example with stamina 8 and max 40: cost 10 offers a refill, and cost 45 shows the
    /// one-button notice.
    /// </summary>
    private void ReciveLevelOnSelect(SubMissionInfo info)
    {
        m_LevelOnSelect = info.runtimeLevel.m_Info;
        if (info.staminaCost <= UIPlayerManager.Instance.SelfData.Stamina)
        {
            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 2) == false)
            {
                NewPlayerTeaching.Instance.RecordTeachingPart(0, 2);
                NewPlayerTeaching.Instance.DestoryCurrentTeaching();
                ShowMissionMember();
            }
            else
            {
                ShowSupportList();
            }
        }
        else
        {
            // This comparison uses the level's static cost, while the check above uses the cost
            // supplied by the page.
            if (m_LevelOnSelect.m_StaminaCost < UIPlayerManager.Instance.SelfData.MaxStamina)
            {
                ShowStaminaNotEnough();
            }
            else
            {
                ShowStaminaMaxNotEnough();
            }
        }
    }

    /// <summary>
    /// Reopens the stored group's level list. The stamina dialogs and EndMissionBackFunction use
    /// it, and it needs m_LevelGroupOnSelect to be set.
    /// </summary>
    public void ShowCurrentLevelList()
    {
        ShowLevelList(m_LevelGroupOnSelect);
    }

    /// <summary>
    /// Callback from the support list. It keeps both the contact and its type for ShowMissionMember
    /// and MakeMissionStageInfo.
    /// </summary>
    private void ReciveSupportMemberOnSelect(CContactInfo cContactInfo, CContactSystem.EContactType supportType)
    {
        m_SupportInfo = cContactInfo;
        m_SupportType = supportType;
        ShowMissionMember();
    }

    /// <summary>
    /// Lists supports under the selected level's name, so m_LevelOnSelect must be set. The back
    /// button returns to the level list, and a pick goes to ReciveSupportMemberOnSelect. The
    /// tutorial branches hook tutorial steps into the page's OnNewPlayerTeaching callback.
    /// </summary>
    void ShowSupportList()
    {
        GameObject supportListGo = NGUITools.AddChild(this.gameObject, SupportListRef);
        supportListGo.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
        supportListGo.GetComponent<SupportList>().OnBackEvent = new SupportList.BackEvent(OnBackToSubMissionList);
        supportListGo.GetComponent<SupportList>().OnSupportSelected = new SupportList.SupportSelected(ReciveSupportMemberOnSelect);
        supportListGo.GetComponent<SupportList>().ShowSupportList(StaticData.Instance.FindString(m_LevelOnSelect.m_NameStringID));

        m_CurrentPage = supportListGo;

        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 3) == false)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<SupportStart>().ShowEnempty();
            supportListGo.GetComponent<SupportList>().OnNewPlayerTeaching = new SupportList.CallBackDelegate(NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<SupportStart>().ShowSupportSelect);          
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 2)
        {
            // In stage 2, part (2,5) is recorded as soon as the support list opens, and its screen
            // is replaced by the SupportPoint tutorial for part (2,6).
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 5);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

            if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 6) == false)
            {
                GameObject currentTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 6);
                currentTeaching.GetComponent<SupportPoint>().ShowEnempty();
                supportListGo.GetComponent<SupportList>().OnNewPlayerTeaching = new SupportList.CallBackDelegate(currentTeaching.GetComponent<SupportPoint>().StartTeaching);
            }
        }

        // Overwritten with this page's back-button handler, so a reconnect backs out of the
        // support list. Nothing in this class resets it after the page is left.
        ServerMsgReciver.Instance.AfterReconnect = supportListGo.GetComponent<SupportList>().OnBackButtonClick;
    }

    /// <summary>
    /// Callback shared by the group and level list pages. It forwards a text ID to the marquee.
    /// </summary>
    private void ChangeMarqueeLabel(int labelID)
    {
        marquee.GetComponent<MarqueeManager>().SetMarqueeStringWithID(labelID);
    }

    /// <summary>
    /// Activates this object, then builds the team page from the player's card group. When a
    /// support has been picked, that support's card and type are passed too. Back returns to the
    /// support list, and the start button calls StartMission.
    /// </summary>
    private void ShowMissionMember()
    {
        gameObject.SetActive(true);

        GameObject missionmemberGo = NGUITools.AddChild(this.gameObject, missionMemberRef);
        missionmemberGo.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
        missionmemberGo.GetComponent<MissionMember>().OnBackToListFunction = new MissionMember.BackToSupportList(ShowSupportList);
        missionmemberGo.GetComponent<MissionMember>().OnStartMissionFunction = new MissionMember.StartMissionEvent(StartMission);
        if(m_SupportInfo != null)
        {
            missionmemberGo.GetComponent<MissionMember>().ShowTeamInfo(UIPlayerManager.Instance.GetCardGroupCards(), m_SupportInfo.ContactCardInfo,m_SupportType);
        }
        else
        {
            missionmemberGo.GetComponent<MissionMember>().ShowTeamInfo(UIPlayerManager.Instance.GetCardGroupCards(), null);
        }
        m_CurrentPage = missionmemberGo;

        // The screen for part (0,3) is created here. StartMission removes it, and EnterLevel
        // records the part.
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 3) == false)
        {
            GameObject tempTeachingPartGo = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 0, 3);
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 3) == false)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<SupportStart>().ShowStartMission();
        }

        // This check runs separately from the chain above, so in stage 2 the SupportPoint step is
        // also shown.
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 2)
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<SupportPoint>().ShowMissionMemberTeaching();
        }
    }

    /// <summary>
    /// Starts the mission.
    /// 與教學整合時會進到此方法
    /// </summary>
    public void StartMission()
    {
        // Removes the tutorial screen for part (0,3), part (1,3) or stage 2 without recording
        // anything. Recording happens in EnterLevel once the level is actually entered.
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 3) == false)
        {
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 3) == false)
        {
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 2)
        {
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }
        
        // The reply handler must be registered before the request is sent, so the server's data
        // update reaches ReciveEnterLevelResult.
        _OnEnterLevelFinish();

        // An empty contact ID is sent when no support was picked. In both branches, a failed enter
        // closes the loading page through OnEnterLevelError.
        if (m_SupportInfo != null)
        {
            ServerAssist.Instance.OnEnterLevelError = CloseGRLoadingPage;
            ServerAssist.Instance.SendEnterLevelMsg(m_LevelOnSelect.m_ID, m_SupportInfo.ContactID);
        }
        else
        {
            ServerAssist.Instance.OnEnterLevelError = CloseGRLoadingPage;
            ServerAssist.Instance.SendEnterLevelMsg(m_LevelOnSelect.m_ID, string.Empty);
        }
        
        ShowGRLoadingPage();
    }

    /// <summary>
    /// Overload for a support passed in directly. It sends the enter request with that contact,
    /// then shows the plain waiting page on non-GR builds, or resets _isEnterOK and shows the GR
    /// loading page on GR builds.
    /// </summary>
    public void StartMission(CContactInfo support)
    {
        _OnEnterLevelFinish();
        ServerAssist.Instance.SendEnterLevelMsg(m_LevelOnSelect.m_ID, support.ContactID);

        if (!UIPlayerManager.Instance.IsWithGR)
        {
            ServerMsgReciver.Instance.ShowWaitingPage();
        }
        else
        {
            _isEnterOK = false;
            ShowGRLoadingPage();
        }
    }

    /// <summary>
    /// Picks a random loading ID and stores it in UIPlayerManager.GRLoadingID. Random.Range with
    /// int arguments excludes the maximum, so a list of 3 gives index 0, 1 or 2, and the list must
    /// not be empty. Clicking the screen calls CheckForEnterState.
    /// </summary>
    public void ShowGRLoadingPage()
    {
        m_GRLoadingPage = NGUITools.AddChild(this.gameObject, grLoadingRef);
        m_GRLoadingPage.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);

        List<int> tempIdList = StaticData.Instance.GetGRLoadingIDList();
        int ranID = tempIdList[UnityEngine.Random.Range(0, tempIdList.Count)];

        UIPlayerManager.Instance.GRLoadingID = ranID;

        m_GRLoadingPage.GetComponent<GRLoadingScreen>().OnScreenClickEvent = CheckForEnterState;
        m_GRLoadingPage.GetComponent<GRLoadingScreen>().StartEnterBattleProcess();
    }

    /// <summary>
    /// Error callback of the enter request. The field still points at the destroyed object
    /// afterwards, and Unity reports that object as null.
    /// </summary>
    public void CloseGRLoadingPage()
    {
        if (m_GRLoadingPage != null)
        {
            Destroy(m_GRLoadingPage);
        }
        
    }

    /// <summary>
    /// Unsubscribes itself first, so a later data update cannot trigger a second entry. On GR
    /// builds it only marks the entry as ready and waits for a tap on the loading screen; otherwise
    /// it enters the level at once.
    /// </summary>
    private void ReciveEnterLevelResult()
    {
        ServerMsgReciver.Instance.OnDataUpdateFinish -= ReciveEnterLevelResult;
        if (UIPlayerManager.Instance.IsWithGR)
        {   
            _isEnterOK = true;
        } 
        else
        {
            EnterLevel();
        }  
    }

    /// <summary>
    /// Tap handler of the GR loading screen. Before the server reply arrives, a tap only resets the
    /// screen's loading state; after it arrives, a tap enters the level.
    /// </summary>
    private void CheckForEnterState()
    {
        if (_isEnterOK)
        {
            EnterLevel();
        }
        else 
        {
            m_GRLoadingPage.GetComponent<GRLoadingScreen>().ResetLoadingState();
        }
    }

    /// <summary>
    /// Public entry that enters the level directly, skipping the loading-page handshake.
    /// </summary>
    public void EnterLevelQuick()
    {
        EnterLevel();
    }

    /// <summary>
    /// Sends a leave message for the level recorded in MissionResult.
    /// </summary>
    public void CancelEnterLevel()
    {
        LevelInfo tempInfo = StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID);

        ServerAssist.Instance.SendLeaveLevelMsg(tempInfo.m_ID, 0);
    }

    /// <summary>
    /// Records tutorial progress and saves the entered group ID and tab, so EndMissionBackFunction
    /// can return there. It then builds the cross-scene data and asks the scene loader to load. It
    /// always returns true.
    /// </summary>
    public bool EnterLevel()
    {
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(0, 3) == false)
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(0, 3);
            NewPlayerTeaching.Instance.EnterBattleRecord(0, 4);
        }
        else if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CheckTeachingRecord(1, 3) == false)
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(1, 3);
            NewPlayerTeaching.Instance.EnterBattleRecord(1, 4);
        }
        if (UIPlayerManager.Instance.NewPlayer && NewPlayerTeaching.Instance.CurrentStage == 2)
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 6);
            NewPlayerTeaching.Instance.EnterBattleRecord(2, 7);
        }
        
        LevelInfo tempInfo = StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID);
        UIPlayerManager.Instance.LevelGroupIDEnter = tempInfo.LevelGroupID;
        // Custom types other than 0, 1 and 2 fall back to WarLevel.
        switch (tempInfo.m_CustomType)
        {
            case 0:
                UIPlayerManager.Instance.LevelGroupTypeEnter = LevelGroupType.WarLevel;
                break;
            case 1:
                UIPlayerManager.Instance.LevelGroupTypeEnter = LevelGroupType.BonusLevel;
                break;
            case 2:
                UIPlayerManager.Instance.LevelGroupTypeEnter = LevelGroupType.EventLevel;
                break;
            default:
                UIPlayerManager.Instance.LevelGroupTypeEnter = LevelGroupType.WarLevel;
                break;
        }

        // The cross-scene tables are filled before the load request is sent.
        AddCrossSceneData();

        LoadGameScene();

        return true;
    }

    #region Level Loading
    /// <summary>
    /// Sets EnterLevelState, then sends OnLoadScene to the loader with this object as the argument.
    /// DontRequireReceiver means no error is raised if nothing handles it.
    /// </summary>
    void LoadGameScene()
    {
        UIPlayerManager.Instance.EnterLevelState = true;
        sceneLoader.SendMessage("OnLoadScene", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Rebuilds m_RoundEnemy from the mission's enemy settings. Each setting chooses its round's
    /// fixed or random enemy group by group ID, using the fixed group when neither ID matches, and
    /// adds the enemy with the given ID under the round ID. It then collects the level's round IDs
    /// in round order for the stage, enemy and drop tables.
    /// </summary>
    void AddCrossSceneData()
    {
        m_RoundEnemy = new Dictionary<int, List<EnemyInfo>>();

        List<int> roundID = new List<int>();

        #region Get enemy list, prepared for generating enemyGeneral
        Level tempLevel = UIPlayerManager.Instance.GetMissionResult();
        foreach (Level.EnemySetting temp in tempLevel.m_Settings)
        {
            Game.RoundInfo rInfo = StaticData.Instance.FindRoundInfo(temp.m_RoundID);
            List<EnemyInfo> tempEnemys = null;
            if (temp.m_GroupID == rInfo.m_FixedEnemyGroupID)
            {
                tempEnemys = rInfo.m_FixedEnemyGroup;
            }
            else if (temp.m_GroupID == rInfo.m_RandomEnemyGroupID)
            {
                tempEnemys = rInfo.m_RandomEnemyGroup;
            }
            else
            {
                tempEnemys = rInfo.m_FixedEnemyGroup;
            }

            if (tempEnemys != null)
            {
                List<EnemyInfo> tempList;
                if (m_RoundEnemy.TryGetValue(temp.m_RoundID, out tempList))
                {
                    // Enemies are appended in setting order, so several settings for one round
                    // form that round's lineup in that order.
                    tempList.Add(_FindEnemyInfoUsingID(tempEnemys, temp.m_EnemyID));
                }
                else
                {
                    tempList = new List<EnemyInfo>();
                    tempList.Add(_FindEnemyInfoUsingID(tempEnemys, temp.m_EnemyID));
                    m_RoundEnemy.Add(temp.m_RoundID, tempList);
                }
            }
        }

        LevelInfo levelInfo = StaticData.Instance.FindLevelInfo(tempLevel.m_InfoID);
        foreach (Game.RoundInfo rooMtemp in levelInfo.m_Rounds)
        {
            roundID.Add(rooMtemp.m_ID);
        }
        #endregion

        // Each key is removed before it is added, so repeated entries into battle replace the
        // previous values.
        CrossSceneDataModel.Instance.stringTable.Remove("URLBase");
        CrossSceneDataModel.Instance.objectTable.Remove("StageInfo");
        CrossSceneDataModel.Instance.objectTable.Remove("SkillTable");
        CrossSceneDataModel.Instance.objectTable.Remove("ElementRelationTable");
        CrossSceneDataModel.Instance.objectTable.Remove("PoseTable");
        CrossSceneDataModel.Instance.objectTable.Remove("AtkBonusTable");
        CrossSceneDataModel.Instance.objectTable.Remove("EnemyDrop");
        CrossSceneDataModel.Instance.stringTable.Add("URLBase", "http://192.168.200.25:30000/");
        CrossSceneDataModel.Instance.objectTable.Add("StageInfo", MakeMissionStageInfo(roundID));
        CrossSceneDataModel.Instance.objectTable.Add("SkillTable", MakeSkillInfo());
        CrossSceneDataModel.Instance.objectTable.Add("ElementRelationTable", MakeElementRelationTable());
        CrossSceneDataModel.Instance.objectTable.Add("PoseTable", StaticData.Instance.PoseTableList);
        CrossSceneDataModel.Instance.objectTable.Add("AtkBonusTable", StaticData.Instance.AtkBonusTable);
        CrossSceneDataModel.Instance.objectTable.Add("EnemyDrop", RoundEnemyDropInfo(roundID));
        
    }

    /// <summary>
    /// Builds an N×N matrix, where N is the number of keys in ElementRelation. Row i comes from key
    /// i, or is all 1.0 when key i is absent. Example: keys {0,2} give N=2, so row 0 is copied, row
    /// 1 is all 1.0, and key 2 is never read. Each stored row needs at least N values.
    /// </summary>
    float[,] MakeElementRelationTable()
    {
        int tempRow = StaticData.Instance.ElementRelation.Keys.Count;
        float[][] sortedDictionary = new float[StaticData.Instance.ElementRelation.Keys.Count][];

        for (int i = 0; i < tempRow; ++i)
        {
            sortedDictionary[i] = new float[tempRow];
            List<float> valueRow;
            if (StaticData.Instance.ElementRelation.TryGetValue(i, out valueRow))
            {
                for (int j = 0; j < tempRow; j++)
                {
                    sortedDictionary[i][j] = valueRow[j];
                }
            }
            else
            {
                for (int j = 0; j < tempRow; j++)
                {
                    sortedDictionary[i][j] = 1.0f;
                }
            }
        }

        // Copies the jagged rows into the rectangular array that the cross-scene table stores.
        float[,] tempResult = new float[tempRow, tempRow];
        for (int i = 0; i < tempRow; i++)
        {
            for (int j = 0; j < tempRow; j++)
            {
                tempResult[i, j] = sortedDictionary[i][j];
            }
        }
        return tempResult;
    }

    /// <summary>
    /// Converts every skill in static data into the unqualified SkillInfo type (not Game.SkillInfo)
    /// and keys it by ID. A duplicate ID in the list would make Dictionary.Add throw.
    /// </summary>
    Dictionary<int, SkillInfo> MakeSkillInfo()
    {
        List<int> tempIdList = StaticData.Instance.GetSkillID();

        Dictionary<int, SkillInfo> tempTable = new Dictionary<int, SkillInfo>();
        for (int i = 0; i < tempIdList.Count; i++)
        {
            SkillInfo tempSkill = new SkillInfo();
            Game.SkillInfo tempInfo = StaticData.Instance.FindSkillInfo(tempIdList[i]);
            tempSkill.id = tempInfo.m_ID;
            tempSkill.contactCondition = tempInfo.m_Condition;
            tempSkill.skillType = tempInfo.m_SkillType;
            tempSkill.nameID = tempInfo.m_NameID;
            tempSkill.tipID = tempInfo.m_TipID;

            tempSkill.target = tempInfo.m_Target;

            tempSkill.contactSkillID = tempInfo.m_ContractSkillID;
            tempSkill.contactSkillTarget = tempInfo.m_ContractTarget;
            tempSkill.CDRound = tempInfo.m_MaxCD;
            tempSkill.contactProbability = tempInfo.m_ProbabilityPercentage;
            tempSkill.effectRound = tempInfo.m_EffectRound;
            tempSkill.cover = tempInfo.m_Cover;
            // The function list is copied entry by entry into new objects of the target type.
            tempSkill.functions = new SkillInfo.Function[tempInfo.m_Function.Length];
            for (int j = 0; j < tempInfo.m_Function.Length; j++)
            {
                tempSkill.functions[j] = new SkillInfo.Function();
                tempSkill.functions[j].id = tempInfo.m_Function[j].id;
                tempSkill.functions[j].parameter = tempInfo.m_Function[j].parameter;
            }
            tempSkill.actionSet = tempInfo.m_ActionSet;
            tempSkill.camera_ActionSet = tempInfo.m_CameraActionSet;
            tempSkill.EffectIconName = tempInfo.m_effectIconName;
            tempTable.Add(tempSkill.id, tempSkill);
        }
        return tempTable;
    }

    /// <summary>
    /// Fills the stage ID, the enemies for each round, and the player's side. mainGeneral is 0 when
    /// the card group has any slot and -1 otherwise. friendGeneral is the number of non-empty group
    /// IDs when the support is a friend, and -1 otherwise. Example: group IDs {a, "", b} give 2,
    /// which is the index of the appended friend card when both IDs resolve to cards.
    /// </summary>
    StageInfo MakeMissionStageInfo(List<int> roundIDs)
    {
        StageInfo tempStageInfo = new StageInfo();
        tempStageInfo.stageID = UIPlayerManager.Instance.MissionResult.m_InfoID;
        _AddEnemyGeneral(tempStageInfo, roundIDs);
        List<string> groupID = UIPlayerManager.Instance.CardGroupID;
        // Uses the overload that takes a Card, with the friend card stored in MissionResult.
        _AddMineGeneral(tempStageInfo, groupID, UIPlayerManager.Instance.MissionResult.m_pCard);
        tempStageInfo.mainGeneral = groupID.Count > 0 ? 0 : -1;

        int tempCount = 0;
        for (int i = 0; i < groupID.Count; i++)
        {
            if (groupID[i] != string.Empty)
            {
                tempCount++;
            }
        }

        // When no support type was chosen on this visit, it is worked out here: Stranger unless
        // the mission's assistant ID appears in the sorted friend list. The result is saved in the
        // field.
        if (m_SupportType == CContactSystem.EContactType.undefined)
        {
            m_SupportType = CContactSystem.EContactType.Stranger;
            if (CGameContactManager.Instance.SortedFriendList != null)
            {
                foreach (CContactInfo tempInfo in CGameContactManager.Instance.SortedFriendList)
                {
                    if (UIPlayerManager.Instance.MissionResult.m_Assistant == tempInfo.ContactID)
                    {
                        m_SupportType = CContactSystem.EContactType.Friend;
                        break;
                    }
                }
            } 
        }

        tempStageInfo.friendGeneral = m_SupportType == CContactSystem.EContactType.Friend ? tempCount : -1;

        LevelInfo tempLevelInfo = StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID);
        tempStageInfo.comboType = tempLevelInfo.m_ComboType;

        return tempStageInfo;
    }

    /// <summary>
    /// Creates one array per round, in roundIDs order. A round with no entry in m_RoundEnemy leaves
    /// its slot null. Each enemy's monster data becomes a General, with the skill cooldowns
    /// starting at each skill's first-use round and the countdowns taken from the skill's max CD
    /// when the skill exists. Each monster needs at least two skills.
    /// </summary>
    void _AddEnemyGeneral(StageInfo stageInfo, List<int> roundIDs)
    {
        stageInfo.enemyGenerals = new General[roundIDs.Count][];

        for (int i = 0; i < roundIDs.Count; i++)
        {

            int importCount = 0;
            List<EnemyInfo> temInfoList;
            if (m_RoundEnemy.TryGetValue(roundIDs[i], out temInfoList))
            {
                stageInfo.enemyGenerals[i] = new General[temInfoList.Count];

                foreach (EnemyInfo info in temInfoList)
                {
                    General tempGeneral = new General();
                    tempGeneral.Monster = true;
                    // When monster data is missing, a warning naming the enemy ID is written to
                    // the waiting page's text.
                    if (info.m_MonsterInfo == null)
                    {
                        ServerMsgReciver.Instance.WaitingPage.GetComponent<TextValueController>().SetValue("Warning! EnemyID: " + info.m_EnemyID.ToString() + " has null monsterInfo");
                    }
                    tempGeneral.ID = info.m_MonsterInfo.m_ID;
                    tempGeneral.Character_Name = StaticData.Instance.FindString(info.m_MonsterInfo.m_NameStringID);
                    tempGeneral.Main_Elements = (Element)info.m_MonsterInfo.m_ElementType;
                    tempGeneral.Strong = (int)info.m_MonsterInfo.m_Classification;
                    tempGeneral.Body_type = info.m_MonsterInfo.m_DisplayData.m_BodySize;
                    tempGeneral.level = info.m_MonsterInfo.m_Level;
                    tempGeneral.Health_Point = info.m_MonsterInfo.m_Health;
                    tempGeneral.Attack_Value = info.m_MonsterInfo.m_Attack;
                    tempGeneral.Defence_Value = info.m_MonsterInfo.m_Defence;
                    tempGeneral.Count_Down = info.m_MonsterInfo.m_AttackFrequency;
                    tempGeneral.Attack_Range = info.m_MonsterInfo.m_AttackRange;
                    tempGeneral.Model_ID = info.m_MonsterInfo.m_DisplayData.m_ModelName;
                    tempGeneral.Motion_ID = info.m_MonsterInfo.m_DisplayData.m_MotionID;
                    tempGeneral.Equip_ID = info.m_MonsterInfo.m_DisplayData.m_EquipmentName;
                    tempGeneral.Skill_ID_1 = info.m_MonsterInfo.m_Skills[0].m_ID;
                    tempGeneral.Skill_rate_1 = info.m_MonsterInfo.m_Skills[0].m_Chance;
                    tempGeneral.Skill_start_1 = info.m_MonsterInfo.m_Skills[0].m_NRound;
                    tempGeneral.Skill_ID_2 = info.m_MonsterInfo.m_Skills[1].m_ID;
                    tempGeneral.Skill_rate_2 = info.m_MonsterInfo.m_Skills[1].m_Chance;
                    tempGeneral.Skill_start_2 = info.m_MonsterInfo.m_Skills[1].m_NRound;
                    tempGeneral.EXP = info.m_MonsterInfo.m_Exp;
                    tempGeneral.Money = info.m_MonsterInfo.m_SilverCoin;

                    tempGeneral.MonsterskillCD1 = tempGeneral.Skill_start_1;
                    tempGeneral.MonsterskillCD2 = tempGeneral.Skill_start_2;

                    if (StaticData.Instance.FindSkillInfo(tempGeneral.Skill_ID_1) != null)
                    {
                        tempGeneral.Skill1_Count_Down = StaticData.Instance.FindSkillInfo(tempGeneral.Skill_ID_1).m_MaxCD;
                    }

                    if (StaticData.Instance.FindSkillInfo(tempGeneral.Skill_ID_2) != null)
                    {
                        tempGeneral.Skill2_Count_Down = StaticData.Instance.FindSkillInfo(tempGeneral.Skill_ID_2).m_MaxCD;
                    }

                    stageInfo.enemyGenerals[i][importCount++] = tempGeneral;
                }
            }
        }
    }

    /// <summary>
    /// Variant taking a support contact. It copies base stats for each group card that resolves,
    /// then always appends the support's card, built from its static info and level. Unlike the
    /// Card overload, it leaves the computed attack, health, recovery and skill CD fields unset,
    /// and support must not be null.
    /// </summary>
    void _AddMineGeneral(StageInfo stageInfo, List<string> groupID, CContactInfo support)
    {
        List<General> tempList = new List<General>();
        for (int i = 0; i < groupID.Count; i++)
        {
            // IDs that resolve to no card are skipped, so mineGenerals can be shorter than
            // groupID.
            Card temCard = UIPlayerManager.Instance.FindCardWithStringID(groupID[i]);
            if (temCard != null)
            {
                General tempGeneral = new General();
                tempGeneral.ID = temCard.Info.ID;
                tempGeneral.Character_Name = StaticData.Instance.FindString(temCard.Info.m_NameStringID);
                tempGeneral.level = temCard.Level;
                // Each card needs at least one element type; the second one is copied only when
                // present.
                tempGeneral.Main_Elements = (Element)temCard.Info.m_ElementTypes[0];
                if (temCard.Info.m_ElementTypes.Count > 1)
                {
                    tempGeneral.Second_Elements = (Element)temCard.Info.m_ElementTypes[1];
                }
                tempGeneral.Rank = temCard.Info.m_Rank;
                tempGeneral.Quality = (int)temCard.Info.m_Quality;
                tempGeneral.Character_type = (int)temCard.Info.m_Function;
                tempGeneral.Weapon_type = temCard.Info.m_WeaponType;
                tempGeneral.Body_type = temCard.Info.m_DisplayData.m_BodySize;
                tempGeneral.Max_LV = temCard.Info.m_MaxLevel;
                tempGeneral.Health_Point_min = temCard.Info.m_HealthPoint;
                tempGeneral.Attack_Value_min = temCard.Info.m_AttackValue;
                tempGeneral.Heal_point_min = temCard.Info.m_HPRecovery;
                tempGeneral.Health_Point_max = temCard.Info.m_HealthPointMaxLevel;
                tempGeneral.Attack_Value_max = temCard.Info.m_AttackValueMaxLevel;
                tempGeneral.Heal_point_max = temCard.Info.m_HPRecoveryMaxLevel;
                tempGeneral.Lead_Value = temCard.Info.m_LeadingValue;
                tempGeneral.Attack_Range = temCard.Info.m_AttackRange;
                tempGeneral.HeadID = temCard.Info.m_DisplayData.m_HeadID;
                tempGeneral.Model_ID = temCard.Info.m_DisplayData.m_ModelName;
                tempGeneral.Motion_ID = temCard.Info.m_DisplayData.m_MotionID;
                tempGeneral.Equip_ID = temCard.Info.m_DisplayData.m_EquipmentName;
                // Index 0 of the skill list is read as the passive skill and index 1 as the active
                // skill, so both must exist.
                tempGeneral.Passive_skills_ID = temCard.Info.m_Skills[0].m_ID;
                tempGeneral.ActiveSkill_ID = temCard.Info.m_Skills[1].m_ID;
                tempGeneral.Exp_Type = temCard.Info.m_ExpType;
                tempGeneral.Feed_Type = temCard.Info.m_FeedExp;
                tempGeneral.Money = temCard.Info.m_SalePrice;
                tempGeneral.Monster = false;
                tempList.Add(tempGeneral);
            }
        }
        CardInfo tempInfo = StaticData.Instance.FindCardInfo(support.ContactCardInfo.InfoID);
        {
            General tempGeneral = new General();
            tempGeneral.ID = tempInfo.ID;
            tempGeneral.Character_Name = StaticData.Instance.FindString(tempInfo.m_NameStringID);
            tempGeneral.level = support.ContactCardInfo.Level;
            tempGeneral.Main_Elements = (Element)tempInfo.m_ElementTypes[0];
            if (tempInfo.m_ElementTypes.Count > 1)
            {
                tempGeneral.Second_Elements = (Element)tempInfo.m_ElementTypes[1];
            }
            tempGeneral.Rank = tempInfo.m_Rank;
            tempGeneral.Quality = (int)tempInfo.m_Quality;
            tempGeneral.Character_type = (int)tempInfo.m_Function;
            tempGeneral.Weapon_type = tempInfo.m_WeaponType;
            tempGeneral.Body_type = tempInfo.m_DisplayData.m_BodySize;
            tempGeneral.Max_LV = tempInfo.m_MaxLevel;
            tempGeneral.Health_Point_min = tempInfo.m_HealthPoint;
            tempGeneral.Attack_Value_min = tempInfo.m_AttackValue;
            tempGeneral.Heal_point_min = tempInfo.m_HPRecovery;
            tempGeneral.Health_Point_max = tempInfo.m_HealthPointMaxLevel;
            tempGeneral.Attack_Value_max = tempInfo.m_AttackValueMaxLevel;
            tempGeneral.Heal_point_max = tempInfo.m_HPRecoveryMaxLevel;
            tempGeneral.Lead_Value = tempInfo.m_LeadingValue;
            tempGeneral.Attack_Range = tempInfo.m_AttackRange;
            tempGeneral.HeadID = tempInfo.m_DisplayData.m_HeadID;
            tempGeneral.Model_ID = tempInfo.m_DisplayData.m_ModelName;
            tempGeneral.Motion_ID = tempInfo.m_DisplayData.m_MotionID;
            tempGeneral.Equip_ID = tempInfo.m_DisplayData.m_EquipmentName;
            tempGeneral.Passive_skills_ID = tempInfo.m_Skills[0].m_ID;
            tempGeneral.ActiveSkill_ID = tempInfo.m_Skills[1].m_ID;
            tempGeneral.Exp_Type = tempInfo.m_ExpType;
            tempGeneral.Feed_Type = tempInfo.m_FeedExp;
            tempGeneral.Money = tempInfo.m_SalePrice;
            tempGeneral.Monster = false;
            tempList.Add(tempGeneral);

        }
        stageInfo.mineGenerals = new General[tempList.Count];
        for (int j = 0; j < tempList.Count; j++)
        {
            stageInfo.mineGenerals[j] = tempList[j];
        }
    }

    /// <summary>
    /// Overload used by MakeMissionStageInfo. It adds the computed values of each card and appends
    /// the friend card only when one is given, so mineGenerals holds the resolved group cards
    /// followed by at most one friend card.
    /// </summary>
    void _AddMineGeneral(StageInfo stageInfo, List<string> groupID, Card friendCard)
    {
        List<General> tempList = new List<General>();
        for (int i = 0; i < groupID.Count; i++)
        {
            Card temCard = UIPlayerManager.Instance.FindCardWithStringID(groupID[i]);
            if (temCard != null)
            {
                General tempGeneral = new General();
                tempGeneral.ID = temCard.Info.ID;
                tempGeneral.Character_Name = StaticData.Instance.FindString(temCard.Info.m_NameStringID);
                tempGeneral.level = temCard.Level;
                tempGeneral.Main_Elements = (Element)temCard.Info.m_ElementTypes[0];
                if (temCard.Info.m_ElementTypes.Count > 1)
                {
                    tempGeneral.Second_Elements = (Element)temCard.Info.m_ElementTypes[1];
                }
                tempGeneral.Rank = temCard.Info.m_Rank;
                tempGeneral.Quality = (int)temCard.Info.m_Quality;
                tempGeneral.Character_type = (int)temCard.Info.m_Function;
                tempGeneral.Weapon_type = temCard.Info.m_WeaponType;
                tempGeneral.Body_type = temCard.Info.m_DisplayData.m_BodySize;
                tempGeneral.Max_LV = temCard.Info.m_MaxLevel;
                tempGeneral.Health_Point_min = temCard.Info.m_HealthPoint;
                tempGeneral.Attack_Value_min = temCard.Info.m_AttackValue;
                tempGeneral.Heal_point_min = temCard.Info.m_HPRecovery;
                tempGeneral.Health_Point_max = temCard.Info.m_HealthPointMaxLevel;
                tempGeneral.Attack_Value_max = temCard.Info.m_AttackValueMaxLevel;
                tempGeneral.Heal_point_max = temCard.Info.m_HPRecoveryMaxLevel;
                tempGeneral.Lead_Value = temCard.Info.m_LeadingValue;
                tempGeneral.Attack_Range = temCard.Info.m_AttackRange;
                tempGeneral.HeadID = temCard.Info.m_DisplayData.m_HeadID;
                tempGeneral.Model_ID = temCard.Info.m_DisplayData.m_ModelName;
                tempGeneral.Motion_ID = temCard.Info.m_DisplayData.m_MotionID;
                tempGeneral.Equip_ID = temCard.Info.m_DisplayData.m_EquipmentName;
                tempGeneral.Passive_skills_ID = temCard.Info.m_Skills[0].m_ID;
                tempGeneral.ActiveSkill_ID = temCard.Info.m_Skills[1].m_ID;
                tempGeneral.Exp_Type = temCard.Info.m_ExpType;
                tempGeneral.Feed_Type = temCard.Info.m_FeedExp;
                tempGeneral.Money = temCard.Info.m_SalePrice;

                // Besides the min/max table values, the General gets values computed by the Card's
                // own methods for its current state.
                tempGeneral.SFXname = temCard.Info.m_SFXname;
                tempGeneral.attack_Mine = temCard.GetAttackValue();
                tempGeneral.health_Mine = temCard.GetHealthPoint();
                tempGeneral.recover_Mine = temCard.GetHPRecovery();
                tempGeneral.skillCD = temCard.SkillCD;

                tempGeneral.Monster = false;
                tempList.Add(tempGeneral);
            }
        }
        if (friendCard != null)
        {
            General tempGeneral = new General();
            tempGeneral.ID = friendCard.InfoID;
            tempGeneral.Character_Name = StaticData.Instance.FindString(friendCard.Info.m_NameStringID);
            tempGeneral.level = friendCard.Level;
            tempGeneral.Main_Elements = (Element)friendCard.Info.m_ElementTypes[0];
            if (friendCard.Info.m_ElementTypes.Count > 1)
            {
                tempGeneral.Second_Elements = (Element)friendCard.Info.m_ElementTypes[1];
            }
            tempGeneral.Rank = friendCard.Info.m_Rank;
            tempGeneral.Quality = (int)friendCard.Info.m_Quality;
            tempGeneral.Character_type = (int)friendCard.Info.m_Function;
            tempGeneral.Weapon_type = friendCard.Info.m_WeaponType;
            tempGeneral.Body_type = friendCard.Info.m_DisplayData.m_BodySize;
            tempGeneral.Max_LV = friendCard.Info.m_MaxLevel;
            tempGeneral.Health_Point_min = friendCard.Info.m_HealthPoint;
            tempGeneral.Attack_Value_min = friendCard.Info.m_AttackValue;
            tempGeneral.Heal_point_min = friendCard.Info.m_HPRecovery;
            tempGeneral.Health_Point_max = friendCard.Info.m_HealthPointMaxLevel;
            tempGeneral.Attack_Value_max = friendCard.Info.m_AttackValueMaxLevel;
            tempGeneral.Heal_point_max = friendCard.Info.m_HPRecoveryMaxLevel;
            tempGeneral.Lead_Value = friendCard.Info.m_LeadingValue;
            tempGeneral.Attack_Range = friendCard.Info.m_AttackRange;
            tempGeneral.HeadID = friendCard.Info.m_DisplayData.m_HeadID;
            tempGeneral.Model_ID = friendCard.Info.m_DisplayData.m_ModelName;
            tempGeneral.Motion_ID = friendCard.Info.m_DisplayData.m_MotionID;
            tempGeneral.Equip_ID = friendCard.Info.m_DisplayData.m_EquipmentName;
            tempGeneral.Passive_skills_ID = friendCard.Info.m_Skills[0].m_ID;
            tempGeneral.ActiveSkill_ID = friendCard.Info.m_Skills[1].m_ID;
            tempGeneral.Exp_Type = friendCard.Info.m_ExpType;
            tempGeneral.Feed_Type = friendCard.Info.m_FeedExp;
            tempGeneral.Money = friendCard.Info.m_SalePrice;

            tempGeneral.attack_Mine = friendCard.GetAttackValue();
            tempGeneral.health_Mine = friendCard.GetHealthPoint();
            tempGeneral.recover_Mine = friendCard.GetHPRecovery();
            tempGeneral.skillCD = friendCard.SkillCD;

            tempGeneral.Monster = false;
            tempList.Add(tempGeneral);
        }
        stageInfo.mineGenerals = new General[tempList.Count];
        for (int j = 0; j < tempList.Count; j++)
        {
            stageInfo.mineGenerals[j] = tempList[j];
        }
    }


    /// <summary>
    /// Returns the position of the name in AssetModel.characterNames, or -1 when the name is
    /// absent.
    /// </summary>
    int _FindModleIDWithName(string modleName)
    {
        return AssetModel.Instance.characterNames.IndexOf(modleName);
    }

    /// <summary>
    /// Replaces every OnDataUpdateFinish handler with ReciveEnterLevelResult. It must be called
    /// before SendEnterLevelMsg.
    /// </summary>
    void _OnEnterLevelFinish()
    {
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += ReciveEnterLevelResult;
    }

    /// <summary>
    /// Returns the first enemy with a matching ID, or null when none matches or the list is empty.
    /// </summary>
    EnemyInfo _FindEnemyInfoUsingID(List<EnemyInfo> enemyList, int enemyID)
    {
        EnemyInfo tempInfo = null;
        foreach (EnemyInfo temp in enemyList)
        {
            if (temp.m_EnemyID == enemyID)
            {
                tempInfo = temp;
                break;
            }
        }
        return tempInfo;
    }

    /// <summary>
    /// Builds one drop entry per round index i, counting from 0 (not the round ID), from the
    /// mission's i-th enemy setting, and wraps each entry in an inner dictionary under key 0.
    /// Silver chests carry their coin count. Card drops are split into material cards (feed-exp or
    /// rank-up) and ordinary cards, and both record the card's rank. It needs at least as many
    /// settings as rounds, and returns null only if m_RoundEnemy is null.
    /// </summary>
    private Dictionary<int, Dictionary<int, GameEnemyDropInfo>> RoundEnemyDropInfo(List<int> roundID)
    {
        Dictionary<int, Dictionary<int, GameEnemyDropInfo>> EnemyList = new Dictionary<int, Dictionary<int, GameEnemyDropInfo>>();
        Dictionary<int, GameEnemyDropInfo> OneEnemyList = new Dictionary<int, GameEnemyDropInfo>();

        if (m_RoundEnemy == null)
        {
            return null;
        }
        Level levelinfo = UIPlayerManager.Instance.GetMissionResult();
        for (int i = 0; i < roundID.Count; i++)
        {
            OneEnemyList = new Dictionary<int, GameEnemyDropInfo>();
            IDropSetting dropinfo = levelinfo.m_Settings[i].m_Drop;
            GameEnemyDropInfo enum_tmp = new GameEnemyDropInfo();
            if (dropinfo.Type() == eDropType.SilverChest)//銀寶箱
            {
                enum_tmp.type = EnemyDrop.SilverCheast;
                enum_tmp.coinNum = ((SilverChestDropSetting)dropinfo).m_Coin;
            }
            else if (dropinfo.Type() == eDropType.Card)
            {
                CardDropSetting tmp = (CardDropSetting)dropinfo;
                if (tmp.GetDropCardType() == eCardFunction.FeedExp || tmp.GetDropCardType() == eCardFunction.Rankup)
                {
                    enum_tmp.type = EnemyDrop.MaterialCard;
                    CardInfo card_info = StaticData.Instance.FindCardInfo(((CardDropSetting)dropinfo).m_CardInfoID);
                    enum_tmp.rank = card_info.m_Rank;
                }
                else
                {
                    enum_tmp.type = EnemyDrop.Card;
                    CardInfo card_info = StaticData.Instance.FindCardInfo(((CardDropSetting)dropinfo).m_CardInfoID);
                    enum_tmp.rank = card_info.m_Rank;
                }
            }
            else//沒掉落
            {
                enum_tmp.type = EnemyDrop.Nothing;
            }
            OneEnemyList.Add(0, enum_tmp);
            EnemyList.Add(i, OneEnemyList);
        }
        return EnemyList;
    }

    /// <summary>
    /// Uses the same per-round classification as RoundEnemyDropInfo but stores only the EnemyDrop
    /// kind, without coin count or rank.
    /// </summary>
    private Dictionary<int, Dictionary<int, EnemyDrop>> RoundEnemyDrop(List<int> roundID)
    {
        Dictionary<int, Dictionary<int, EnemyDrop>> EnemyList = new Dictionary<int, Dictionary<int, EnemyDrop>>();
        Dictionary<int, EnemyDrop> OneEnemyList = new Dictionary<int, EnemyDrop>();

        if (m_RoundEnemy == null)
        {
            return null;
        }
        Level levelinfo = UIPlayerManager.Instance.GetMissionResult();
        for (int i = 0; i < roundID.Count; i++ )
        {
            OneEnemyList = new Dictionary<int, EnemyDrop>();
            IDropSetting dropinfo = levelinfo.m_Settings[i].m_Drop;
            if (dropinfo.Type() == eDropType.SilverChest)//銀寶箱
            {
                OneEnemyList.Add(0, EnemyDrop.SilverCheast);
                EnemyList.Add(i, OneEnemyList);
            }
            else if (dropinfo.Type() == eDropType.Card)
            {
                CardDropSetting tmp = (CardDropSetting)dropinfo;
                if (tmp.GetDropCardType() == eCardFunction.FeedExp || tmp.GetDropCardType() == eCardFunction.Rankup)
                {
                    OneEnemyList.Add(0, EnemyDrop.MaterialCard);
                    EnemyList.Add(i, OneEnemyList);
                }
                else
                {
                    OneEnemyList.Add(0, EnemyDrop.Card);
                    EnemyList.Add(i, OneEnemyList);
                }
            }
            else//沒掉落
            {
                OneEnemyList.Add(0, EnemyDrop.Nothing);
                EnemyList.Add(i, OneEnemyList);
            }
        }
        return EnemyList;
    }
    #endregion
}
