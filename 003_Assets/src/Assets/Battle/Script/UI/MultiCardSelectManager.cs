/*
 * Keeps an ordered multi-selection of card objects and their card IDs in two parallel lists.
 * OnCardSelect toggles a card: selecting appends it and numbers its marker by position, and
 * deselecting removes it and renumbers the rest. Every toggle raises CardSelectWorks with the ID
 * list and then OnCardSelectEvent. OK sends the IDs to manager and then resets; cancel and
 * disabling only reset. The restore methods rebuild a selection from card IDs through the player
 * manager's card-object map.
 */
using UnityEngine;
using System.Collections.Generic;
public class MultiCardSelectManager : MonoBehaviour {

    public GameObject manager;
    public string reciveFunction;
    private List<GameObject> m_ItemSelect;
    private List<string> m_CardsID;
    /// <summary>
    /// Selection limit: zero means unlimited; with 3, a fourth pick is ignored but the change
    /// events still fire.
    /// </summary>
    public int totalcards = 0 ;

    public delegate void OnCardSelectWorks( List<string> cardsID );
    public OnCardSelectWorks CardSelectWorks;

    //新增無參數版本的CardSelecTEvent
    public delegate void CardSelectEvent();
    public CardSelectEvent OnCardSelectEvent;

    void Awake()
    {   
        m_CardsID = new List<string>();
        m_ItemSelect = new List<GameObject>();
    }
	// Use this for initialization
	void Start () { }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnCardSelect (GameObject item)
    {
        //把這張卡的ID做出來
        CardStaterButton statr = item.GetComponent<CardStaterButton>();
        string currentID = statr.ItemInfo.card.ID;

        // Selection is matched by GameObject name, not by reference; UICardListManager renames
        // each card to its list index, which keeps names distinct within one list.
        if (_FindGameObjectFromList(m_ItemSelect, item))  //表示已經被選到了
        {
            m_ItemSelect.Remove(item);
            // Removing from both lists keeps m_ItemSelect and m_CardsID aligned index by index.
            m_CardsID.Remove(currentID);
            item.SendMessage("HideStater", this.gameObject, SendMessageOptions.DontRequireReceiver);
            item.SendMessage("StaterInactive", this.gameObject, SendMessageOptions.DontRequireReceiver);

            // Renumbers the remaining cards; for example, with A=1, B=2, C=3 selected, deselecting
            // B leaves A=1 and C=2.
            UpdateStaterLabel();
        }
        else if (totalcards == 0 || m_ItemSelect.Count < totalcards)
        {
            m_ItemSelect.Add(item);
            m_CardsID.Add(currentID);
            // The new card's number is the selection size after adding, so the first pick shows
            // "1".
            item.SendMessage("ShowStater", m_ItemSelect.Count.ToString(), SendMessageOptions.DontRequireReceiver);
            item.SendMessage("StaterActive", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }

        if (CardSelectWorks != null)
        {
            CardSelectWorks(m_CardsID);
        }

        //新增一個無參數版本的CardSelectEvent
        if (OnCardSelectEvent != null)
        {
            OnCardSelectEvent();
        }
        
    }

    void InactiveAllStater()
    {
        foreach (GameObject o in m_ItemSelect)
        {
            o.SendMessage("HideStater", this.gameObject, SendMessageOptions.DontRequireReceiver);
            o.SendMessage("StaterInactive", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    void ClearSelectedCard()
    {
        m_ItemSelect.Clear();
        m_CardsID.Clear();
    }

    void ResetAllItemState()
    {
        InactiveAllStater();
        ClearSelectedCard();

        // ShowDefaultInfo goes to this manager's own object, not to the cards.
        this.gameObject.SendMessage("ShowDefaultInfo", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void UpdateStaterLabel()
    {
        for (int i = 0; i < m_ItemSelect.Count; ++i)
        {
            m_ItemSelect[i].SendMessage("ShowStater", (i + 1).ToString(), SendMessageOptions.DontRequireReceiver);
            m_ItemSelect[i].SendMessage("StaterActive", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnSelectCardsOK()
    {
       manager.SendMessage(reciveFunction, m_CardsID, SendMessageOptions.DontRequireReceiver);
       ResetAllItemState();
    }

    void OnSelectCardsCancel()
    {
        ResetAllItemState();
    }

    bool _FindGameObjectFromList(List<GameObject> itemList, GameObject item)
    {
        bool finding = false;

        foreach (GameObject temp in itemList)
        {
            if (item.name == temp.name)
            {
                finding = true;
                break;
            }
        }

        return finding;
    }

    public void RestoreItemSelectState ( List<string> cardIDs )
    {
        for (int i = 0; i < cardIDs.Count; ++i)
        {
            // Restoring appends to the current selection rather than replacing it, and does not
            // apply the totalcards limit.
            GameObject item = UIPlayerManager.Instance.CardItemMap[cardIDs[i]];
            m_ItemSelect.Add( item );
            m_CardsID.Add( cardIDs[i] );
            item.SendMessage("ShowStater", m_ItemSelect.Count.ToString(), SendMessageOptions.DontRequireReceiver);
            item.SendMessage("StaterActive", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }

        if (CardSelectWorks != null)
        {
            CardSelectWorks( m_CardsID );
        }
    }

    /// <summary>
    /// Same as the ID overload, but it reads each ID from a Game.Card.
    /// </summary>
    public void RestoreItemSelectState(List<Game.Card> cards)
    {
        for (int i = 0; i < cards.Count; ++i)
        {
            GameObject item = UIPlayerManager.Instance.CardItemMap[cards[i].ID];
            m_ItemSelect.Add(item);
            m_CardsID.Add(cards[i].ID);
            item.SendMessage("ShowStater", m_ItemSelect.Count.ToString(), SendMessageOptions.DontRequireReceiver);
            item.SendMessage("StaterActive", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }

        if (CardSelectWorks != null)
        {
            CardSelectWorks(m_CardsID);
        }
    }

    void OnDisable()
    {
        // Disabling clears markers and selection, so a selection does not survive the panel being
        // hidden.
        ResetAllItemState();
    }
}
