/*
 * Fills a card grid page from the player manager's card data. OnPageShow tells manager the list is
 * opening, takes the player's card and group-ID lists, builds the grid items, and then updates the
 * owned/capacity counter and the sort label. AddCardItemToList copies the cards and moves group
 * cards to the front. It then fills a CardItem for each card, reuses that card's GameObject from
 * CardItemMap, renames it to its index and adds it to the ListManager grid. The sort button moves
 * the player manager to the next sort type and rebuilds the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

public class UICardListManager : MonoBehaviour
{
    public GameObject manager;
    public GameObject cardInforationRef;
    public GameObject targetList;
    public GameObject Counter;
    public GameObject sortLabel;
    public string enableListFunction;

    private int totalCount = 50;
    private int m_ListItemCount;
    private List<Game.Card> m_cardList;  //CardList
    private List<string> m_GroupID;
    private SortType m_sortType;
    /// <summary>
    /// Per-card-ID enable state supplied from outside through CardEnableList; cards missing from it
    /// keep the CardItem's default cardEnable.
    /// </summary>
    private Dictionary<string, CardEnable> m_CardEnableList; //卡片一使用的狀態

    private List<GameObject> m_ListItem;
    private GameObject m_CardInforItem;

    public Dictionary<string, CardEnable> CardEnableList
    {
        get { return m_CardEnableList; }
        set { m_CardEnableList = value; }
    }

    void Awake()
    {
        //初始化
        m_GroupID = new List<string>();
        m_cardList = new List<Game.Card>();
        m_ListItem = new List<GameObject>();
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnPageShow()
    {
        HideCardInforation();

        //通知外面的人開啟這個List
        manager.SendMessage(enableListFunction, this, SendMessageOptions.DontRequireReceiver);

        //抓資料
        m_cardList    = UIPlayerManager.Instance.CardList;
        m_GroupID     = UIPlayerManager.Instance.CardGroupID;

        AddCardItemToList();
        
        SetCounter();

        //更新目前插卡狀態的Label
        UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);
    }

    void SetCardList ( List<Game.Card> cardList )
    {
        m_cardList = cardList;
    }

    void SetGroupID ( List<string> groupID )
    {
        m_GroupID = groupID;
    }

    //取得可以擁有的卡片數量
    public int GetTotalCount()
    {
        return UIPlayerManager.Instance.SelfData.MaxCardCapacity;
    }

    //取得擁有的卡片數量
    private int GetOwnCard()
    {
        return m_cardList.Count;
    }

    //把CardItem 插入List之中
    public void AddCardItemToList()
    {
        // 如果沒有加入target就設定自己
        if (targetList == null) 
        {
            targetList = this.gameObject;
        }

        // Working copy, so that moving group cards to the front never reorders m_cardList itself.
        List<Game.Card> temp = new List<Game.Card>();
        temp.Clear();

        CardDataInsert(m_cardList, temp);
        // Example: cards [A,B,C,D] with groups [C,A] become [C,A,B,D]; the backward scan collects
        // C before A.
        InsertGroupCardToFront(temp, m_GroupID);
        
        ListManager list = targetList.GetComponent<ListManager>();
        
        CardItem item;
        GameObject target;
        for (int i = 0; i < temp.Count; ++i)
        {
            item = new CardItem();
            item.card           = temp[i];
            item.cardState      = false;
            // groupState is true when the card's ID appears in the group ID list.
            item.groupState     = _FindStringInList(m_GroupID, temp[i].ID);
            item.Valuable       = temp[i].Valuable;
            // Each item records the sort type current at build time.
            item.sortType       = UIPlayerManager.Instance.CurrentSort;

            CardEnable enable;
            if (m_CardEnableList != null
                && m_CardEnableList.TryGetValue(temp[i].ID, out enable))
            {
                item.cardEnable = enable;
            }

            // Card GameObjects are looked up and reactivated rather than created, so every card ID
            // must already be in CardItemMap.
            target          = UIPlayerManager.Instance.CardItemMap[temp[i].ID];
            NGUITools.SetActive(target, true);
            // Renaming to the position index gives each item a distinct name, which
            // MultiCardSelectManager relies on to match selections.
            target.name     = i.ToString();

            CardStaterButton CardStater = target.GetComponent<CardStaterButton>();
            //將排序後的值指定給卡片
            CardStater.ItemInfo = item;
            CardStater.UpdateItemInfo();

            list.AddGameObjectToGrid(target);
        }

        // Repositioning runs once, after all items are in the grid.
        targetList.SendMessage("TableReposition", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    public void ClearAllItemFromList()
    {
        targetList.SendMessage("ClearItems", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    //設定擁有的總張數和可以擁有的卡片數量
    private void SetCounter()
    {
        if (Counter != null)
        {
            if (Counter.GetComponent<UILabel>() != null)
            {
                // Example: 48 owned cards and a capacity of 50 show "48/50".
                Counter.GetComponent<UILabel>().text = GetOwnCard() + "/" + GetTotalCount();

                // At or above capacity the label pulses between red and white; a TweenColor is
                // added only when one is needed.
                if (GetOwnCard() >= GetTotalCount())
                {
                    TweenColor tempAnim = Counter.GetComponent<TweenColor>();
                    if (tempAnim == null)
                        tempAnim = Counter.AddComponent<TweenColor>();

                    tempAnim.style = UITweener.Style.PingPong;
                    tempAnim.method = UITweener.Method.EaseInOut;
                    tempAnim.from = new Color(1f, 0f, 0f, 1f);
                    tempAnim.to = new Color(1f, 1f, 1f, 1f);
                    tempAnim.Reset();
                    tempAnim.Play(true);
                }
                else
                {
                    // Below capacity, an existing tween is set to white-to-white, which leaves the
                    // label steady white while it still plays.
                    TweenColor tempAnim = Counter.GetComponent<TweenColor>();
                    if (tempAnim != null)
                    {
                        tempAnim.style = UITweener.Style.PingPong;
                        tempAnim.method = UITweener.Method.EaseInOut;
                        tempAnim.from = new Color(1f, 1f, 1f, 1f);
                        tempAnim.to = new Color(1f, 1f, 1f, 1f);
                        tempAnim.Reset();
                        tempAnim.Play(true);
                    }
                }
            }
            else
            {
                // Without a UILabel, the counter is driven through SetCurrent and SetTotal
                // messages, as ListCounter receives them.
                Counter.SendMessage("SetCurrent", GetOwnCard(), SendMessageOptions.DontRequireReceiver);
                Counter.SendMessage("SetTotal", GetTotalCount(), SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    //把重複的Card從cardList之中移除
    void RemoveCardsFromList(List<Game.Card> cardList, List<string> removeIDs)
    {
        // Iterating backwards lets RemoveAt run without shifting indices that have not been
        // checked yet.
        for (int i = (cardList.Count - 1); i >= 0; --i)
        {
            for (int j = 0; j < removeIDs.Count; ++j)
            {
                if (cardList[i].ID == removeIDs[j])
                {
                    cardList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    //把群組卡存到最前端
    void InsertGroupCardToFront(List<Game.Card> cardList, List<string> groupIDs)
    {
        List<Game.Card> groupCard = new List<Game.Card>();

        //把群組的卡片先撈出來
        for (int i = (cardList.Count - 1); i >= 0; --i)
        {
            for (int j = 0; j < groupIDs.Count; ++j)
            {
                if (cardList[i].ID == groupIDs[j])
                {
                    groupCard.Add(cardList[i]);
                    cardList.RemoveAt(i);
                    break;
                }
            }
        }

        cardList.InsertRange(0, groupCard);
    }

    //複製一份cardList的資料到傳進來的target
    void CardDataInsert(List<Game.Card> cardList, List<Game.Card> target)
    {
        for (int i = 0; i < cardList.Count; ++i)
        {
            target.Add(cardList[i]);
        }
    }

    //改變排序的Type
    private void OnSortButtonClick()
    {
        m_sortType = UIPlayerManager.Instance.CurrentSort;

        // Moves to the next enum value and wraps to NewCard when the next value would reach
        // TypeEnd.
        m_sortType = (m_sortType + 1 < SortType.TypeEnd) ? (m_sortType + 1) : SortType.NewCard;
        Debug.Log(m_sortType.ToString());
        UIPlayerManager.Instance.SortCardList(m_sortType);

        // Rebuilds the grid so each item gets the new CurrentSort.
        AddCardItemToList();
        UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);
        Debug.Log("OnSortButtonClick");
    }

    private void SetCurrentSort(SortType type)
    {
        m_sortType = type;
    }
    
    //在一個陣列裡面尋找是否有存在的字指定的ID
	private bool _FindStringInList( List<string> List, string id)
    {
        // Linear scan; an empty list gives false.
        bool result = false;

        foreach (string temp in List)
        {
            if (temp == id)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    private void HideCardInforation()
    {

    }

    //被選取時傳進來目標的GameObject
    private void ShowCardInforation(GameObject item)
    {
        if (cardInforationRef != null)
        {
            CardStaterButton cardStater = item.GetComponent<CardStaterButton>();

            // The card is found by ID in m_cardList; a missing ID gives null and nothing is shown.
            Game.Card cardData = m_cardList.Find(i => i.ID == cardStater.ItemInfo.card.ID);

            // Only one information panel is created while m_CardInforItem holds one.
            if (cardData != null && m_CardInforItem == null)
            {
                m_CardInforItem = NGUITools.AddChild(this.gameObject, cardInforationRef);
                m_CardInforItem.transform.localPosition = new Vector3(0, 0, -200);
                CardInformation infor = m_CardInforItem.GetComponent<CardInformation>();
                infor.ShowCardInfomation(cardData, 0);
            }
        }
    }

    void UpdateSortLabel(SortType type)
    {
        if (sortLabel != null)
        {
            UILabel labelControl = sortLabel.GetComponent<UILabel>();
            switch (type)
            {
                case SortType.Attack: labelControl.text = Game.StaticData.Instance.FindString(423); break;
                case SortType.Elements: labelControl.text = Game.StaticData.Instance.FindString(422); break;
                case SortType.Heal: labelControl.text = Game.StaticData.Instance.FindString(425); break;
                case SortType.HP: labelControl.text = Game.StaticData.Instance.FindString(424); break;
                case SortType.LV: labelControl.text = Game.StaticData.Instance.FindString(423); break;
                case SortType.Valuable: labelControl.text = Game.StaticData.Instance.FindString(426); break;
                // Sort types not listed, such as NewCard, leave the label text unchanged.
                default: break;
            }
        }
    }
}
