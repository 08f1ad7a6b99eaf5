/*
 * A paged card picker where the player toggles cards into an ordered selection, optionally capped,
 * and each picked card shows its pick number. ShowMultiSelectCardPage fills the labels, copies any
 * prior selection and calls _InitPage. _InitPage builds the full card list and registers
 * PrePageShow with the pager `target`, which draws each page's items from that list. Item clicks
 * are routed by method name to OnCardSelect, which changes m_CardsSelected, redraws the badges and
 * reports the selection through the delegates. Assigning UpdateCardTypeFunction before Start
 * switches the page into a group-edit mode that recomputes card enable states from the current
 * selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class MultiSelectCardPage : SelectCardPage
{
	/// <summary>
	/// Picks in click order; a card's index plus one is the number drawn on its badge.
	/// </summary>
	private List<Card> m_CardsSelected;
	
	/// <summary>
	/// Every card across all pages, in display order; pages are slices of this list taken by page
	/// index.
	/// </summary>
	private List<Card> m_CardShow;
	
	public List<GameObject> infoLabel;
	
    /// <summary>
    /// Passed to OnCardSelectFunction together with the selection, so the caller can fill these
    /// value labels.
    /// </summary>
    public List<GameObject> infoValue;
	
	public GameObject titleLabel;
	
	public GameObject titleShadow;
	
    public GameObject btnLabel;
	
	public GameObject btnShadow;
	
	public GameObject countLabel;
	
	public GameObject nextPageBtn;
	
	public GameObject prevPageBtn;
	
	public GameObject selectInfo;
	
	/// <summary>
	/// Returns a fresh enable map for the given selection; whether it is set decides
	/// IsEditGroupType.
	/// </summary>
	public UpdateCardType UpdateCardTypeFunction = null;
	
	public CardSelectFunction OnCardSelectFunction = null;
    
	public SelectOKFunction OnSelectOKFunction = null;
    
	public  CallBackDelegate OnBackFunction = null;
	
	public  CallBackDelegate OnNewPlayerTeachingCallBack = null;
    
	public UIAnimationControler uiAnimControler = null;
    
	public ObjectStringManager stringManager = null;
    
	private UICardPage m_CurrentPage = null;
	
	/// <summary>
	/// Zero means no limit; see OnCardSelect.
	/// </summary>
	private int m_MaxSelect = 0;
    
	/// <summary>
	/// Cleared after the first accepted OK in edit mode, so a second press cannot start another
	/// leave coroutine.
	/// </summary>
	public bool btnEnable = true;
	
	private bool IsEditGroupType;
	
	public delegate void CardSelectFunction(List<Card> cards, List<GameObject> labels);
	
	public delegate void SelectOKFunction(List<Card> cards);
	
	public delegate void CallBackDelegate();
	
	public delegate Dictionary<string, CardEnable> UpdateCardType(List<Card> cards);
	
	// Use this for initialization
	void Start ()
	{
		// The mode is fixed here, so the delegate must be assigned before Start runs; anything
		// that runs earlier sees the default false.
		if(UpdateCardTypeFunction != null)
		{
			IsEditGroupType = true;
		}
		else
		{
			IsEditGroupType = false;
		}
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// After a sort change, a page other than the first rebuilds the pager. On the first page, the
	/// items are redrawn in place without resetting it.
	/// </summary>
	public override void UpdateCardPageSort()
	{
		UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);
		SetCounter();
		if(target.CurrentPageIndex != 0)
		{
			_InitPage();
		}
		else
		{
			UpdataFistPageInfo();
		}
	}
	
	/// <summary>
	/// Needs contentLabel[0] for the title and contentLabel[1] for the button text. infoStr entries
	/// beyond infoLabel.Count are ignored, and maxSelect 0 allows any number of picks.
	/// </summary>
	public void ShowMultiSelectCardPage(int maxSelect, Dictionary<string, CardEnable> cardEnableList,
                                        List<Card> cardsSelect, List<string> infoStr, List<string> contentLabel)
	{
		UISceneManager.Instance.SetBackPage(gameObject, "OnBackClick");
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		target.CardPerPage = 20;
		m_CardShow = new List<Card>();
		// A new list that holds cardsSelect's elements, so later toggles do not add to or remove
		// from the caller's list.
		m_CardsSelected = new List<Card>();
		CardEnableList = cardEnableList;
		m_MaxSelect = maxSelect;
        if(cardsSelect != null)
        {
			m_CardsSelected.AddRange(cardsSelect);
			UpdateSelectInfo();
        }
		if(IsEditGroupType)
		{
			// In edit mode, the map computed from the current selection replaces the
			// cardEnableList argument.
			CardEnableList = UpdateCardTypeFunction(m_CardsSelected);
		}
		for(int i=0; i < infoStr.Count; ++i)
		{
			if(i < infoLabel.Count)
			{
				infoLabel[i].GetComponent<UILabel>().text = infoStr[i];
			}
		}
		titleLabel.GetComponent<UILabel>().text = contentLabel[0];
		titleShadow.GetComponent<UILabel>().text = contentLabel[0];
		btnLabel.GetComponent<UILabel>().text = contentLabel[1];
		btnShadow.GetComponent<UILabel>().text = contentLabel[1];
        UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);
		target.InitManager();
		_InitPage();
	}
	
	/// <summary>
	/// Cards in the current group are moved to the front of the list. The callbacks are set before
	/// InitPages so the pager can use them when it builds the pages.
	/// </summary>
	void _InitPage()
	{
		// Config manager
		m_CardShow.Clear();
		m_CardShow.AddRange(UIPlayerManager.Instance.CardList);
		InsertGroupCardToFront(m_CardShow, UIPlayerManager.Instance.CardGroupID);
		target.OnPrePageShow = this.PrePageShow;
		target.OnDragDelegate = this.OnDragFunction;

		if(target)
		{
            target.InitPages(m_CardShow.Count);
		}
	}
	
	/// <summary>
	/// A page's cards start at index * cardPerPage; for example, page 2 with 20 per page starts at
	/// card 40. GetRange needs at least Items.Length cards left from that point.
	/// </summary>
	void PrePageShow(int index, UICardPage page, UICardPageManager manager)
	{
		if(page == null || page.Items == null || manager == null)
		{	
			return;
		}
		
		m_CurrentPage = page;

	    int cardPerPage = manager.CardPerPage;
	
		int startIndex = index * cardPerPage;
		
		int count = page.Items.Length;
		List<Card> cards = m_CardShow.GetRange(startIndex, count);
		if(IsEditGroupType)
		{
			CardEnableList = UpdateCardTypeFunction(m_CardsSelected);
		}
		for(int i=0; i<count; ++i)
		{
			CardSelectMessage tmpPageItem = page.Items[i].GetComponent<CardSelectMessage>();
			if(tmpPageItem != null)
			{
				tmpPageItem.OnCardDrag = manager.OnDrag;
				tmpPageItem.clickTarget = this.gameObject;
				tmpPageItem.clickFunctionName = "OnCardSelect";
				tmpPageItem.longPressTarget = this.gameObject;
				tmpPageItem.longPresskFunctionName = "ShowCardInforation";
			}
			CardStaterButton tmpSelectPageItem = page.Items[i].GetComponent<CardStaterButton>();
			if(tmpSelectPageItem == null)
			{
				continue;
			}
			CardItem tmpItem = new CardItem();
			tmpItem.card = cards[i];
			tmpItem.cardState = false;
            tmpItem.groupState = UIPlayerManager.Instance.CardGroupID.Contains(cards[i].ID);
	        tmpItem.Valuable = cards[i].Valuable;
            // A card missing from the map is drawn disabled. HalfEnable counts as disabled outside
            // edit mode.
            if(CardEnableList.ContainsKey(cards[i].ID))
            {
                tmpItem.cardEnable = CardEnableList[cards[i].ID];
				if(!IsEditGroupType && tmpItem.cardEnable == CardEnable.HalfEnable)
				{
					tmpItem.cardEnable = CardEnable.Disable;
				}
            }
            else
            {
                tmpItem.cardEnable = CardEnable.Disable;
            }
            tmpItem.sortType = UIPlayerManager.Instance.CurrentSort;
			tmpSelectPageItem.ShowItem(tmpItem);
			if(m_CardsSelected.Contains(cards[i]))
			{
				// A badge shows the 1-based pick order, so the third pick shows "3". In edit mode,
				// a selected card in the page's first slot shows "L" instead.
				tmpSelectPageItem.ShowStater((m_CardsSelected.IndexOf(cards[i])+1).ToString());
				if(IsEditGroupType && i == 0)
				{
		            tmpSelectPageItem.ShowStater("L");
				}
			}
		}
		UpdatePageCountLabel();
		UpdatePageChangeBtn();
	}
	
	/// <summary>
	/// Rebuilds the card list without reinitialising the pager, then redraws the last page shown
	/// starting from card 0.
	/// </summary>
	public void UpdataFistPageInfo()
	{
		m_CardShow.Clear();
		m_CardShow.AddRange(UIPlayerManager.Instance.CardList);
		InsertGroupCardToFront(m_CardShow, UIPlayerManager.Instance.CardGroupID);
		UpdateFirstPageItem();
	}
	
	public void UpdateFirstPageItem()
	{
		if(m_CurrentPage == null || m_CurrentPage.Items == null || target == null)
		{	
			return;
		}
		
		
	    int cardPerPage = target.CardPerPage;
	
		int startIndex = 0 * cardPerPage;
		
		int count = m_CurrentPage.Items.Length;
		// Draws no more items than there are cards; with 7 cards and 20 slots, only 7 are drawn.
		if(m_CardShow.Count < count)
		{
			count = m_CardShow.Count;
		}
		List<Card> cards = m_CardShow.GetRange(startIndex, count);
		if(IsEditGroupType)
		{
			CardEnableList = UpdateCardTypeFunction(m_CardsSelected);
		}
		for(int i=0; i<count; ++i)
		{
			CardSelectMessage tmpPageItem = m_CurrentPage.Items[i].GetComponent<CardSelectMessage>();
			if(tmpPageItem != null)
			{
				tmpPageItem.OnCardDrag = target.OnDrag;
				tmpPageItem.clickTarget = this.gameObject;
				tmpPageItem.clickFunctionName = "OnCardSelect";
				tmpPageItem.longPressTarget = this.gameObject;
				tmpPageItem.longPresskFunctionName = "ShowCardInforation";
			}
			CardStaterButton tmpSelectPageItem = m_CurrentPage.Items[i].GetComponent<CardStaterButton>();
			if(tmpSelectPageItem == null)
			{
				continue;
			}
			CardItem tmpItem = new CardItem();
			tmpItem.card = cards[i];
			tmpItem.cardState = false;
			tmpItem.groupState = UIPlayerManager.Instance.CardGroupID.Contains(cards[i].ID);
	        tmpItem.Valuable = cards[i].Valuable;
			if(CardEnableList.ContainsKey(cards[i].ID))
			{
				tmpItem.cardEnable = CardEnableList[cards[i].ID];
				if(!IsEditGroupType && tmpItem.cardEnable == CardEnable.HalfEnable)
				{
					tmpItem.cardEnable = CardEnable.Disable;
				}
			}
			else
			{
				tmpItem.cardEnable = CardEnable.Disable;
			}
            tmpItem.sortType = UIPlayerManager.Instance.CurrentSort;
			tmpSelectPageItem.ShowItem(tmpItem);
			if(m_CardsSelected.Contains(cards[i]))
			{
				tmpSelectPageItem.ShowStater((m_CardsSelected.IndexOf(cards[i])+1).ToString());
				if(IsEditGroupType && i == 0)
				{
		            tmpSelectPageItem.ShowStater("L");
				}
			}
		}
		UpdatePageCountLabel();
		UpdatePageChangeBtn();
	}
	
	/// <summary>
	/// A click on a picked card removes it. The remaining picks then renumber, so removing pick 1
	/// of 3 makes pick 2 show "1". A new card is added only while under the cap; at the cap the
	/// click adds nothing, but OnCardSelectFunction still runs.
	/// </summary>
	public void OnCardSelect(GameObject item)
	{
		if(m_CardsSelected.Contains(item.GetComponent<CardStaterButton>().ItemInfo.card))
		{
			m_CardsSelected.Remove(item.GetComponent<CardStaterButton>().ItemInfo.card);
            item.GetComponent<CardStaterButton>().HideCounterStater();
			UpdatePageItemStater();
		}
		else if(m_MaxSelect == 0 || m_CardsSelected.Count < m_MaxSelect)
		{
			m_CardsSelected.Add(item.GetComponent<CardStaterButton>().ItemInfo.card);
			UpdatePageItemStater();
			if(OnNewPlayerTeachingCallBack != null)
			{
				OnNewPlayerTeachingCallBack();
			}
		}
		if(OnCardSelectFunction != null)
		{
			OnCardSelectFunction(m_CardsSelected, infoValue);
		}
	}
	
	/// <summary>
	/// Always reports the selection; the page leaves only in edit mode, and only once.
	/// </summary>
	public void OnSelectOK()
	{
		if(OnSelectOKFunction != null)
		{
			OnSelectOKFunction(m_CardsSelected);
		}
		if(IsEditGroupType && btnEnable)
		{
			// Copies the delegate so the coroutine calls the one set at this moment.
			CallBackDelegate backFunction = OnBackFunction;
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, backFunction));
			btnEnable = false;
		}
	}
	
	public void UpdateSelectInfo()
	{
		if(OnCardSelectFunction != null)
		{
			OnCardSelectFunction(m_CardsSelected, infoValue);
		}
	}
	
	public void UpdateCardEnableType()
	{
		if(IsEditGroupType)
		{
			UpdateCardTypeFunction(m_CardsSelected);
		}	
	}
	
	/// <summary>
	/// Needs m_CurrentPage to be set. In edit mode it also needs every card on the page to be in
	/// CardEnableList, since the indexer is used directly. A card is disabled only if the map says
	/// Disable and it is not picked; every other card, HalfEnable included, is drawn Normal. Here
	/// "L" marks the first pick.
	/// </summary>
	public void UpdatePageItemStater()
	{
		if(IsEditGroupType)
		{
			CardEnableList = UpdateCardTypeFunction(m_CardsSelected);
		}
        for(int i = 0; i < m_CurrentPage.Items.Length; ++i)
        {
            CardItem cardTmp = m_CurrentPage.Items[i].GetComponent<CardStaterButton>().ItemInfo;
            if(cardTmp == null)
            {
                continue;
            }
            Card tmpCard = cardTmp.card;
			if(IsEditGroupType)
			{
	            if(CardEnableList[tmpCard.ID] == CardEnable.Disable && !m_CardsSelected.Contains(tmpCard))
	            {
	                cardTmp.cardEnable = CardEnable.Disable;
	            }
	            else
	            {
	                cardTmp.cardEnable = CardEnable.Normal;
	            }
	            m_CurrentPage.Items[i].GetComponent<CardStaterButton>().ShowItem(cardTmp);
			}
            if(m_CardsSelected.Contains(tmpCard))
			{
				m_CurrentPage.Items[i].GetComponent<CardStaterButton>().ShowStater((m_CardsSelected.IndexOf(tmpCard)+1).ToString());
				if(IsEditGroupType && m_CardsSelected.IndexOf(tmpCard) == 0)
				{
		            m_CurrentPage.Items[i].GetComponent<CardStaterButton>().ShowStater("L");
				}
			}
			else
			{
			    m_CurrentPage.Items[i].GetComponent<CardStaterButton>().HideCounterStater();
			}
		}
	}
	
	public void UpdatePageCountLabel()
	{
	    UILabel countText = countLabel.GetComponent<UILabel>();
	    // Shown 1-based; page index 0 of 3 pages reads "1/3".
	    countText.text = (target.CurrentPageIndex+1).ToString() + "/" + target.TotalPageCount.ToString();
	}
	
	void UpdatePageChangeBtn()
	{
		bool nextPageEnable = true;
		bool prevPageEnable = true;
	    // With only one page, both buttons are hidden.
	    if((target.CurrentPageIndex+1) == target.TotalPageCount)
	    {
            nextPageEnable = false;
	    }
	    if(target.CurrentPageIndex == 0)
	    {
            prevPageEnable = false;
	    }
		NGUITools.SetActive(nextPageBtn, nextPageEnable);
		NGUITools.SetActive(prevPageBtn, prevPageEnable);
	}
	
	
	/// <summary>
	/// Drops every pick, notifies the caller with the empty list and clears the badges.
	/// </summary>
	void OnSelectCardsClean()
	{
		m_CardsSelected.Clear();
		if(OnCardSelectFunction != null)
		{
			OnCardSelectFunction(m_CardsSelected, infoValue);
		}
		UpdatePageItemStater();
	}
	
	/// <summary>
	/// Plays the exit animation and the page tween in reverse, then waits for the title move time.
	/// After that it runs the callback and destroys this object.
	/// </summary>
	IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		uiAnimControler.PlayUIAnimation(false);
		if(m_CurrentPage != null)
		{
			TweenPosition tween = m_CurrentPage.GetComponent<TweenPosition>();
			if(tween != null)
			{
				tween.Play(false);
			}
		}
		yield return new WaitForSeconds(waitSec);
		if(leaveFunction != null)
		{
			leaveFunction();
		}
		SelfDestroyFunction();
	}
	
	IEnumerator PageLeaveFunction(float waitSec)
	{
		uiAnimControler.PlayUIAnimation(false);
		if(m_CurrentPage != null)
		{
			TweenPosition tween = m_CurrentPage.GetComponent<TweenPosition>();
			if(tween != null)
			{
				tween.Play(false);
			}
		}
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	
	void SelfDestroyFunction()
	{
		Destroy(gameObject);
	}
	
	void OnBackClick()
	{
		// Re-enables this object's collider, ends the page, then leaves and calls the back
		// callback.
		gameObject.GetComponent<BoxCollider>().enabled = true;
		OnPageEnds();
		CallBackDelegate backFunction = OnBackFunction;
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, backFunction));
	}
	
	/// <summary>
	/// Destroys the object at once, with no exit animation.
	/// </summary>
	void OnDisable()
	{
		OnPageEnds();
		SelfDestroyFunction();
	}
	
	/// <summary>
	/// Leaves with the exit animation but does not call OnBackFunction.
	/// </summary>
	public void LeaveFunction()
	{
		OnPageEnds();
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
}
