/*
 * Drives the rank-up of one card: choosing it, finding owned cards that can serve as its
 * materials, showing the info page, sending the request and chaining the animation, reveal and
 * result pages. SetRankUpData must run once a card is chosen and again after card or player data
 * change, since it rebuilds the rank-up data, next-rank info and material map that the info page,
 * the Require* senders and SendRankUpMsg read. Pages are NGUI children of this object and return
 * control through delegates they are given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankUpManager : CardsManager
{
	//Info
	private Game.Card m_RankUpCard;
	private Game.RankupData m_RankupData;
	private Game.CardInfo m_CardAfterRankUpInfo;
	/// <summary>
	/// After SetRankUpMaterial this is the rank-up data's own Materials list, so it may hold
	/// repeated IDs and zero entries.
	/// </summary>
	private List<int> m_MaterialIDs;
	/// <summary>
	/// Maps each material card-info ID to the owned cards of that info, other than the card being
	/// ranked up, that can be spent for it; the info page is handed this same instance.
	/// </summary>
	private Dictionary<int, List<Game.Card>> m_MaterialOwen;
	
	//Object
	public GameObject marquee;
	
	//Pages
	public UICardListManager cardSelectList;
	public GameObject cardPageManager;
	public GameObject rankUpInfoPageRef;
	private GameObject m_RankUpInfo;
	public GameObject cardInforationRef;
	public GameObject cardDetialRef;
	public GameObject cardRevealRef;
	public GameObject rankUpAnimationRef;
	
	//Refs
	public GameObject sSelectCardPageRef;
	private GameObject m_ssCardPage;
	
	//Enable Control
	public bool RankUpCardTypeEnable = false;
	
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
		m_MaterialIDs = new List<int>();
		m_MaterialOwen = new Dictionary<int, List<Game.Card>>();
	}
	
	//Container
	private void RankUpInit(GameObject item)
	{
		CardStaterButton t_Button = item.GetComponent<CardStaterButton>();
		m_RankUpCard = UIPlayerManager.Instance.SelfData.FindCard(t_Button.ItemInfo.card.ID);
		GetCardTypeEnable(t_Button);
	}
	
	 //直接修改了遍历结构和enable的条件，如果新需求对enable做其他修改则要另做详细处理
	private void GetCardTypeEnable(CardStaterButton cardStater)
	{
		// Builds a state for every owned card and reads back only the chosen one: Normal with
		// first rank-up data, Disable without. Add throws if two owned cards share an ID, and the
		// lookup throws if the chosen card is not in CardList.
		Dictionary<string, CardEnable> t_CardsEnable = new Dictionary<string, CardEnable>();
		List<string> groupCardsID = UIPlayerManager.Instance.GetSortedGroupID();
		
		foreach (Game.Card card in UIPlayerManager.Instance.CardList)
		{	
			if (Game.StaticData.Instance.GetFirstRankupData(card.InfoID) != null) 
			{
				CardEnable Result = CardEnable.Normal;
				t_CardsEnable.Add(card.ID, Result);
			}
			else
			{
				CardEnable Result = CardEnable.Disable;
				t_CardsEnable.Add(card.ID, Result);
			}
		}
		
		if(t_CardsEnable[cardStater.ItemInfo.card.ID] == CardEnable.Disable)
		{
			RankUpCardTypeEnable = false;
		}
		else
		{
			RankUpCardTypeEnable = true;
		}
	}
	
	private void RankUpClick()
	{
		// Rank-up data must be ready before the info page is built, because the page reads the
		// material map.
		SetRankUpData(m_RankUpCard);
		m_ssCardPage = gameObject.GetComponent<WarehouseManager>().M_ssCardPage;

		if(m_ssCardPage != null)
		{
			// With a single-select page present, that page is told to leave first and the info
			// page appears only after TitleLeftMoveTime seconds.
			m_ssCardPage.GetComponent<SingleSelectCardPage>().LeaveFunction();
			Invoke("ShowRankUpInfoPage", UIAnimationControler.TitleLeftMoveTime);
		}
		else
		{
			ShowRankUpInfoPage();
		}
	}	
	
	private void SetRankUpCard(string cardID)
	{
		m_RankUpCard = UIPlayerManager.Instance.SelfData.FindCard(cardID);
		// The detail page's OK button leads to OnRankUpCardSelectOk, which builds the rank-up data
		// for this card.
		ShowCardDetial(m_RankUpCard);
		UnityEngine.Debug.Log("Set Rank Up Card:" + cardID);
	}
	
	private void SetSelectRankUpCard(GameObject item)
	{
		CardStaterButton t_Button = item.GetComponent<CardStaterButton>();
		m_RankUpCard = t_Button.ItemInfo.card;
		ShowCardDetial(m_RankUpCard);
	}
	
	
	//数据或者卡片数据修改后，要重新SetRankUpData
	private void SetRankUpData(Game.Card card)
	{
		// The card must have rank-up data, as cards marked Normal by GetCardEnableType do; a null
		// entry fails at Materials below.
		m_RankupData = Game.StaticData.Instance.GetFirstRankupData(card.Info.m_ID);
		
		UnityEngine.Debug.Log("materials ID :");

		List<string>mat = new List<string>();
		foreach (int id in m_RankupData.Materials)
		{
			if (id != 0)
			{
				Game.CardInfo info = Game.StaticData.Instance.FindCardInfo(id);
				UnityEngine.Debug.Log(id.ToString());
				mat.Add((info.m_DisplayData.m_HeadID+1).ToString());         // 加1因为检索的是序列号，比TableID小1
			}
		}
		// Runs as a coroutine, so texture loading for the nonzero material IDs continues over
		// later frames while the setup below goes on.
		StartCoroutine(BodyTextureLoader.Instance.UpdateBodyTextureInceptTask(mat));

		
		m_CardAfterRankUpInfo = Game.StaticData.Instance.FindCardInfo(m_RankupData.NextRankInfoID);
		UnityEngine.Debug.Log("Card After Rank Up ID :" + m_RankupData.NextRankInfoID.ToString());
		
		SetRankUpMaterial();
	}
	
	private void SetRankUpMaterial()
	{
		// Cleared in place, so it must already exist from OnPageShow, and every holder of this
		// dictionary sees the rebuilt contents.
		m_MaterialOwen.Clear();
		
		UnityEngine.Debug.Log("Material Count: " + m_RankupData.Materials.Count);
		
		m_MaterialIDs = m_RankupData.Materials;
		
		List<int> materialsID = new List<int>();
		List<Game.Card> materials = new List<Game.Card>();
		
		// One empty list per distinct material ID, with materialsID keeping the distinct IDs in
		// first-seen order; e.g. Materials [5, 5, 7] gives keys 5 and 7.
		foreach (int materialID in m_RankupData.Materials)
		{
			if (!m_MaterialOwen.ContainsKey(materialID))
			{
				materials = new List<Game.Card>();
				m_MaterialOwen.Add(materialID, materials);
				materialsID.Add(materialID);
			}
		}
		
		UnityEngine.Debug.Log("materialsID Count:" + materialsID.Count);
		
		//处理备选材料
		//Target Card Info Table ID
		foreach (Game.Card card in UIPlayerManager.Instance.CardList)
		{
			// Each owned card joins the list for its own info ID unless it is the card being
			// ranked up; continuing the example, owned cards A and B of info 5 and C of info 7
			// give {5: [A, B], 7: [C]}.
			for (int i = 0; i < materialsID.Count; i++)
			{
				if (materialsID[i] == card.Info.ID && card != m_RankUpCard)
				{
					materials = new List<Game.Card>();		
					m_MaterialOwen.TryGetValue(card.Info.ID, out materials);
					materials.Add(card);
					break;
				}
			}
		}
		
		foreach (int id in materialsID)
		{
			UnityEngine.Debug.Log("material ID :" + id.ToString());
			m_MaterialOwen.TryGetValue(id, out materials);
			foreach (Game.Card card in materials)
			{
				UnityEngine.Debug.Log("Card ID: " + card.ID);
			}
		}
	}
	
	private void RequireRankUpCard(Component target)
	{
		// Each Require* method pushes a current value to the target by SendMessage; with
		// RequireReceiver Unity logs an error when no component there has the named method.
		target.SendMessage("SetRankUpCard", m_RankUpCard, SendMessageOptions.RequireReceiver);
	}

	private void RequireRankUpData(Component target)
	{
		target.SendMessage("SetRankUpData", m_RankupData, SendMessageOptions.RequireReceiver);
	}
	
	private void RequireCard(Component target)
	{
		target.SendMessage("SetCard", m_RankUpCard, SendMessageOptions.RequireReceiver);
	}
	
	private void RequireMaterialOwen(Component target)
	{
		target.SendMessage("SetMaterialOwen", m_MaterialOwen, SendMessageOptions.RequireReceiver);
	}
	
	private void RequireMaterialIDs(Component target)
	{
		target.SendMessage("SetMaterialIDs", m_MaterialIDs, SendMessageOptions.RequireReceiver);
	}
	
	private void RequireCardAfterRankUpInfo(Component target)
	{
		target.SendMessage("SetCardAfterRankUpInfo", m_CardAfterRankUpInfo, SendMessageOptions.RequireReceiver);
	}
	
	private void RequireCharge(Component target)
	{
		target.SendMessage("SetCharge", m_RankupData.m_Charge, SendMessageOptions.RequireReceiver);
	}

	
	private void OnRankUpCardSelectOk()
	{
		// Rebuilds data for the card chosen on the detail page, then takes the same
		// leave-then-show path as RankUpClick, using the single-select page last read there.
		SetRankUpData(m_RankUpCard);
		
		if(m_ssCardPage != null)
		{
			m_ssCardPage.GetComponent<SingleSelectCardPage>().LeaveFunction();
			Invoke("ShowRankUpInfoPage", UIAnimationControler.TitleLeftMoveTime);
		}
		else
		{
			ShowRankUpInfoPage();
		}
	}
	
	
	//Server Msgs
	public void SendRankUpMsg()
	{
		List<int> materialIDTemplate = m_RankupData.Materials;
		List<string> materialIDList = new List<string>();
		
		List<Game.Card> materials = new List<Game.Card>();
		
		// Each nonzero slot takes and removes the first candidate of its ID, so repeated IDs use
		// different cards: Materials [5, 5, 7] with {5: [A, B], 7: [C]} sends A, B, C and empties
		// every list. A slot with no candidate left throws, and the removals persist in the shared
		// map until SetRankUpData runs again.
		foreach(int materialID in materialIDTemplate)
		{
			if (materialID != 0)
			{
				m_MaterialOwen.TryGetValue(materialID, out materials);
				materialIDList.Add(materials[0].ID);
				materials.RemoveAt(0);
			}
		}
		
		ServerAssist.Instance.SendRankUpMsg(m_RankUpCard.ID, materialIDList);
		
		// The data-update callback is replaced before the waiting page appears, so the info page's
		// head animation runs when the server's update completes.
		ServerMsgReciver.Instance.OnDataUpdateFinish = null;
		OnRankUpFinish();
		ServerMsgReciver.Instance.ShowWaitingPage();
	}
	
	
	//Page Control
	public void ShowCardReveal()
	{
		// Shows the player manager's RankUpCard rather than m_RankUpCard; closing the reveal opens
		// the result page, whose back action returns to the card list.
		GameObject t_Reveal = NGUITools.AddChild(gameObject, cardRevealRef);
		t_Reveal.transform.localPosition = new Vector3(0, 0, -150);
		CardReveal t_CRScript = t_Reveal.GetComponent<CardReveal>();
		t_CRScript.BackFunction = ShowResultPage;
		t_CRScript.ShowReveal(UIPlayerManager.Instance.RankUpCard);
	}
	
	private void ShowResultPage()
	{
		GameObject t_CardInfo =  NGUITools.AddChild(gameObject, cardInforationRef);
		t_CardInfo.transform.localPosition = new Vector3(0, 0, -200);
		CardInformation t_CIScript = t_CardInfo.GetComponent<CardInformation>();
		t_CIScript.BackFunction = ShowCardListPage;
		t_CIScript.ShowCardInfomation(UIPlayerManager.Instance.RankUpCard, 0);
	}
	
	private void ShowCardListPage()
	{
		SendMessage("ShowSingleSelectCardPage");
	}
	
	private void OnRankUpFinish()
	{
		ServerMsgReciver.Instance.OnDataUpdateFinish = null;
		// Drops any earlier handlers; m_RankUpInfo must already exist from ShowRankUpInfoPage.
		ServerMsgReciver.Instance.OnDataUpdateFinish += m_RankUpInfo.GetComponent<RankUpInfo>().ShowRankUpHeadAnima;
	}
	
	
	//Sprite
	private void SetCardEnableType()
	{
		if(cardSelectList != null)
		{
			Dictionary<string, CardEnable> t_CardsEnable = new Dictionary<string, CardEnable>();
			List<string> groupCardsID = UIPlayerManager.Instance.GetSortedGroupID();
			
			foreach (Game.Card card in UIPlayerManager.Instance.CardList)
			{
								
				if (Game.StaticData.Instance.GetFirstRankupData(card.InfoID) != null) 
				{
					CardEnable Result = CardEnable.Normal;
					t_CardsEnable.Add(card.ID, Result);
				}
				else
				{
					CardEnable Result = CardEnable.Disable;
					t_CardsEnable.Add(card.ID, Result);
				}
				
			}
			
			cardSelectList.CardEnableList = t_CardsEnable;
		}
	}
	
	//直接修改了遍历结构和enable的条件，如果新需求对enable做其他修改则要另做详细处理
	public Dictionary<string, CardEnable> GetCardEnableType()
	{
		Dictionary<string, CardEnable> t_CardsEnable = new Dictionary<string, CardEnable>();
		List<string> groupCardsID = UIPlayerManager.Instance.GetSortedGroupID();
		
		foreach (Game.Card card in UIPlayerManager.Instance.CardList)
		{
			if (Game.StaticData.Instance.GetFirstRankupData(card.InfoID) != null) 
			{
				CardEnable Result = CardEnable.Normal;
				t_CardsEnable.Add(card.ID, Result);
			}
			else
			{
				CardEnable Result = CardEnable.Disable;
				t_CardsEnable.Add(card.ID, Result);
			}
		}
		
		return t_CardsEnable;
	}
	
	private void ShowCardInfo(Game.Card card) 
	{
		if (card != null)
		{
			GameObject t_Info = NGUITools.AddChild(gameObject, cardInforationRef);
			t_Info.transform.localPosition = new Vector3(0, 0, -200);
			CardInformation t_CIScript = t_Info.GetComponent<CardInformation>();
			t_CIScript.ShowCardInfomation(card, 0);
		}
	}
	
	private void ShowCardDetial(Game.Card card)
	{
		if(card != null)
		{
			GameObject t_Detial = NGUITools.AddChild(gameObject, cardDetialRef);
			t_Detial.transform.localPosition = new Vector3(0f, 0f, -170f);
			DetialPageManager t_DPManager = t_Detial.GetComponent<DetialPageManager>();
			t_DPManager.ShowCardInfoWorks = ShowCardInfo;
			t_DPManager.SelectOKWorks = OnRankUpCardSelectOk;
			t_DPManager.ShowCardDetialInfo(card);
		}
	}
	
	private void ShowSingleSelectCardPage()
	{
		
	}
	
	private void ShowRankUpInfoPage()
	{
		// The rank-up button is wired to SendRankUpMsg, finishing to the animation and back to the
		// card list; the page is handed m_MaterialIDs and m_MaterialOwen themselves, not copies.
		m_RankUpInfo = NGUITools.AddChild(gameObject, rankUpInfoPageRef);
		m_RankUpInfo.transform.localPosition = new Vector3(0f, 0f, -2f);
		RankUpInfo t_RankUpInfoScript = m_RankUpInfo.GetComponent<RankUpInfo>();
		t_RankUpInfoScript.OnRankUpFunction = SendRankUpMsg;
		t_RankUpInfoScript.OnRankUpFinish = ShowRankUpAnimation;
		t_RankUpInfoScript.OnBackFunction = ShowCardListPage;
		Game.CardInfo t_NextRankCardInfo = Game.StaticData.Instance.FindCardInfo(m_RankupData.m_NextRankInfoID);
		t_RankUpInfoScript.ShowRankUpInfomation(m_RankUpCard, t_NextRankCardInfo, m_MaterialIDs, m_MaterialOwen, m_RankupData.m_Charge);
		t_RankUpInfoScript.manager = gameObject;
		ChangeMarqueeLabel(14);
	}
	
	public void RefreshMat()
	{
		// Rebuilding refills the lists emptied by SendRankUpMsg and redraws the existing info
		// page, which must already exist.
		SetRankUpData(m_RankUpCard);
		RankUpInfo t_RankUpInfoScript = m_RankUpInfo.GetComponent<RankUpInfo>();
		Game.CardInfo t_NextRankCardInfo = Game.StaticData.Instance.FindCardInfo(m_RankupData.m_NextRankInfoID);
		t_RankUpInfoScript.ShowRankUpInfomation(m_RankUpCard, t_NextRankCardInfo, m_MaterialIDs, m_MaterialOwen, m_RankupData.m_Charge);
	}
	
	private void ShowRankUpAnimation()
	{
		GameObject t_Animation = NGUITools.AddChild(gameObject, rankUpAnimationRef);
		t_Animation.transform.localPosition = new Vector3(0, 0, -300);
		RankUpAnimation t_RUAScript = t_Animation.GetComponent<RankUpAnimation>();
		t_RUAScript.OnAnimationFinish = ShowCardReveal;
		t_RUAScript.ShowRankUpAnimation(m_RankUpCard, m_MaterialIDs);
	}
	
	//Container
	public Game.CardInfo GetAfterRankUpCardInfo()
	{
		return m_CardAfterRankUpInfo;
	}
	
	public Game.Card GetRankUpCard()
	{
		return m_RankUpCard;
	}
	
	public List<int> GetMaterialIDs()
	{
		return m_MaterialIDs;
	}
	
	public Dictionary<int, List<Game.Card>> GetMaterialOwen()
	{
		return m_MaterialOwen;
	}
	
	public int GetRankUpCharge()
	{
		return m_RankupData.m_Charge;
	}
	
	//Functions
	private void ReturnToCardPageMenu()
	{
		cardPageManager.SendMessage("ShowDefaultPage", gameObject, SendMessageOptions.RequireReceiver);
	}
	
	void ChangeMarqueeLabel(int labelID)
	{
		marquee.GetComponent<MarqueeManager>().SetMarqueeStringWithID(labelID);
	}
}
