/*
 * Runs the card-selling flow: a multi-select page lets the player pick up to selectCount cards, a
 * confirm page lists them, and confirming sends a sell request to the server. m_SaleCards holds
 * the current pick; it is handed to the select page, filled from its OK callback and cleared
 * whenever the select page is shown. After a sale, the server receiver's data-update callback
 * reopens the select page with a freshly computed enable map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaleCardManager : CardsManager
{
	// Refs
	public GameObject mSelectCardPageRef;
	public GameObject SaleConfirmPageRef;
	
	// Pages
	private GameObject m_msCardPage;
	
	// Other Refs
	public GameObject CardPageManager;
	public UICardListManager cardSelectList;
	
	// Info
	private List<Game.Card> m_SaleCards;
	
	/// <summary>
	/// Most cards the select page accepts at once, also shown as the denominator of the selection
	/// counter.
	/// </summary>
	public int selectCount = 10;

	private void Awake()
	{
		// Created in Awake so it exists before OnPageShow or any setter clears or fills it.
		m_SaleCards = new List<Game.Card>();
	}
	
	// Use this for initialization
	private void Start()
	{
	}
	
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	// Container Funcitons
	private void OnPageShow()
	{
		ShowSelectCardPage();
	}
	
	// Page Control Functions
	private void ReturnToCardPageMenu()
	{
		CardPageManager.SendMessage("ShowDefaultPage", gameObject, SendMessageOptions.RequireReceiver);
	}
	
	// Require Functions
	private void RequireSaleCardList(Component target)
	{
		target.SendMessage("SetSaleCardList", m_SaleCards, SendMessageOptions.RequireReceiver);
	}
	
	// Set Functions
	private void SetSaleCards(List<string> cardsID)
	{	
		// An empty ID list is ignored, keeping the previous pick and opening no confirm page.
		if(cardsID.Count > 0)
		{
			m_SaleCards.Clear();
			Game.Card t_Card;
			
			for(int i = 0; i < cardsID.Count; i++)
			{
				t_Card = UIPlayerManager.Instance.SelfData.FindCard(cardsID[i]);
				m_SaleCards.Add(t_Card);
			}
			
			ShowSaleCardConfirmPage();
		}
	}
	
	private void ReciveSaleCards(List<Game.Card> cards)
	{
		if(cards.Count > 0)
		{
			// Takes the page's list itself, not a copy, so a later clear of m_SaleCards also
			// empties that list.
			m_SaleCards = cards;
			ShowSaleCardConfirmPage();
		}
	}
	
	private void SendSaleCardMessage()
	{
		if(m_SaleCards.Count > 0)
		{
			List<string> cardsID = new List<string>();
			foreach(Game.Card card in m_SaleCards){
				cardsID.Add(card.ID);
			}
			
			// The callback is installed before the waiting page and the request, so the select
			// page reopens once the server's data update finishes.
			_SaleCardFinishWork();
			
			ServerMsgReciver.Instance.ShowWaitingPage();
			ServerAssist.Instance.SendSaleCardsMsg(cardsID);
		}
	}
	
	
	// RR_MSG Revice Functions
	private void _SaleCardFinishWork()
	{
		// Assigning null first drops any handler left by another page, leaving ShowSelectCardPage
		// as the only one.
		ServerMsgReciver.Instance.OnDataUpdateFinish = null;
		ServerMsgReciver.Instance.OnDataUpdateFinish += ShowSelectCardPage;
	}
	
	private void ShowSelectCardPage()
	{
		m_SaleCards.Clear();
		
		// The page is created once; later calls reuse it with the same labels and tips and a fresh
		// enable map.
		if(m_msCardPage == null)
		{
			ShowMSelectCardPage();
		}
		else
		{
			List<string> labels = new List<string>();
			List<string> tips = new List<string>();
			labels.Add(Game.StaticData.Instance.FindString(301));
			labels.Add(Game.StaticData.Instance.FindString(443));
			labels.Add(Game.StaticData.Instance.FindString(431));
			tips.Add(Game.StaticData.Instance.FindString(405));
			tips.Add(Game.StaticData.Instance.FindString(405));
			m_msCardPage.GetComponent<MultiSelectCardPage>().ShowMultiSelectCardPage(selectCount, GetCardEnableType(), m_SaleCards, labels, tips);
		}
	}
	
	private void SetCardEnableType()
	{
		if(cardSelectList != null)
		{
			Dictionary<string, CardEnable> t_CardsEnable = new Dictionary<string, CardEnable>();
			List<string> groupCardsID = UIPlayerManager.Instance.GetSortedGroupID();
			
			foreach (Game.Card card in UIPlayerManager.Instance.CardList)
			{
				CardEnable t_CardEnable = CardEnable.Normal;
				// HalfEnable is checked last, so a valuable card that is also in a group ends up
				// HalfEnable; BinarySearch is correct only if the group ID list is sorted in
				// default string order.
				if (card.Valuable) t_CardEnable = CardEnable.Disable;
				if (groupCardsID.BinarySearch(card.ID) >= 0) t_CardEnable = CardEnable.HalfEnable;
				t_CardsEnable.Add(card.ID, t_CardEnable);
			}
			
			cardSelectList.CardEnableList = t_CardsEnable;
		}
	}
	
	public Dictionary<string, CardEnable> GetCardEnableType()
	{
		Dictionary<string, CardEnable> t_CardsEnable = new Dictionary<string, CardEnable>();
		List<string> groupCardsID = UIPlayerManager.Instance.GetSortedGroupID();
		
		foreach (Game.Card card in UIPlayerManager.Instance.CardList)
		{
			CardEnable t_CardEnable = CardEnable.Normal;
			if (card.Valuable) t_CardEnable = CardEnable.Disable;
			if (groupCardsID.BinarySearch(card.ID) >= 0) t_CardEnable = CardEnable.HalfEnable;
			t_CardsEnable.Add(card.ID, t_CardEnable);
		}
		
		return t_CardsEnable;
	}
	
	public void UpdateSelectInfo(List<Game.Card> cards, List<GameObject> labels)
	{
		int totalSalePrice = 0;
		// E.g. two picked cards priced 100 and 250 with selectCount 10 show 350, 2/10 and the
		// owned-to-capacity count.
		for( int i = 0; i < cards.Count; i++)
		{
			totalSalePrice+=cards[i].SalePrice;
		}
		//earnMoney pos: 0; selectCount pos: 1; cardCount pos: 2
		UILabel t_Label = labels[0].GetComponent<UILabel>();
		t_Label.text = totalSalePrice.ToString();
		
		t_Label = labels[1].GetComponent<UILabel>();
		t_Label.text = cards.Count.ToString() + "/" + selectCount.ToString();
		
		t_Label = labels[2].GetComponent<UILabel>();
		t_Label.text = UIPlayerManager.Instance.CardList.Count.ToString() + "/" + UIPlayerManager.Instance.SelfData.MaxCardCapacity;
	}
	
	//Page Control
	private void ShowMSelectCardPage()
	{
		m_msCardPage = NGUITools.AddChild(gameObject, mSelectCardPageRef);
		m_msCardPage.transform.localPosition = new Vector3(0f, 0f, -2f);
		m_msCardPage.GetComponent<BoxCollider>().enabled = false;
		MultiSelectCardPage t_MSPageScript = m_msCardPage.GetComponent<MultiSelectCardPage>();
		// OK hands the picked cards to ReciveSaleCards, each selection change reaches
		// UpdateSelectInfo, and back returns to the card page menu.
		t_MSPageScript.OnSelectOKFunction = ReciveSaleCards;
		t_MSPageScript.OnCardSelectFunction = UpdateSelectInfo;
		t_MSPageScript.OnBackFunction = ReturnToCardPageMenu;
		List<string> labels = new List<string>();
		List<string> tips = new List<string>();
		//0: earnButton
		//1: earn
		//2: cardCounter
		labels.Add(Game.StaticData.Instance.FindString(301));
		labels.Add(Game.StaticData.Instance.FindString(443));
		labels.Add(Game.StaticData.Instance.FindString(431));
		tips.Add(Game.StaticData.Instance.FindString(405));
		tips.Add(Game.StaticData.Instance.FindString(405));
		t_MSPageScript.ShowMultiSelectCardPage(selectCount, GetCardEnableType(), m_SaleCards, labels, tips);
	}
	
	private void ShowSaleCardConfirmPage()
	{
		GameObject t_SCPage = NGUITools.AddChild(gameObject, SaleConfirmPageRef);
		t_SCPage.transform.localPosition = new Vector3(0f, 0f, -20f);
		SellingInfoManager t_SCScript = t_SCPage.GetComponent<SellingInfoManager>();
		// Confirming on this page sends the sell request for m_SaleCards.
		t_SCScript.OnConfirmSale = SendSaleCardMessage;
		t_SCScript.ShowSellingItem(m_SaleCards);
	}
}
