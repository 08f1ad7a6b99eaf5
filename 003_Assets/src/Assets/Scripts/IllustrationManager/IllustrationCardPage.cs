/*
 * Card catalogue page. It lists every card ID from the static data in a paged grid run by
 * UICardPageManager, and fills each page just before it shows. Each card button is told whether
 * the player's card records hold that card. Clicking or long-pressing a card opens one card
 * information panel at a time. Back plays the exit animation, runs BackFunction after the title
 * animation time and destroys the page, and disabling the page destroys it as well.
 * ShowIllustrationCardPage must run first, because it sets up the manager before any pages are
 * built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IllustrationCardPage : MonoBehaviour {
	
	public delegate void CallBackDelegate();
	public delegate void OnBack();
	
	// 一度のみ作られるもの
	public UIGrid			gridPagePref;
	public GameObject		countLabel;
	public GameObject		nextPageBtn;
	public GameObject		prevPageBtn;
	public UICardPageManager		target;
	public GameObject 		cardInforationRef;
	public ObjectStringManager stringManager;
	public OnBack BackFunction;
	public UIAnimationControler uiAnimControler;
	
	// 一度ページめくるたび作り直すもの
	private GameObject		m_CurrentCardInfo;
	private UICardPage		m_CurrentPage;
	/// <summary>
	/// Card IDs in display order. Page n shows the slice that starts at n times the manager's cards
	/// per page.
	/// </summary>
	List<int> 				_IllustrationIDList = new List<int>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint (this);
	}
	
	public void ShowIllustrationCardPage()
	{				
		UISceneManager.Instance.SetBackPage(gameObject, "OnIllustrationBack");
		
		stringManager.ShowStringContent();
		
		uiAnimControler.PlayUIAnimation(true);
		
		CreatManager();
		_InitPage();
	}
	
	void CreatManager()
	{
		// The grid prefab has to be assigned before InitManager runs.
		target.AlignmentPref = gridPagePref;
		target.InitManager ();
	}

	void _InitPage()
	{
		_IllustrationIDList.Clear ();
		_IllustrationIDList.AddRange(Game.StaticData.Instance.GetNoSortCardInfoID ());
		// The fill callback is set before InitPages so it is already in place when pages are
		// created from the total card count.
		target.OnPrePageShow = PrePageShow;
		
		if (target)
			target.InitPages (_IllustrationIDList.Count);
	}
	
	void PrePageShow(int index, UICardPage page, UICardPageManager manager)
	{
		if (page == null || page.Items == null || manager == null) {
			return;
		}
		
		m_CurrentPage = page;
		int nCardNumInPage = manager.CardPerPage;
		// For example, with 9 cards per page, page index 2 starts at position 18 and takes as many
		// IDs as the page has items.
		int	nBegin = index * nCardNumInPage;
		int nSetItemNum = page.Items.Length;		
		List<int> IllustrationIDList = _IllustrationIDList.GetRange (nBegin, nSetItemNum);
		
		for (int ItemIndex = 0; ItemIndex < nSetItemNum; ItemIndex++) {			
			CardSelectMessage _CardSelectMessage = page.Items[ItemIndex].GetComponent<CardSelectMessage>();
			if (_CardSelectMessage != null)
			{
				// Dragging a card drags the page manager, and both click and long press are routed
				// to ShowCardInfo on this page.
				_CardSelectMessage.OnCardDrag = manager.OnDrag;
				_CardSelectMessage.clickTarget = gameObject;
				_CardSelectMessage.longPressTarget = gameObject;
				_CardSelectMessage.clickFunctionName = "ShowCardInfo";
				_CardSelectMessage.longPresskFunctionName = "ShowCardInfo";
			}
			// カード情報取得
			Game.CardInfo Card = Game.StaticData.Instance.FindCardInfo (IllustrationIDList[ItemIndex]);
			// IDs with no card info, and items without a CardStaterButton, keep whatever they
			// showed before.
			if (Card == null) {
				continue;
			}
			
			// The button receives the card and whether the player's CardRecords contain its ID.
			CardStaterButton IllustrationCardButton = page.Items[ItemIndex].GetComponent<CardStaterButton>();
			if (IllustrationCardButton == null)
				continue;
			
			// 表示
			IllustrationCardButton.ShowItemIllustrations(Card, UIPlayerManager.Instance.SelfData.CardRecords.ContainsKey(Card.ID));
		}

		UpdatePageCountLabel();
		UpdatePageChangeBtn();
	}
	
	
	void ShowCardInfo(GameObject member)
	{
		// Only one info panel exists at a time. Clicks are ignored until that panel object is
		// destroyed, which makes Unity's null check true again.
		if (m_CurrentCardInfo == null)
		{
			CardStaterButton cardButton = member.GetComponent<CardStaterButton>();
			// Buttons with no card info open nothing.
			if (cardButton.ItemCardInfo != null)
			{
				m_CurrentCardInfo = NGUITools.AddChild(gameObject, cardInforationRef);
				m_CurrentCardInfo.transform.localPosition = new Vector3(0f, 0f, -190f);
				CardInformation cardInfomation = m_CurrentCardInfo.GetComponent<CardInformation>();
				cardInfomation.ShowCardInfomation(cardButton.ItemCardInfo);
			}
		}
	}

	void OnIllustrationBack()
	{
		
		// Wraps BackFunction so that it runs when the exit wait ends.
		CallBackDelegate callBackFunction = new CallBackDelegate(BackFunction);
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBackFunction));
	}
	
	IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		uiAnimControler.PlayUIAnimation(false);
		// The current page's position tween is played in reverse while the title animates away.
		if(m_CurrentPage != null)
		{
			TweenPosition tween = m_CurrentPage.GetComponent<TweenPosition>();
			if(tween != null)
			{
				tween.Play(false);
			}
		}
		yield return new WaitForSeconds (waitSec);
		if (leaveFunction != null) {
			leaveFunction.Invoke();
		}
		SelfDestroyFunction();
	}
	
	IEnumerator PageLeaveFunction(float waitSec)
	{
		uiAnimControler.PlayUIAnimation(false);
		if(m_CurrentPage != null)
			m_CurrentPage.gameObject.GetComponent<TweenPosition>().Play(false);
		
		yield return new WaitForSeconds (waitSec);
		SelfDestroyFunction();
	}
	
	void SelfDestroyFunction()
	{
		Destroy(gameObject);		
	}
	
	void OnDisable()
	{
		SelfDestroyFunction();
	}
	
	public void LeaveFunction()
	{
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
	
	void OnNextClick()
	{
		target.NextPage();
	}
	
	void OnPrevClick()
	{
		target.PrevPage();
	}
	
	public void UpdatePageCountLabel()
	{
		UILabel pageCount = countLabel.GetComponent<UILabel>();
		// The page index is zero-based, so on the first of five pages this shows "1/5".
		pageCount.text = (target.CurrentPageIndex + 1).ToString() + "/" + target.TotalPageCount.ToString();
	}
	
	// ページ遷移可否コントロール
	void UpdatePageChangeBtn()
	{
		bool nextCanUse = true;
		bool prevCanUse = true;		
		
		// The last page hides next, the first page hides previous, and a single page hides both.
		if (target.CurrentPageIndex + 1 == target.TotalPageCount) {
			nextCanUse = false;
		}
		
		if (target.CurrentPageIndex == 0) {
			prevCanUse = false;
		}
		
		NGUITools.SetActive (nextPageBtn, nextCanUse);
		NGUITools.SetActive (prevPageBtn, prevCanUse);
	}
}
