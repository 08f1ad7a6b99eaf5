/*
 * Runs the card-group screen: it rebuilds a list of Card objects from the player's stored group
 * slot IDs and spawns NGUI page prefabs as its own children (group info, single select, multi
 * select, card detail, card info), wiring each page's callbacks back into its methods. The player
 * picks a slot, then a card; the slot ID list is edited in place and sent to the server through
 * ServerAssist. When the server reports success through OnFormCardGroupOK, ShowGroupInfo redraws
 * the group page. For new players, tutorial steps 1-1, 1-2 and 1-3 in NewPlayerTeaching are closed
 * and opened at fixed points along this path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class UICardGroupManager : CardsManager
{
    public GameObject cardGroupInfoRef;
    public GameObject cardPageManager;
    public GameObject cardInforationRef;
    public GameObject cardDetialRef;
    public GameObject sSelectCardPageRef;     //Single Select Card Page by Game
    public GameObject mSelectCardPageRef;     //Multi Select Card Page by Game
    Transform parentOfRemove;

    /// <summary>
    /// Slot IDs of the group, in slot order; string.Empty marks an empty slot and slot 0 is treated
    /// as the main card.
    /// </summary>
    private List<string> m_cardGroupID;
    /// <summary>
    /// Cards matching m_cardGroupID, with null kept for empty slots; it is created in OnPageShow,
    /// which must run before any method that clears or reads it.
    /// </summary>
    private List<Card> m_cardGroup;
    private string m_GroupCardSelectedID;
    /// <summary>
    /// Slot being edited; RemoveGroupCardSelected and SwitchCardGroup write to this index, so a
    /// slot must have been chosen first.
    /// </summary>
    private int m_GroupCardSelectedIndex;
    /// <summary>
    /// Candidate card picked on the selection page, applied to the chosen slot by SwitchCardGroup.
    /// </summary>
    private string m_CardSelectedID;

    private GameObject m_ssCardPage;
    private GameObject m_msCardPage;
    /// <summary>
    /// Keeps step 1-2 of the tutorial from being created more than once while this component lives.
    /// </summary>
    private bool m_OnTeamTeaching;
    public GameObject techingScreenPanel;

	public ObjectStringManager stringManager;
	public ServerMsgReciver serverMsgReciver;

    private void Awake()
    {
		
	}

    private void Start()
    {
        
    }
    private void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
       
    }
    private void OnPageShow()
    {
        // A fresh list is needed here because ShowGroupMemberInfo starts by clearing it.
        m_cardGroup = new List<Card>();
        ShowGroupMemberInfo();
    }
    private void ShowTeamSelectTeaching()
    {
        // Closes tutorial step 1-1 if it is still open when the group screen comes up.
        if (UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 1))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(1, 1);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
        }   

        // Starts step 1-2 once; the flag stops repeat calls from RequireCardGroup and
        // ShowGroupMemberInfo stacking screens.
        if (UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2) &&
            !m_OnTeamTeaching)
        {
            GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 1, 2);
            goTeaching.GetComponent<TeamStart>().StartTeaching();
            m_OnTeamTeaching = true;
        }
    }
    private void SetGroupMember()
    {
        m_cardGroup.Clear();
        m_cardGroupID = UIPlayerManager.Instance.CardGroupID;
        Card group = null;
        for (int i = 0; i < m_cardGroupID.Count; i++)
        {
            // Empty slots add null so empty positions stay in place, but an ID with no matching
            // card adds nothing, so later cards move up one position.
            if (m_cardGroupID[i] != string.Empty)
            {
                group = UIPlayerManager.Instance.FindCardWithStringID(m_cardGroupID[i]);
                if (group != null)
                {
                    m_cardGroup.Add(group);
                }
            }
            else
            {
                m_cardGroup.Add(null);
            }
        }
    }
    private void ShowGroupMemberInfo()
    {
        m_cardGroup.Clear();
        m_cardGroupID = UIPlayerManager.Instance.CardGroupID;
        Card group = null;
        for (int i = 0; i < m_cardGroupID.Count; i++)
        {
            if (m_cardGroupID[i] != string.Empty)
            {
                group = UIPlayerManager.Instance.FindCardWithStringID(m_cardGroupID[i]);
                if (group != null)
                {
                    m_cardGroup.Add(group);
                }
            }
            else
            {
                m_cardGroup.Add(null);
            }
            Debug.Log("card Index :" + i + m_cardGroupID[i]);
        }
        // A new group page is spawned on every call.
        ShowCardGroupInfoPage(m_cardGroup);
        if(UIPlayerManager.Instance.NewPlayer)
        {
            ShowTeamSelectTeaching();
        }
    }
    private void ShowGroupInfo()
    {
        // When a single-select page exists, it is told to leave and the redraw waits
        // TitleLeftMoveTime so its exit animation can finish first.
        if (m_ssCardPage != null)
        {
            m_ssCardPage.GetComponent<SingleSelectCardPage>().LeaveFunction();
            StartCoroutine(ShowGroupInfoDelay(UIAnimationControler.TitleLeftMoveTime));
        }
        else
        {
            StartCoroutine(ShowGroupInfoDelay(0f));
        }
    }
    private void BackToGroupInfo()
    {
        StartCoroutine(ShowGroupInfoDelay(0f));
    }
    IEnumerator ShowGroupInfoDelay(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        ShowGroupMemberInfo();
        // Once the group is redrawn after an edit, step 1-2 is recorded as done and step 1-3
        // (SupportStart) is started.
        if(UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2))
        {
            NewPlayerTeaching.Instance.RecordTeachingPart(1, 2);
            NewPlayerTeaching.Instance.DestoryCurrentTeaching();
            GameObject goTeaching = NewPlayerTeaching.Instance.CreatTeachingScreen(techingScreenPanel, 1, 3);
            goTeaching.GetComponent<SupportStart>().StartTeaching();
        }  
    }
    private void SetEditCardGroupClick()
    {
        ShowMSelectCardPage();
    }
    private void SetGroupCardSelected(string cardID)
    {
        m_GroupCardSelectedID = cardID;
        // IndexOf gives -1 when the ID is not in the group, and the first match when it appears
        // more than once.
        m_GroupCardSelectedIndex = m_cardGroupID.IndexOf(cardID);

        if (UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<TeamStart>().ShowListSelect();
        }  
    }
    private void SetGroupCardSelected(int groupIndex)
    {
        m_GroupCardSelectedID = m_cardGroupID[groupIndex];
        m_GroupCardSelectedIndex = groupIndex;

        // Only slot 0 counts as the main card, so the page gets true for every other slot.
        ShowSingleSelectCardPage(m_GroupCardSelectedIndex == 0);
        if (UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<TeamStart>().ShowListSelect();
        }  
    }
    private void SetMutiCardSelected(List<Card> cards)
    {
        // With nothing selected, slots 1 to 3 are blanked and slot 0 keeps its card.
        if (cards.Count == 0)
        {
            for (int i = 1; i < 4; i++)
            {
                m_cardGroupID[i] = string.Empty;
            }
        }
        else
        {
            // Chosen cards fill the slots from 0 in order and the rest up to slot 4 are blanked,
            // so the list needs at least five entries; for example two cards fill slots 0 and 1
            // and blank 2, 3 and 4.
            for (int i = 0; i < cards.Count; i++)
            {
                m_cardGroupID[i] = cards[i].ID;
            }
            for (int i = cards.Count; i < 5; i++)
            {
                m_cardGroupID[i] = string.Empty;
            }
        }

        // ShowMSelectCardPage cleared OnFormCardGroupOK beforehand, so this send does not redraw
        // the group page on success.
        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.SendFormCardGroupMsg(m_cardGroupID);
    }
    private void SetCardSelected(string cardID)
    {
        m_CardSelectedID = cardID;
        Card card = null;
        // TryGetValue leaves card null when the ID is not in the album, and ShowCardDetial then
        // does nothing.
        UIPlayerManager.Instance.SelfData.CardAlbum.TryGetValue(cardID, out card);
        ShowCardDetial(card);
        if (UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<TeamStart>().ShowDetailSelect();
        }  
    }
    private void SetCardSelected(GameObject item)
    {
        m_CardSelectedID = item.GetComponent<CardStaterButton>().ItemInfo.card.ID;
        Card card = item.GetComponent<CardStaterButton>().ItemInfo.card;
        ShowCardDetial(card);
        if (UIPlayerManager.Instance.NewPlayer &&
            !NewPlayerTeaching.Instance.CheckTeachingRecord(1, 2))
        {
            NewPlayerTeaching.Instance.GetCurrentCreat().GetComponent<TeamStart>().ShowDetailSelect();
        }  
    }
    private void RemoveGroupCardSelected()
    {
        // Blanks the chosen slot and sends the whole list to the server; the redraw happens once
        // the server confirms.
        m_cardGroupID[m_GroupCardSelectedIndex] = string.Empty;
        _FormCardGroup(m_cardGroupID);
        Debug.Log("RemoveCardFromGroup");
    }
    private void SwitchCardGroup()
    {
        //交換或插入Card

        Debug.Log("SwitchCardGroup");
        Debug.Log("m_cardGroupID Count :" + m_cardGroupID.Count);
        // Example of a swap: slots [A,B,"",C,""], slot 3 chosen, card B picked; at i = 1 the slots
        // become [A,C,"",B,""]. When the loop reaches slot 3 it swaps B with itself, which changes
        // nothing.
        if (_FindObjectFromList(m_cardGroupID, m_CardSelectedID))
        {
            for (int i = 0; i < m_cardGroupID.Count; i++)
            {
                if (m_cardGroupID[i] == m_CardSelectedID)
                {
                    string cupTemp = m_cardGroupID[i];
                    // If the picked card is the main card and the chosen slot is empty, the swap
                    // is skipped so slot 0 is not left empty.
                    if (i == 0 && m_cardGroupID[m_GroupCardSelectedIndex] == string.Empty)
                        continue;
                    else
                        m_cardGroupID[i] = m_cardGroupID[m_GroupCardSelectedIndex];
                    m_cardGroupID[m_GroupCardSelectedIndex] = cupTemp;
                }
            }
        }
        else if (!_FindObjectFromList(m_cardGroupID, m_CardSelectedID))
        {
            // A card not yet in the group replaces whatever the chosen slot held.
            m_cardGroupID[m_GroupCardSelectedIndex] = m_CardSelectedID;
        }
        _FormCardGroup(m_cardGroupID);
    }
    private Card _FindCardUsingID(List<Card> cardList, string cardID)
    {
        // Returns the first card with the ID, or null when none matches or the list is empty.
        Card resultCard = null;
        foreach (Card card in cardList)
            if (card.ID == cardID)
            {
                resultCard = card;
                break;
            }

        return resultCard;
    }
    private bool _FindObjectFromList(List<string> targetList, string targetObject)
    {
        foreach (string value in targetList)
            if (value == targetObject)
            {
                return true;
            }
        return false;
    }
    private void _FormCardGroup(List<string> GroupCardID)
    {
		// The callback is set before the message is sent, so the server's confirmation redraws the
		// group page through ShowGroupInfo.
		ServerMsgReciver.Instance.OnFormCardGroupOK = new ServerMsgReciver.DataUpdateFinish(ShowGroupInfo);

        ServerMsgReciver.Instance.ShowWaitingPage();
        ServerAssist.Instance.SendFormCardGroupMsg(GroupCardID);
    }

    #region send message
    /// <summary>
    /// Answers pages that ask for data through SendMessage; the group is rebuilt from the stored
    /// IDs before it is handed over.
    /// </summary>
    private void RequireCardGroup(Component target)
    {
        SetGroupMember();
        target.SendMessage("SetCardGroup", m_cardGroup, SendMessageOptions.DontRequireReceiver);
        if (UIPlayerManager.Instance.NewPlayer)
        {
            ShowTeamSelectTeaching();
        }
    }
    private void RequireCardGroupID(Component target)
    {
        // Sends the current slot list as held here, which may still be null before the group has
        // been read.
        target.SendMessage("SetCardGroupID", m_cardGroupID, SendMessageOptions.DontRequireReceiver);
    }
    private void RequireCard(Component target)
    {
        target.SendMessage("SetCard", _FindCardUsingID(UIPlayerManager.Instance.CardList, m_CardSelectedID), SendMessageOptions.DontRequireReceiver);
    }
    #endregion send message

    /// <summary>
    /// Rates each owned card for the single-select page; later rules override earlier ones, so
    /// HalfEnable wins over Disable.
    /// </summary>
    public Dictionary<string, CardEnable> GetCardEnableType()
    {
        Dictionary<string, CardEnable> enableType = new Dictionary<string, CardEnable>();

        // The leading budget is the maximum minus every group card except the one in the chosen
        // slot, which will be replaced. Example: max 50, group cards 10, 15 and 8 with the 8
        // selected leaves 25, so a 30 card is disabled. For an empty slot the ID is empty, so
        // nothing is excluded.
        int maxValue = UIPlayerManager.Instance.SelfData.MaxLeadingValue;
        foreach (Card card in m_cardGroup)
            if (card != null && card.ID != m_GroupCardSelectedID)
                maxValue -= card.Info.m_LeadingValue;

        List<string> sortedCardID = UIPlayerManager.Instance.GetSortedGroupID();
        foreach (Card card in UIPlayerManager.Instance.CardList)
        {
            CardEnable ce = CardEnable.Normal;
            if (card.Info.m_LeadingValue > maxValue)
                ce = CardEnable.Disable;
            // Feed and rank-up cards can never be placed in the group.
            if (card.Info.m_Function == eCardFunction.FeedExp ||
                card.Info.m_Function == eCardFunction.Rankup)
                ce = CardEnable.Disable;
            // BinarySearch is only correct if GetSortedGroupID returns IDs sorted in the default
            // string order; cards already in the group are marked HalfEnable.
            if (sortedCardID.BinarySearch(card.ID) >= 0)
                ce = CardEnable.HalfEnable;
            // Add throws if CardList holds the same ID twice.
            enableType.Add(card.ID, ce);
        }

        return enableType;
    }
    /// <summary>
    /// Rates cards for the multi-select page against the current selection.
    /// </summary>
    public Dictionary<string, CardEnable> GetCardEnableType(List<Card> m_CardsSelected)
    {
        int maxCount = 4;
        Dictionary<string, CardEnable> enableType = new Dictionary<string, CardEnable>();

        int maxValue = UIPlayerManager.Instance.SelfData.MaxLeadingValue;
        if (m_CardsSelected != null)
        {
            foreach (Card card in m_CardsSelected)
                maxValue -= card.Info.m_LeadingValue;
        }
        List<string> sortedCardID = UIPlayerManager.Instance.GetSortedGroupID();
        foreach (Card card in UIPlayerManager.Instance.CardList)
        {
            CardEnable ce = CardEnable.Normal;
            // Once four cards are selected, every card is disabled except the selected ones, which
            // the loop below marks HalfEnable.
            if (card.Info.m_LeadingValue > maxValue || m_CardsSelected.Count == maxCount)
                ce = CardEnable.Disable;
            if (card.Info.m_Function == eCardFunction.FeedExp ||
                card.Info.m_Function == eCardFunction.Rankup)
                ce = CardEnable.Disable;

            foreach (Card c in m_CardsSelected)
            {
                if (c == card)
                {
                    ce = CardEnable.HalfEnable;
                }
            }

            enableType.Add(card.ID, ce);
        }

        return enableType;
    }

    #region Show Page

    
    #region Single Card Infomation
    private void ShowCardInfo(Card card)
    {
        if (card != null)
        {
            // Each call spawns a new info page and passes 0 as its second argument.
            GameObject item = NGUITools.AddChild(gameObject, cardInforationRef);
            item.transform.localPosition = new Vector3(0f, 0f, -200f);
            CardInformation cardInfo = item.GetComponent<CardInformation>();
            cardInfo.ShowCardInfomation(card, 0);
        }
    }

    #endregion
    #region Card Detial
    private void ShowCardDetial(Card card)
    {
        if (card != null)
        {
            // Confirming on the detail page runs SwitchCardGroup, which applies the card to the
            // chosen slot.
            GameObject item = NGUITools.AddChild(gameObject, cardDetialRef);
            item.transform.localPosition = new Vector3(0f, 0f, -170f);
            DetialPageManager detialPage = item.GetComponent<DetialPageManager>();
            detialPage.ShowCardInfoWorks = ShowCardInfo;
            detialPage.SelectOKWorks = SwitchCardGroup;
            detialPage.ShowCardDetialInfo(card);
            // Buttons 1 and 2 are hidden and button 3 is relabelled with string 111.
            detialPage.btn[1].SetActive(false);
            detialPage.btn[2].SetActive(false);
            detialPage.btnLabels[3].GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(111);
            detialPage.btnLabelShadows[3].GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(111);
            // The buttons are renamed so that the sorted grid orders them by name, putting the
            // select button before the info button.
            detialPage.btn[0].name = "002 Cardinfo";
            detialPage.btn[3].name = "001 Cardselect";
            detialPage.btnGrid.GetComponent<UIGrid>().sorted = true;
        }
    }

    #endregion
    #region Single Select Card Page
    private void ShowSingleSelectCardPage(bool isMainCard)
    {
        m_ssCardPage = NGUITools.AddChild(gameObject, sSelectCardPageRef);
        m_ssCardPage.transform.localPosition = new Vector3(0f, 0f, -2f);
        // The root collider of the spawned page is switched off right after creation.
        m_ssCardPage.GetComponent<BoxCollider>().enabled = false;
        SingleSelectCardPage script = m_ssCardPage.GetComponent<SingleSelectCardPage>();
        script.OnCardSelectFunction = SetCardSelected;
        script.OnRemoveFunction = RemoveGroupCardSelected;
        script.OnBackFunction = BackToGroupInfo;
        // GetCardEnableType is computed now, so the chosen slot must already be set.
        script.ShowSingleSelectCardPage(GetCardEnableType(), !isMainCard);
    }
    #endregion
    #region Muti Select Card Page
    private void ShowMSelectCardPage()
    {
        int cardMaxNumber = 4;
        m_msCardPage = NGUITools.AddChild(gameObject, mSelectCardPageRef);
        m_msCardPage.transform.localPosition = new Vector3(0f, 0f, -2f);
        m_msCardPage.GetComponent<BoxCollider>().enabled = false;
        MultiSelectCardPage script = m_msCardPage.GetComponent<MultiSelectCardPage>();
        script.UpdateCardTypeFunction = GetCardEnableType;
        script.OnSelectOKFunction = SetMutiCardSelected;
        script.OnCardSelectFunction = null;
        script.OnBackFunction = BackToGroupInfo;
        script.selectInfo.SetActive(false);
        // Cleared so the server reply to SetMutiCardSelected does not also redraw the group page.
        ServerMsgReciver.Instance.OnFormCardGroupOK = null;
        

        List<string> okBTNSpriteID = new List<string>();
        List<string> okBTNLabelText = new List<string>();
        // Three sprite entries are passed with two label strings (407 and 111).
        okBTNSpriteID.Add(string.Empty);
        okBTNSpriteID.Add(string.Empty);
        okBTNSpriteID.Add(string.Empty);
        okBTNLabelText.Add(Game.StaticData.Instance.FindString(407));
        okBTNLabelText.Add(Game.StaticData.Instance.FindString(111));

        SetGroupMember();
        List<Card> cardSelected = new List<Card>();
        Card group;
        // Only the first four slots are read, skipping empty ones and IDs with no card, so
        // m_cardGroupID must have at least four entries.
        for (int i = 0; i < cardMaxNumber; i++)
        {
            if (m_cardGroupID[i] != string.Empty)
            {
                group = UIPlayerManager.Instance.FindCardWithStringID(m_cardGroupID[i]);
                if (group != null)
                    cardSelected.Add(group);
            }
        }
        script.ShowMultiSelectCardPage(cardMaxNumber, GetCardEnableType(cardSelected), cardSelected, okBTNSpriteID, okBTNLabelText);
    }
    #endregion
    #region Card Group Info
    private void ShowCardGroupInfoPage(List<Card> groupCards)
    {
        // Each call adds another group page; its back, slot and edit callbacks lead to the page
        // menu, slot selection and the multi-select page.
        GameObject item = NGUITools.AddChild(gameObject, cardGroupInfoRef);
        item.transform.localPosition = new Vector3(0f, 0f, -2f);
        CardGroupInfo script = item.GetComponent<CardGroupInfo>();
        script.OnBackFunction = ReturnToCardPageMenu;
        script.OnCardGroupSelect = SetGroupCardSelected;
        script.OnEditCardGroupClick = SetEditCardGroupClick;
        script.ShowGroup(groupCards);
    }
    #endregion
    #region Show Functions
    private void ReturnToCardPageMenu()
    {
        // The page manager receives this object, and nothing fails if it has no ShowDefaultPage
        // handler.
        cardPageManager.SendMessage("ShowDefaultPage", gameObject, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #endregion
}
