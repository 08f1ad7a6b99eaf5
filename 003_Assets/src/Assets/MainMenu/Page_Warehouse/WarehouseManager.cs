/*
 * Runs the warehouse card page. When the page is shown it spawns a single-select card list, lists
 * every player card as Normal and wires selection, back and leave callbacks to this object.
 * Picking a card prepares the training and rank-up components on this GameObject, looks the card
 * up in player data and opens a detail page. That page's OK button toggles the card's Valuable
 * flag and its icon. Toggles are buffered by card ID and sent to the server in one message when
 * the page is left, disabled, destroyed, paused or the app quits.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class WarehouseManager : CardsManager
{
	public UICardListManager cardSelectList = null;
	public GameObject cardPageManager = null;
	public GameObject cardInforationRef = null;
	public GameObject cardDetialRef	= null;
	public GameObject sSelectCardPageRef = null;
	public ObjectStringManager stringManager = null;

	GameObject m_itemOnSelect;
	Card m_cardOnSelect;
	List<string> m_valueableID;
	List<string> m_nonValueableID;
	/// <summary>
	/// Pending Valuable changes keyed by card ID, holding only the latest value: toggling one card
	/// true then false leaves a single entry, false.
	/// </summary>
	Dictionary<string, bool> m_valueableList;
	GameObject m_ssCardPage;		// single select card page
	
	public GameObject M_ssCardPage
	{
		get{return m_ssCardPage;}
		set{m_ssCardPage = value;}
	}
	
	void Awake()
	{
		m_valueableID = new List<string>();
		m_nonValueableID = new List<string>();
		m_valueableList = new Dictionary<string, bool>();
	}
	// Use this for initialization
	void Start () 
	{
		
	}

	void OnPageShow()
	{
		ShowSingleSelectCardPage();
	}

	void ShowStringContent()
	{
		stringManager.ShowStringContent();
	}
	
	void OnDisable() 
	{
		OnLeavePage();
	}
	
	void OnDestroy()
	{
		OnLeavePage();
		MRelease.ClearAllObjectPoint(this);
	}
	
	void RequireCardOnSelect(Component target)
	{
		target.SendMessage("SetCard",m_cardOnSelect,SendMessageOptions.DontRequireReceiver);
	}
	
	void SetOnSelectCard(GameObject item)
	{
		// These messages reach components on this GameObject before the selection fields below
		// change.
		this.SendMessage("TraingInit", item);
		this.SendMessage("RankUpInit", item);
		m_itemOnSelect = item;
		CardStaterButton script = item.GetComponent<CardStaterButton>();
		// Looks the card up by ID in player data so that OnOK edits the player's own Card object
		// rather than the button's copy.
		m_cardOnSelect = UIPlayerManager.Instance.SelfData.FindCard(script.ItemInfo.card.ID);
		ShowCardDetial(m_cardOnSelect);
	}
	
	/// <summary>
	/// Relies on SetOnSelectCard having set both selection fields; it is reached only through the
	/// detail page's OK callback.
	/// </summary>
	void OnOK()
	{
		CardStaterButton script = m_itemOnSelect.GetComponent<CardStaterButton>();

		if(m_cardOnSelect.Valuable)
		{
			m_cardOnSelect.Valuable = false;
			script.HideStater();
		}
		else
		{ 
			m_cardOnSelect.Valuable = true;
			script.ShowValueableIcon();
		}
		// Remove-then-Add overwrites the buffered entry; Add alone would throw on a second toggle
		// of the same card.
		if(m_valueableList.ContainsKey(m_cardOnSelect.ID))
		{
			m_valueableList.Remove(m_cardOnSelect.ID);
		}
		m_valueableList.Add(m_cardOnSelect.ID, m_cardOnSelect.Valuable);
	}

	/// <summary>
	/// Splits the buffer into two parallel lists in matching order, so index i of typeList is the
	/// flag for idList[i].
	/// </summary>
	void OnLeavePage()
	{
		List<string> idList = new List<string>();
		List<bool> typeList = new List<bool>();
		
		foreach(string id in m_valueableList.Keys)
		{
			idList.Add(id);
			bool type;
			m_valueableList.TryGetValue(id, out type);
			typeList.Add(type);
		}
		// An empty buffer sends nothing. Clearing after sending keeps repeated calls, such as
		// OnDisable followed by OnDestroy, from resending.
		if(idList.Count != 0)
		{
			ServerAssist.Instance.SendCardValuableMsg(idList, typeList);
			m_valueableList.Clear();
		}
		
	}

	void SetCardEnableType()
	{	
		if(cardSelectList != null)
		{	
			Dictionary<string, CardEnable> cardSelectable = new Dictionary<string, CardEnable>();
			List<string> idList = UIPlayerManager.Instance.GetSortedGroupID();
			foreach(Card card in UIPlayerManager.Instance.CardList)
			{
				CardEnable type = CardEnable.Normal;
				// Every card is Normal; two cards sharing an ID would make Add throw.
				cardSelectable.Add(card.ID, type);
			}
			cardSelectList.CardEnableList = cardSelectable;
		}
		
	}
	
	public Dictionary<string, CardEnable> GetCardEnableType()
	{
		Dictionary<string, CardEnable> cardSelectable = new Dictionary<string, CardEnable>();
		List<string> idList = UIPlayerManager.Instance.GetSortedGroupID();
		
		foreach(Card card in UIPlayerManager.Instance.CardList)
		{
			CardEnable type = CardEnable.Normal;	
			cardSelectable.Add(card.ID, type);
		}
		
		// One-time tutorial start: the player is new, part one has not run, and the teaching
		// record check passes. The flag is set so later list builds don't restart it.
		if(UIPlayerManager.Instance.NewPlayer && !GetComponent<TrainingManager>().set_m_TrainingPart1 && NewPlayerTeaching.Instance.CheckTeachingRecord(2,0))
		{
			this.gameObject.SendMessage("StartTrainingTeaching");
			GetComponent<TrainingManager>().set_m_TrainingPart1 = true;
		}
		return cardSelectable;
	}
	
	void ShowCardInfo(Card card)
	{
		if(card != null)
		{
			GameObject page = NGUITools.AddChild(this.gameObject, cardInforationRef);
			page.transform.localPosition = new Vector3(0f,0f,-200f);
			CardInformation script = page.GetComponent<CardInformation>();
			script.ShowCardInfomation(card,0);
		}
	}
	
	void ShowCardDetial(Card card)
	{
		if(card != null)
		{
			GameObject page = NGUITools.AddChild(this.gameObject, cardDetialRef);
			// The detail page sits at z -170, between the info page (-200) and the list page (-2).
			page.transform.localPosition = new Vector3(0f,0f,-170f);
			DetialPageManager script = page.GetComponent<DetialPageManager>();
			script.ShowCardInfoWorks = new DetialPageManager.OnShowCardInfo(ShowCardInfo);
			script.SelectOKWorks = new DetialPageManager.OnSelectOK(OnOK);
			
			bool enable = GetComponent<TrainingManager>().TrainingCardTypeEnable;
			// Hides the detail page's buttons at index 1 (training) and index 2 (rank-up) when the
			// matching manager reports the feature disabled.
			if(!enable)
			{
				script.btn[1].SetActive(false);
			}
			enable = GetComponent<RankUpManager>().RankUpCardTypeEnable;
			if(!enable)
			{
				script.btn[2].SetActive(false);
			}
			script.ShowCardDetialInfo(card);
		}
	}
	
	void ShowSingleSelectCardPage()
	{
		m_ssCardPage = NGUITools.AddChild(this.gameObject, sSelectCardPageRef);
		m_ssCardPage.transform.localPosition = new Vector3(0f,0f,-2f);
		m_ssCardPage.GetComponent<BoxCollider>().enabled = false;
		SingleSelectCardPage page = m_ssCardPage.GetComponent<SingleSelectCardPage>();
		page.OnCardSelectFunction = new SingleSelectCardPage.CardSelectFunction(SetOnSelectCard);
		page.OnBackFunction = new SingleSelectCardPage.CardBackFunction(ReturnToCardPageMenu);
		page.OnPageLeave = new SingleSelectCardPage.CallBackDelegate(OnLeavePage);
		// Building the enable map here can also start the tutorial through GetCardEnableType.
		page.ShowSingleSelectCardPage(GetCardEnableType(), Game.StaticData.Instance.FindString(406));
	}
	
	void ReturnToCardPageMenu()
	{
		cardPageManager.SendMessage("ShowDefaultPage",this.gameObject,SendMessageOptions.DontRequireReceiver);
	}
	
	void OnApplicationQuit()
	{
		OnLeavePage();
	}
	
	/// <summary>
	/// Unity calls this on both pause and resume, so it flushes each time; the second call usually
	/// finds an empty buffer and sends nothing.
	/// </summary>
	void OnApplicationPause()
	{
		OnLeavePage();
	}
}
