/*
 * Shows the player's cards as a paged picker from which the caller chooses one card, optionally
 * with a remove slot at the head of each page. A ShowSingleSelectCardPage overload stores the
 * enable map and flags, then _InitPage builds the display list with group cards first and tells
 * the page manager how many items to lay out; the manager calls PrePageShow back to fill each
 * page. Taps, long presses and the remove slot are routed here by method name and then on to the
 * caller's delegates. Every exit path runs OnPageEnds before the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Single select card page.
/// </summary>
public class SingleSelectCardPage : SelectCardPage
{
	#region Delegate and relate variable
	/// <summary>
	/// Caller hooks, invoked from OnCardSelect, OnCardRemove and OnBackClick; a null hook makes
	/// that action do nothing.
	/// </summary>
	public CardSelectFunction OnCardSelectFunction;
	public CardRemoveFunction OnRemoveFunction;
	public CardBackFunction OnBackFunction;	
	
	public GameObject countLabel;
	public GameObject nextPageBtn;
	public GameObject prevPageBtn;
	public GameObject titleLabel;
	public GameObject titleShadow;

	public UIAnimationControler uiAnimControler;
	public ObjectStringManager stringManager;
	public delegate void CardSelectFunction(GameObject item);
	public delegate void CardRemoveFunction();
	public delegate void CardBackFunction();
	public delegate void CallBackDelegate();
	/// <summary>
	/// Invoked as soon as the leave animation starts, before the wait and before any back callback.
	/// </summary>
	public CallBackDelegate OnPageLeave;
	#endregion
	#region Private Value
	/// <summary>
	/// When true, item 0 of every page is the remove button and each page holds one card fewer.
	/// </summary>
	private bool m_IsRemoveBtn;
	/// <summary>
	/// One-shot latches: a select or remove turns them off and nothing in this class turns them
	/// back on, so the caller must reset them to allow another action.
	/// </summary>
	public bool CardBtnEnable = true;
	public bool CardRemoveEnable = true;
	/// <summary>
	/// Display order of the cards: the player's list with group cards moved to the front, rebuilt
	/// on every init or first-page refresh.
	/// </summary>
	private List<Game.Card> m_CardShow;
	/// <summary>
	/// The page last passed to PrePageShow; UpdateFirstPageItem and the leave animation act on it.
	/// </summary>
	private UICardPage m_CurrentPage;
	#endregion
	#region MonoBehaviour function
	void Start()
	{
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint<SingleSelectCardPage>(this);
	}
	#endregion
	#region SelectCardPage loaded function
	/// <summary>
	/// Updates the card page sort.
	/// </summary>
	public override void UpdateCardPageSort()
	{
		UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);		
		SetCounter();
		// Off the first page the pages are rebuilt from scratch; on the first page its items are
		// refreshed in place.
		if(target.CurrentPageIndex != 0)
			_InitPage();
		else
			UpdataFistPageInfo();	
	}
	#endregion
	#region Initialize page 
	/// <summary>
	/// Shows the single select card page.
	/// </summary>
	/// <param name="cardEnableList">Card enable list.</param>
	public void ShowSingleSelectCardPage(Dictionary<string,CardEnable> cardEnableList)
	{
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		m_CardShow = new List<Game.Card>();
		m_IsRemoveBtn = false;
		CardEnableList = cardEnableList;

		UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);		
		SetCounter();	
		_InitPage();
	}


	/// <summary>
	/// Shows the single select card page.
	/// </summary>
	/// <param name="cardEnableList">Card enable list.</param>
	/// <param name="isRemoveBtn">If set to <c>true</c> is remove button.</param>
	public void ShowSingleSelectCardPage(Dictionary<string,CardEnable> cardEnableList, bool isRemoveBtn)
	{
		// Only this overload and the title-only one register OnBackClick with the scene's back
		// handling; the other two leave the back action unset.
		UISceneManager.Instance.SetBackPage(this.gameObject,"OnBackClick");
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		m_CardShow = new List<Game.Card>();
		m_IsRemoveBtn = isRemoveBtn;
		CardEnableList = cardEnableList;
		
		UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);		
		SetCounter();	
		_InitPage();
	}

	/// <summary>
	/// Shows the single select card page.
	/// </summary>
	/// <param name="cardEnableList">Card enable list.</param>
	/// <param name="titleStr">Title string.</param>
	public void ShowSingleSelectCardPage(Dictionary<string,CardEnable> cardEnableList,string titleStr)
	{
		UISceneManager.Instance.SetBackPage(this.gameObject,"OnBackClick");
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		m_CardShow = new List<Game.Card>();
		m_IsRemoveBtn = false;
		CardEnableList = cardEnableList;
		
		UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);		
		SetCounter();
		
		titleLabel.GetComponent<UILabel>().text = titleStr;
		titleShadow.GetComponent<UILabel>().text = titleStr;
		
		_InitPage();
	}

	/// <summary>
	/// Shows the single select card page.
	/// </summary>
	/// <param name="cardEnableList">Card enable list.</param>
	/// <param name="isRemoveBtn">If set to <c>true</c> is remove button.</param>
	/// <param name="titleStr">Title string.</param>
	public void ShowSingleSelectCardPage(Dictionary<string,CardEnable> cardEnableList,bool isRemoveBtn, string titleStr)
	{
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		m_CardShow = new List<Game.Card>();
		m_IsRemoveBtn = isRemoveBtn;
		CardEnableList = cardEnableList;
		
		UpdateSortLabel(UIPlayerManager.Instance.CurrentSort);		
		SetCounter();
		
		titleLabel.GetComponent<UILabel>().text = titleStr;
		titleShadow.GetComponent<UILabel>().text = titleStr;
		
		_InitPage();
	}

	/// <summary>
	/// Prepares the information.
	/// </summary>
	private void _InitPage ()
	{
		m_CardShow.Clear();
		
		m_CardShow.AddRange(UIPlayerManager.Instance.CardList);
		
		InsertGroupCardToFront(m_CardShow,UIPlayerManager.Instance.CardGroupID);
		
		// The delegates are hooked before InitPages so the manager can call PrePageShow while it
		// lays out pages.
		target.OnPrePageShow = PrePageShow;
		
		target.OnDragDelegate = OnDragFunction;
		
		if(target)
		{			
			int tmpCounter = m_CardShow.Count;
			if(m_IsRemoveBtn)
			{
				// Adds one remove slot per page. Example: 25 cards and 10 per page give ceil(2.5)
				// = 3, so 28 items are requested.
				int tmpNumber = System.Convert.ToInt32(System.Math.Ceiling((double)m_CardShow.Count / (double)target.CardPerPage));
				tmpCounter += tmpNumber;
			}
			target.InitPages(tmpCounter);
		}
	}

	/// <summary>
	/// function below target page show
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="page">Page.</param>
	/// <param name="manager">Manager.</param>
	private void PrePageShow(int index, UICardPage page, UICardPageManager manager)
	{	
		if(page == null || page.Items == null || manager == null)
			return;
		
		int cardCountOnPage = manager.CardPerPage;			//每一頁應該有幾張卡
		
		int startIndex = index * cardCountOnPage;			//從第幾個開始取卡
		
		int totalItemCount = page.Items.Length;		
				
		m_CurrentPage = page;
		
		List<Game.Card> cardList;
				
		int initIndex = 0;
		
		if(m_IsRemoveBtn)
		{
			// Each earlier page used one item for the remove slot, so cards advance by CardPerPage
			// - 1; page 2 with 10 items starts at card 18.
			startIndex = index * (cardCountOnPage - 1);
			
			// GetRange throws if the page has more card items than cards remain after startIndex,
			// so the manager must size the last page to fit.
			cardList = m_CardShow.GetRange(startIndex,totalItemCount - 1);			
			
			initIndex = 1;			
			
			CardSelectMessage messageCenter = page.Items[0].GetComponent<CardSelectMessage>();
			
			if(messageCenter != null)
			{
				messageCenter.OnCardDrag = manager.OnDrag;
				messageCenter.clickTarget = this.gameObject;
				// Item 0 acts as the remove button: its click goes to OnCardRemove instead of
				// OnCardSelect.
				messageCenter.clickFunctionName = "OnCardRemove";
			}
			
			CardStaterButton state = page.Items[0].GetComponent<CardStaterButton>();
			
			if(state != null)
			{
				state.ShowRemoveButton();
			}
			
		}
		else
		{
			cardList = m_CardShow.GetRange(startIndex,totalItemCount);
		}
		
		for (int i = initIndex; i < totalItemCount; i++)
		{
			CardSelectMessage message = page.Items[i].GetComponent<CardSelectMessage>();
			
			if(message != null)
			{
				message.OnCardDrag = manager.OnDrag;
				message.clickTarget = this.gameObject;
				// The names are method names on this object, so renaming OnCardSelect,
				// OnCardRemove or the inherited ShowCardInforation breaks the wiring.
				message.clickFunctionName = "OnCardSelect";		
				message.longPressTarget = this.gameObject;
				message.longPresskFunctionName = "ShowCardInforation";
			}
			
			CardStaterButton state = page.Items[i].GetComponent<CardStaterButton>();
			
			if(state != null)
			{
				CardItem item = new CardItem();
				
				// Item i shows card i - initIndex, which skips the remove slot when it is present.
				item.card = cardList[i-initIndex];
				
				item.cardState = false;
				
				item.groupState = UIPlayerManager.Instance.CardGroupID.Contains(cardList[i-initIndex].ID);
						
				item.Valuable = cardList[i-initIndex].Valuable;
				
				if (CardEnableList.ContainsKey(cardList[i-initIndex].ID))
				{
					item.cardEnable = CardEnableList[cardList[i-initIndex].ID];
				}
				else
				{				
					// A card missing from the caller's enable map is shown as disabled.
					item.cardEnable = CardEnable.Disable;				
				}					
				
				item.sortType = UIPlayerManager.Instance.CurrentSort;
				
				state.ShowItem(item);				
			}			
		}
		
		UpdatePageCountLabel ();

		UpdatePageChangeBtn();	
	}

	/// <summary>
	/// update Frist page info
	/// </summary>
	public void UpdataFistPageInfo()
	{
		m_CardShow.Clear();
		
		m_CardShow.AddRange(UIPlayerManager.Instance.CardList);
		
		InsertGroupCardToFront(m_CardShow,UIPlayerManager.Instance.CardGroupID);

		UpdateFirstPageItem();
	}

	public void UpdateFirstPageItem()
	{
		if(m_CurrentPage == null || m_CurrentPage.Items == null || target == null)
			return;
		
		int cardCountOnPage = target.CardPerPage;			//每一頁應該有幾張卡
		
		// Same filling as PrePageShow fixed to page 0, but item counts are clamped to the number
		// of cards so a short list does not overrun GetRange.
		int startIndex = 0 * cardCountOnPage;			//從第幾個開始取卡
		
		int totalItemCount = m_CurrentPage.Items.Length;		
		
		List<Game.Card> cardList;
		
		int initIndex = 0;
		
		if(m_IsRemoveBtn)
		{
			startIndex = 0 * (cardCountOnPage - 1);
			
			if(m_CardShow.Count < totalItemCount)
			{
				// The +1 keeps the remove slot: 4 cards on a 10-item page give 5 items, so cards
				// fill items 1 to 4.
				totalItemCount = m_CardShow.Count + 1;
			}
			
			cardList = m_CardShow.GetRange(startIndex,totalItemCount - 1);			
			
			initIndex = 1;			
			
			CardSelectMessage messageCenter = m_CurrentPage.Items[0].GetComponent<CardSelectMessage>();
			
			if(messageCenter != null)
			{
				messageCenter.OnCardDrag = target.OnDrag;
				messageCenter.clickTarget = this.gameObject;
				messageCenter.clickFunctionName = "OnCardRemove";
			}
			
			CardStaterButton state = m_CurrentPage.Items[0].GetComponent<CardStaterButton>();
			
			if(state != null)
			{
				state.ShowRemoveButton();
			}
			
		}
		else
		{
			if(m_CardShow.Count < totalItemCount)
			{
				totalItemCount = m_CardShow.Count;
			}
			
			cardList = m_CardShow.GetRange(startIndex,totalItemCount);
		}
		
		for (int i = initIndex; i < totalItemCount; i++)
		{
			CardSelectMessage message = m_CurrentPage.Items[i].GetComponent<CardSelectMessage>();
			
			if(message != null)
			{
				message.OnCardDrag = target.OnDrag;
				message.clickTarget = this.gameObject;
				message.clickFunctionName = "OnCardSelect";		
				message.longPressTarget = this.gameObject;
				message.longPresskFunctionName = "ShowCardInforation";
			}
			
			CardStaterButton state = m_CurrentPage.Items[i].GetComponent<CardStaterButton>();
			
			if(state != null)
			{
				CardItem item = new CardItem();
				
				item.card = cardList[i-initIndex];
				item.cardState = false;
				item.groupState = UIPlayerManager.Instance.CardGroupID.Contains(cardList[i-initIndex].ID);

				item.Valuable = cardList[i-initIndex].Valuable;
				
				if (CardEnableList.ContainsKey(cardList[i-initIndex].ID))
				{
					item.cardEnable = CardEnableList[cardList[i-initIndex].ID];
				}
				else
				{				
					item.cardEnable = CardEnable.Disable;				
				}					
				
				item.sortType = UIPlayerManager.Instance.CurrentSort;
				
				state.ShowItem(item);
			}			
		}
		
		UpdatePageCountLabel ();
		
		UpdatePageChangeBtn();	
	}

	public void UpdatePageCountLabel ()
	{
		UILabel label = countLabel.GetComponent<UILabel>();
		
		// Page index is zero-based, so the label reads e.g. 3/5 on the third of five pages.
		label.text = (target.CurrentPageIndex+1).ToString() + @"/" + target.TotalPageCount.ToString();		
	}

	/// <summary>
	/// Updates the page change button.
	/// </summary>
	private void UpdatePageChangeBtn()
	{
		bool isNeextShow = true;
		bool isPrevShow = true;
		
		// With a single page both buttons are hidden.
		if(target.CurrentPageIndex + 1 == target.TotalPageCount)
		{
			isNeextShow = false;
		}
		
		if(target.CurrentPageIndex == 0)
		{
			isPrevShow = false;
		}
		
		NGUITools.SetActive(nextPageBtn,isNeextShow);
		NGUITools.SetActive(prevPageBtn,isPrevShow);
	}


	#endregion

	#region Send Message from CardSelectMessage
	/// <summary>
	/// Raises the card select event.
	/// </summary>
	/// <param name="go">Item.</param>
	private void OnCardSelect(GameObject go)
	{
		if(OnCardSelectFunction != null)
		{
			if(CardBtnEnable == true)
			{
				// The latch is cleared before the callback runs, so a second tap during the
				// callback is ignored.
				CardBtnEnable = false;
				OnCardSelectFunction(go);
			}
		}
			
	}

	/// <summary>
	/// Raises the card remove event.
	/// </summary>
	private void OnCardRemove(GameObject go)
	{
		if(OnRemoveFunction != null)
		{
			if(CardRemoveEnable == true)
			{
				// Here the latch is cleared after the callback, so a callback that resets
				// CardRemoveEnable is overridden.
				OnRemoveFunction();
				CardRemoveEnable = false;
			}
		}
	}

	private IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		
		uiAnimControler.PlayUIAnimation(false);
		// Plays the current page's position tween backwards; m_CurrentPage must be set and carry a
		// TweenPosition.
		m_CurrentPage.gameObject.GetComponent<TweenPosition>().Play(false);
		if(OnPageLeave != null)
			OnPageLeave();

		// The wait lets the exit animation finish before the callback and destruction.
		yield return new WaitForSeconds(waitSec);
		
		if(leaveFunction != null)
		{
			leaveFunction();		
		}

		SelfDestroyFunction();
	}

	private IEnumerator PageLeaveFunction(float waitSec)
	{
		
		uiAnimControler.PlayUIAnimation(false);
		m_CurrentPage.gameObject.GetComponent<TweenPosition>().Play(false);
		if(OnPageLeave != null)
			OnPageLeave();
		yield return new WaitForSeconds(waitSec);
		
		SelfDestroyFunction();
	}
	private void SelfDestroyFunction()
	{
		Destroy(this.gameObject);
	}

	private void OnBackClick()
	{		
		// The collider is switched on before leaving.
		this.gameObject.GetComponent<BoxCollider>().enabled = true;
		this.OnPageEnds();
		// OnBackFunction has a different delegate type, so it is wrapped in a CallBackDelegate to
		// fit PageLeaveFunction.
		CallBackDelegate tmp = OnBackFunction != null ? new CallBackDelegate(OnBackFunction) : null;
		StartCoroutine(this.PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,tmp));	
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		// Destroying the object also triggers this, so OnPageEnds runs a second time after a
		// normal leave; cards already cleared are not sent again, though the refresh repeats.
		OnPageEnds ();
		
		SelfDestroyFunction();
	}

	/// <summary>
	/// Leave Function.
	/// </summary>
	public void LeaveFunction()
	{
		// Leaves without a caller callback, unlike OnBackClick.
		OnPageEnds();
		
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));		
	}
	#endregion
}
