/*
 * Runs a card training (feeding) flow: choose the card to train, choose material cards, send the
 * feed request to the server, play the training animation and show the result. The training card,
 * the material list and the level snapshots taken before a feed are the state shared by these
 * steps. Pages are spawned as NGUI children from prefab references, and their delegates are wired
 * back into this class's methods. Server results arrive through
 * ServerMsgReciver.OnDataUpdateFinish. Along the way, new players are moved through
 * NewPlayerTeaching steps by recording one step, destroying its screen and creating the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainingManager : CardsManager
{
    public delegate void TrainingOK();

    public GameObject cardPageManager;
    public GameObject marquee;

    public UICardListManager trainingSelectList;
    public UICardListManager materialSelectList;

    public TrainingInfo trainingInfoPage;

    public GameObject cardInforationRef;
    public GameObject cardDetialRef;
    public GameObject trainingResultRef;
    public GameObject techingScreenPanel;

    public GameObject sSelectCardPageRef;
    public GameObject mSelectCardPageRef;

    /// <summary>
    /// Taken from WarehouseManager in OnTraingClick and destroyed in ShowTrainingPageWithCard.
    /// While it is set, ShowTrainingPage takes the delayed branch.
    /// </summary>
    private GameObject m_ssCardPage;
    /// <summary>
    /// Set each time ShowMSelectCardPage spawns a page and never cleared here. Once the material
    /// page has been opened, ShowTrainingPage therefore uses its delayed branch whenever
    /// m_ssCardPage is null.
    /// </summary>
    private GameObject m_msCardPage;

    public GameObject trainingInfoPageRef;

    public ObjectStringManager stringManager;

    private Game.Card m_TrainingCard;
    private List<Game.Card> m_MaterialCards;
    /// <summary>
    /// Level and skill level recorded just before a feed, so results can be compared against the
    /// card after the server update.
    /// </summary>
    private int m_CardLevelBeforFeed;
    private int m_SkillLevelBeforFeed;
    private float m_FeedExpRatio;

    string m_itemName;
    /// <summary>
    /// Makes the training tutorial start only once per instance; set_m_TrainingPart1 lets other
    /// scripts read or reset it.
    /// </summary>
    private bool m_TrainingPart1 = false;
    private bool m_TrainingPart2 = false;


    /// <summary>
    /// Built once by ShowTrainingInfoPage. After that its contents change only through
    /// RefrashTrainingInfoPage or its own TrainingInfo.
    /// </summary>
    private GameObject m_TrainingInfoPage;

    public delegate void CallBackDelegate();
    /// <summary>
    /// When set, the info page's back button runs OnBackToFirstPage instead of ShowDefaultPage. It
    /// is cleared after one use.
    /// </summary>
    public CallBackDelegate OnFirstPageEnter;

    public TrainingOK OnTrainingOK;

    Dictionary<string, CardEnable> TrainingEnableList = new Dictionary<string, CardEnable>();

    public GameObject CardInfo;
    public bool TrainingCardTypeEnable;

    public int selectCount = 4;

    public bool set_m_TrainingPart1
    {
        get { return m_TrainingPart1; }
        set { m_TrainingPart1 = value; }
    }
    
    /// <summary>
    /// The list is created here so that every later Clear or Add finds an instance.
    /// </summary>
    void Awake()
    {
        m_MaterialCards = new List<Game.Card>();
    }

	// Use this for initialization
	void Start () {
	
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
	


    void OnPageShow()
    {
        ShowSingleSelectCardPage();
    }

    /// <summary>
    /// Looks the card up in the player's own data by the button's card ID, records its current
    /// level, drops any previous materials and works out whether the card can be trained.
    /// </summary>
    void TraingInit(GameObject item)
    {
        CardInfo = item;
        CardStaterButton cardStater = item.GetComponent<CardStaterButton>();
        m_TrainingCard = UIPlayerManager.Instance.SelfData.FindCard(cardStater.ItemInfo.card.ID);
        m_CardLevelBeforFeed = m_TrainingCard.Level;
        m_MaterialCards.Clear();

        GetTypeEnable(cardStater);

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<FedCardSelect>().ShowDetialTouchScreen(); 
        }
    }

    /// <summary>
    /// Rebuilds the whole map over CardList. The indexer throws KeyNotFoundException when the
    /// card's ID is not in CardList. GetTrainingEnableType can also start the training tutorial as
    /// a side effect.
    /// </summary>
    private void GetTypeEnable(CardStaterButton cardStater)
    {
        this.TrainingEnableList = GetTrainingEnableType();
        if (this.TrainingEnableList[cardStater.ItemInfo.card.ID] == CardEnable.Disable)
        {
            this.TrainingCardTypeEnable = false;
        }
        else
        {
            this.TrainingCardTypeEnable = true;
        }
    }


    /// <summary>
    /// When WarehouseManager has a single-select page open, its LeaveFunction runs and the info
    /// page appears after UIAnimationControler.TitleLeftMoveTime seconds. Otherwise the info page
    /// is scheduled with no wait.
    /// </summary>
    void OnTraingClick()
    {

        m_ssCardPage = gameObject.GetComponent<WarehouseManager>().M_ssCardPage;

        if (m_ssCardPage != null)
        {
            m_ssCardPage.GetComponent<SingleSelectCardPage>().LeaveFunction();
            StartCoroutine(ShowTrainingInfoDelay(UIAnimationControler.TitleLeftMoveTime));
        }
        else
        {
            StartCoroutine(ShowTrainingInfoDelay(0f));
        }     
    }

    /// <summary>
    /// Records and closes tutorial step (2,1) if needed, then opens step (2,2) when it has not been
    /// recorded yet.
    /// </summary>
    void StartTrainingTeaching()
    {
        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 1))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 1);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 2))
        {
            GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 2);
            goTeaching.GetComponent<FedCardSelect>().StartTeaching();
        }
    }

    void ShowStringContent()
    {
        stringManager.ShowStringContent();
    }


    public Game.Card GetTrainingCard()
    {
        return m_TrainingCard;
    }

    /// <summary>
    /// Looks the card up by ID, whereas the GameObject overload below takes the card object
    /// straight from the button. Both reset the materials and open the detail popup.
    /// </summary>
    void SetCardOnTraning(string cardID)
    {
        m_TrainingCard = UIPlayerManager.Instance.SelfData.FindCard(cardID);
        m_CardLevelBeforFeed = m_TrainingCard.Level;
        m_MaterialCards.Clear();
        ShowCardDetial(m_TrainingCard);

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<FedCardSelect>().ShowDetialTouchScreen();
        }
    }
    /// <summary>
    /// Replaces the selection rather than appending to it, and silently skips IDs not found in the
    /// player's data. Afterwards the training page is shown, and the tutorial moves from step (2,3)
    /// to (2,4).
    /// </summary>
    void SetMaterialCards(List<string> cardsID)
    {
        ClearMaterialCards();
        Game.Card temp;
        foreach (string cardID in cardsID)
        {
            temp = UIPlayerManager.Instance.SelfData.FindCard(cardID);
            if (temp != null)
            {
                m_MaterialCards.Add(temp);
            }
        }

        ShowTrainingPage();

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 3))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 3);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

            if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 4))
            {
                GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 4);
                goTeaching.GetComponent<StartFeed>().StartTeaching();
            }
        }
    }

    void SetCardOnTraning(GameObject item)
    {
        m_TrainingCard = item.GetComponent<CardStaterButton>().ItemInfo.card;
        m_CardLevelBeforFeed = m_TrainingCard.Level;
        m_MaterialCards.Clear();
        ShowCardDetial(m_TrainingCard);

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<FedCardSelect>().ShowDetialTouchScreen();
        }
    }
    /// <summary>
    /// Same flow as the ID overload, but adds the given card references directly without any
    /// lookup.
    /// </summary>
    void SetMaterialCards(List<Game.Card> cards)
    {
        ClearMaterialCards();
        m_MaterialCards.AddRange(cards);
        ShowTrainingPage();

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 3))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 3);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

            if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 4))
            {
                GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 4);
                goTeaching.GetComponent<StartFeed>().StartTeaching();
            }
        }
    }

    void ClearMaterialCards()
    {
        m_MaterialCards.Clear();
    }

    void RequireTrainingCard(Component target)
    {
        target.SendMessage("SetTrainingCard", m_TrainingCard, SendMessageOptions.DontRequireReceiver);
    }
    void RequireMaterialCards(Component target)
    {
        target.SendMessage("SetMaterialCards", m_MaterialCards, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Sends a three-flag array whose first and last entries are fixed. The middle entry compares
    /// the snapshot with the current level: a snapshot of 5 and a current level of 7 gives {true,
    /// true, false}.
    /// </summary>
    void RequireFeedSituation(Component target)
    {
        bool[] data = new bool[3]{ true, m_CardLevelBeforFeed < m_TrainingCard.Level, false}; 
        target.SendMessage("SetFeedSituation", data, SendMessageOptions.DontRequireReceiver);       
    }
    void RequireCard(Component target)
    {
        target.SendMessage("SetCard", m_TrainingCard, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Chooses the delay by priority: a single-select page first, then a multi-select page, and
    /// otherwise no wait. The page that is left gets its LeaveFunction first.
    /// </summary>
    void ShowTrainingPage()
    {
        if (m_ssCardPage != null)
        {
            m_ssCardPage.GetComponent<SingleSelectCardPage>().LeaveFunction();
            StartCoroutine(ShowTrainingInfoDelay(UIAnimationControler.TitleLeftMoveTime));
        }
        else if (m_msCardPage != null)
        {
            m_msCardPage.GetComponent<MultiSelectCardPage>().LeaveFunction();
            StartCoroutine(ShowTrainingInfoDelay(UIAnimationControler.TitleLeftMoveTime));
        }
        else
        {
            StartCoroutine(ShowTrainingInfoDelay(0f));
        }

        
    }

    void BackToTrainingInfoPage()
    {
        StartCoroutine(ShowTrainingInfoDelay(0f));
    }

    /// <summary>
    /// Reads m_TrainingCard and m_MaterialCards only after the wait, so changes made during the
    /// wait are what get shown. It then records tutorial step (2,2) and opens (2,3).
    /// </summary>
    IEnumerator ShowTrainingInfoDelay(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        ShowTrainingInfoPage(m_TrainingCard, m_MaterialCards);

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 2))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 2);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

            if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 3))
            {
                GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 3);
                goTeaching.GetComponent<AddMaterial>().StartTeaching();
            }
        }
    }

    /// <summary>
    /// Entry point for opening training directly with a given card. The single-select page is
    /// destroyed so ShowTrainingPage will not call LeaveFunction on it, and OnFirstPageEnter is set
    /// so the back button returns to the first page. The level snapshot is not taken here.
    /// </summary>
    public void ShowTrainingPageWithCard(Game.Card card)
    {
        if (m_ssCardPage != null)
        {
            Destroy(m_ssCardPage);
            m_ssCardPage = null;
        }
        m_TrainingCard = card;
        m_MaterialCards.Clear();

        OnFirstPageEnter = UIManager.Instance.ShowFirstPage;

        ShowTrainingPage();
    }

    /// <summary>
    /// Takes the snapshots before sending, so ShowResult can detect level and skill gains. The
    /// handlers are registered before the request goes out.
    /// </summary>
    void OnTraining()
    {

        m_CardLevelBeforFeed = m_TrainingCard.Level;
        m_SkillLevelBeforFeed = m_TrainingCard.SkillLevel;
        
        string targetID = m_TrainingCard.ID;
        List<string> materialsID = new List<string>();
        foreach (Game.Card materialCard in m_MaterialCards)
        {
            materialsID.Add(materialCard.ID);
        }

        _DataUpdateFinishWork();
        ServerAssist.Instance.SendFeedCardMsg(targetID, materialsID);

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 4))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<StartFeed>().ShowStartTraining();
        }
    }

    /// <summary>
    /// Setting the event to null first removes any other subscribers. Multicast delegates run in
    /// the order they were added, so GetFeedResult updates m_TrainingCard before ShowTrainingAnima
    /// starts the animation.
    /// </summary>
    private void _DataUpdateFinishWork()
    {
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += GetFeedResult;
        ServerMsgReciver.Instance.OnDataUpdateFinish += ShowTrainingAnima;
        ServerMsgReciver.Instance.ShowWaitingPage();
    }

    private void ShowTrainingAnima()
    {
        m_TrainingInfoPage.GetComponent<TrainingInfo>().StartTraning();
    }

    /// <summary>
    /// Replaces the training card with the server-updated FedCard. Later comparisons therefore run
    /// between this object and the snapshot of the old one.
    /// </summary>
    void GetFeedResult()
    {
        m_FeedExpRatio = UIPlayerManager.Instance.FedCardExpRatio;
        m_TrainingCard = UIPlayerManager.Instance.FedCard;
        Debug.Log("Feed Exp Ratio : " + m_FeedExpRatio);
    }


    /// <summary>
    /// With a snapshot of level 10 and skill 3, and a fed card at level 12 and skill 3, the flags
    /// passed are (ratio, true, false).
    /// </summary>
    public void ShowResult()
    {
        GameObject result = NGUITools.AddChild(gameObject, trainingResultRef);
        result.transform.localPosition = new Vector3(0, 0, -300f);
        TrainingResult trainingResultInfo = result.GetComponent<TrainingResult>();
        trainingResultInfo.ShowTraningResult(UIPlayerManager.Instance.FedCardExpRatio, m_TrainingCard.Level > m_CardLevelBeforFeed, m_TrainingCard.SkillLevel > m_SkillLevelBeforFeed);
    }

    /// <summary>
    /// The material list is cleared because those cards were used up by the feed. The page then
    /// shows FedCard, the tutorial moves from step (2,4) to (2,5), and the page's Blocker is
    /// switched off last.
    /// </summary>
    public void RefrashTrainingInfoPage()
    {
        ClearMaterialCards();
        m_TrainingInfoPage.GetComponent<TrainingInfo>().
            ShowCardInfo(UIPlayerManager.Instance.FedCard, m_MaterialCards);

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 4))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(2, 4);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

            if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 5))
            {
                GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 2, 5);
                goTeaching.GetComponent<ContinueMission>().StartTeaching();
            }
        }

        m_TrainingInfoPage.GetComponent<TrainingInfo>().Blocker.SetActive(false);
    }

    #region RemainableCode
    /// <summary>
    /// Writes its map straight into trainingSelectList. Here a card is disabled only for being at
    /// max level, which is looser than GetTrainingEnableType.
    /// </summary>
    private void SetTrainingEnableType()
    {
        if (trainingSelectList != null)
        {
            Dictionary<string, CardEnable> cardEnableList = new Dictionary<string, CardEnable>();
            int maxLeadingValue = UIPlayerManager.Instance.SelfData.MaxLeadingValue;

            foreach (Game.Card card in UIPlayerManager.Instance.CardList)
            {
                CardEnable enable = CardEnable.Normal;
                if (card.IsMaxLevel)
                {
                    enable = CardEnable.Disable;
                }
                cardEnableList.Add(card.ID, enable);
            }

            trainingSelectList.CardEnableList = cardEnableList;
        }

        if (UIPlayerManager.Instance.NewPlayer && !m_TrainingPart1 && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 0))
        {
            StartTrainingTeaching();
            m_TrainingPart1 = true;
        }
    }

    /// <summary>
    /// Same rules as GetMaterialEnableType, but assigns the result to materialSelectList. This
    /// needs m_TrainingCard to be set.
    /// </summary>
    private void SetMaterialEnableType()
    {
        if (materialSelectList != null)
        {
            Dictionary<string, CardEnable> cardEnableList = new Dictionary<string, CardEnable>();

            List<string> cardIDInGroup;
            cardIDInGroup = UIPlayerManager.Instance.GetSortedGroupID();

            foreach (Game.Card card in UIPlayerManager.Instance.CardList)
            {
                CardEnable enable = CardEnable.Normal;
                if (card.ID == m_TrainingCard.ID)
                    enable = CardEnable.Disable;
                if (card.Valuable)
                    enable = CardEnable.Disable;
                if (cardIDInGroup.BinarySearch(card.ID) >= 0)
                    enable = CardEnable.Disable;

                cardEnableList.Add(card.ID, enable);
            }

            materialSelectList.CardEnableList = cardEnableList;
        }
    }
    #endregion

    /// <summary>
    /// A card is disabled only when it is at max level and its SkillCD equals the active skill's
    /// minimum CD. For example, a max-level card with CD 12 against a minimum of 10 stays Normal.
    /// Dictionary.Add throws ArgumentException on a duplicate card ID.
    /// </summary>
    private Dictionary<string, CardEnable> GetTrainingEnableType()
    {
        Dictionary<string, CardEnable> cardEnableList = new Dictionary<string, CardEnable>();
        int maxLeadingValue = UIPlayerManager.Instance.SelfData.MaxLeadingValue;

        foreach (Game.Card card in UIPlayerManager.Instance.CardList)
        {
            CardEnable enable = CardEnable.Normal;
            if (card.IsMaxLevel && card.SkillCD == (float)card.Info.GetActiveSkill().m_MinCD)
            {
                enable = CardEnable.Disable;
            }

            cardEnableList.Add(card.ID, enable);
        }

        #region Goto If Control
        if (UIPlayerManager.Instance.NewPlayer && !m_TrainingPart1 && NewPlayerTeaching.Instance.CheckTeachingRecord(2, 0))
        {
            StartTrainingTeaching();
            m_TrainingPart1 = true;
        }
        #endregion

        return cardEnableList;
    }

    /// <summary>
    /// Disables the training card itself, cards marked Valuable, and cards whose ID is in a group.
    /// BinarySearch gives correct answers only if the group ID list is sorted in default string
    /// order.
    /// </summary>
    private Dictionary<string, CardEnable> GetMaterialEnableType()
    {
        Dictionary<string, CardEnable> cardEnableList = new Dictionary<string, CardEnable>();

        List<string> cardIDInGroup;
        cardIDInGroup = UIPlayerManager.Instance.GetSortedGroupID();

        foreach (Game.Card card in UIPlayerManager.Instance.CardList)
        {
            CardEnable enable = CardEnable.Normal;
            if (card.ID == m_TrainingCard.ID)
                enable = CardEnable.Disable;
            if (card.Valuable)
                enable = CardEnable.Disable;
            if (cardIDInGroup.BinarySearch(card.ID) >= 0)
                enable = CardEnable.Disable;

            cardEnableList.Add(card.ID, enable);
        }

        return cardEnableList;
    }

    /// <summary>
    /// A null card is ignored. Each call adds a new child popup.
    /// </summary>
    void ShowCardInfo(Game.Card card)
    {
        if (card != null)
        {
            GameObject info = NGUITools.AddChild(gameObject, cardInforationRef);
            info.transform.localPosition = new Vector3(0, 0, -200f);
            CardInformation cardInforInfo = info.GetComponent<CardInformation>();
            cardInforInfo.ShowCardInfomation(card, 0);
        }
    }
    /// <summary>
    /// Wiring SelectOKWorks to ShowTrainingPage means confirming in the detail popup moves on to
    /// the training info page.
    /// </summary>
    void ShowCardDetial(Game.Card card)
    {
        if (card != null)
        {
            GameObject detial = NGUITools.AddChild(gameObject, cardDetialRef);
            detial.transform.localPosition = new Vector3(0, 0, -170f);
            DetialPageManager detialPageManage = detial.GetComponent<DetialPageManager>();
            detialPageManage.ShowCardInfoWorks = ShowCardInfo;
            detialPageManage.SelectOKWorks = ShowTrainingPage;
            detialPageManage.ShowCardDetialInfo(card);
        }
    }
    /// <summary>
    /// Builds the page only the first time and does nothing on later calls. The back action is
    /// fixed at creation, based on whether OnFirstPageEnter was set then.
    /// </summary>
    void ShowTrainingInfoPage(Game.Card cardFed, List<Game.Card> cardsMaterial)
    {
        if (m_TrainingInfoPage == null)
        {
            m_TrainingInfoPage = NGUITools.AddChild(gameObject, trainingInfoPageRef);
            m_TrainingInfoPage.transform.localPosition = new Vector3(0, 0, -2f);
            TrainingInfo trainingInfo = m_TrainingInfoPage.GetComponent<TrainingInfo>();
            trainingInfo.OnDataRefreash = RefrashTrainingInfoPage;
            trainingInfo.OnFedCallBack = OnTraining;
            if (OnFirstPageEnter == null)
            {
                trainingInfo.OnBackFunction = ShowDefaultPage;
            }
            else
            {
                trainingInfo.OnBackFunction = OnBackToFirstPage;
            }
            trainingInfo.OnAddMaterialFunction = ShowMetrialSelectPage;
            trainingInfo.ShowCardInfo(cardFed, cardsMaterial);
            ChangeMarqueeLabel(11);
        }
    }

    /// <summary>
    /// During tutorial step (2,3), the new page's confirm callback is hooked to the tutorial, and
    /// the tutorial's list prompt is shown.
    /// </summary>
    public void ShowMetrialSelectPage()
    {
        ShowMSelectCardPage();

        if (UIPlayerManager.Instance.NewPlayer && !NewPlayerTeaching.Instance.CheckTeachingRecord(2, 3))
        {
            m_msCardPage.GetComponent<MultiSelectCardPage>().OnNewPlayerTeachingCallBack = NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<AddMaterial>().ShowConfirmTouchScreen;
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<AddMaterial>().ShowListTouchScreen();
        }
    }

    void ShowSingleSelectCardPage()
    {
    }

    /// <summary>
    /// Spawns a new page on every call and disables its BoxCollider. The current m_MaterialCards is
    /// passed along with the enable map, selectCount and the label texts fetched from StaticData.
    /// </summary>
    void ShowMSelectCardPage()
    {
        m_msCardPage = NGUITools.AddChild(gameObject, mSelectCardPageRef);
        m_msCardPage.transform.localPosition = new Vector3(0, 0, -2f);
        m_msCardPage.GetComponent<BoxCollider>().enabled = false;
        MultiSelectCardPage msInfo = m_msCardPage.GetComponent<MultiSelectCardPage>();

        msInfo.OnSelectOKFunction = SetMaterialCards;
        msInfo.OnCardSelectFunction = UpdateSelectInfo;
        msInfo.OnBackFunction = BackToTrainingInfoPage;

        List<string> labelContainer = new List<string>();
        List<string> unitLabelContainer = new List<string>();

        labelContainer.Add(Game.StaticData.Instance.FindString(430));
        labelContainer.Add(Game.StaticData.Instance.FindString(302));
        labelContainer.Add(Game.StaticData.Instance.FindString(431));

        unitLabelContainer.Add(Game.StaticData.Instance.FindString(428));
        unitLabelContainer.Add(Game.StaticData.Instance.FindString(101));

        msInfo.ShowMultiSelectCardPage(selectCount, GetMaterialEnableType(), m_MaterialCards, labelContainer, unitLabelContainer);
        ChangeMarqueeLabel(12);
    }
    

    /// <summary>
    /// labels[0] gets FeedCharge times the number of selected cards (100 × 3 gives "300"),
    /// labels[1] gets the summed feed experience against the training card, and labels[2] gets
    /// "owned/capacity". At least three labels are required.
    /// </summary>
    public void UpdateSelectInfo(List<Game.Card> cards, List<GameObject> labels)
    {
        int totalGet = 0;
        for (int i = 0; i < cards.Count; i++)
            totalGet += cards[i].CalculateFeedExp(m_TrainingCard);

        UILabel temp = labels[0].GetComponent<UILabel>();
        temp.text = (m_TrainingCard.FeedCharge * cards.Count).ToString();

        temp = labels[1].GetComponent<UILabel>();
        temp.text = totalGet.ToString();

        temp = labels[2].GetComponent<UILabel>();
        temp.text = UIPlayerManager.Instance.CardList.Count.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity;
    }

    /// <summary>
    /// SendMessage on this GameObject runs ShowSingleSelectCardPage on every component of the
    /// object that has it, and it requires at least one receiver.
    /// </summary>
    public void ShowDefaultPage()
    {
        SendMessage("ShowSingleSelectCardPage");
    }

    void ReturnToCardPageMenu()
    {
        cardPageManager.SendMessage("ShowDefaultPage", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void ChangeMarqueeLabel(int labelID)
    {
        marquee.GetComponent<MarqueeManager>().SetMarqueeStringWithID(labelID);
    }

    /// <summary>
    /// Cleared after invoking, so a second back press does not run it again.
    /// </summary>
    void OnBackToFirstPage()
    {
        if (OnFirstPageEnter != null)
        {
            OnFirstPageEnter();
            OnFirstPageEnter = null;
        }
    }
}
