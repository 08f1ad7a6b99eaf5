/*
 * Fills one support-partner button from either a SupportList.SupportInfo (ShowSupportButton) or a
 * MissionSupport.SupportInfo (ShowItem), keeping the value in the matching field for later reads.
 * Both paths look up the partner's card and write the name, friend/stranger label, support icon,
 * level and reward points. When the card is found they also write the card icon, element, rank
 * stars and a two-digit level. Long-press and click on the icon are forwarded to buttonMsg.target
 * with this button's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupportButton : MonoBehaviour 
{
	public GameObject msgTarget;
	
	public GameObject supportName;
	public GameObject supportType;
	public GameObject supportIcon;
	public GameObject supportLV;
	public GameObject supportPoint;
	
	public GameObject cardIcon;
	public GameObject cardElement;
	public List<GameObject> cardRank;
	public GameObject cardLVMax;
	public List<GameObject> cardLV;
	
	public GameObject animationObject;
	
	
	//ShowSupport
	MissionSupport.SupportInfo m_SupportInfo;
	//ShowPartnerList
	SupportList.SupportInfo m_Support;
	
	/// <summary>
	/// Holds whatever ShowItem last received; ShowSupportButton does not set it.
	/// </summary>
	public MissionSupport.SupportInfo SupportInfo
	{
		get{return m_SupportInfo;}
	}
	
	/// <summary>
	/// Holds whatever ShowSupportButton last received; ShowItem does not set it.
	/// </summary>
	public SupportList.SupportInfo Support
	{
		get{return m_Support;}
	}
	
	int m_Index = -1;
	
	public UIButtonMessage buttonMsg;
	public CardSelectMessage iconMsg;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	
	public void ShowSupportButton(SupportList.SupportInfo info)
	{
		m_Support = info;
		
		int friendship = 0;
		int stranger = 0;
		
		// The reward is fetched only if the contact was not hired today; otherwise both values
		// stay 0, which ShowSupportPoint shows as 0 and uses to freeze the label colour.
		if(m_Support.contactInfo.IsLastHireToday() == false)
			Game.StaticData.Instance.GetAssitReward(ref friendship, ref stranger);
		
		// card may be null; then the support icon and all card parts keep their previous look.
		Game.CardInfo card = Game.StaticData.Instance.FindCardInfo(m_Support.contactInfo.ContactCardInfo.InfoID);
		
		ShowSupportName(m_Support.contactInfo.ContactName);
		ShowSupportType(m_Support.type);
		
		if(card != null)
		{
			// Only the first element type drives the support icon, element sprite and star sprite.
			ShowSupportIcon(card.m_ElementTypes[0]);
		}
			
		
		ShowSupportLV(m_Support.contactInfo.ContactLevel);
		
		if(m_Support.type == Game.Contact.CContactSystem.EContactType.Friend)
			ShowSupportPoint(friendship);
		else
			ShowSupportPoint(stranger);
			
		if(card != null)
		{
			ShowCardIcon(card.m_DisplayData.m_HeadID);
			ShowCardElement(card.m_ElementTypes[0]);
			ShowCardRank(card.m_Rank, card.m_ElementTypes[0]);
			ShowCardLV(m_Support.contactInfo.ContactCardInfo.Level, card.m_MaxLevel);
		}
	}
	
	/// <summary>
	/// Same display as ShowSupportButton, but it casts its object argument to
	/// MissionSupport.SupportInfo, so any other type throws InvalidCastException, and it always
	/// fetches the reward with no hired-today check.
	/// </summary>
	void ShowItem(object itemInfo)
	{
		m_SupportInfo = (MissionSupport.SupportInfo)itemInfo;
		
		int friendship = 0;
		int stranger = 0;
		
		Game.StaticData.Instance.GetAssitReward(ref friendship, ref stranger);

		Game.CardInfo card = Game.StaticData.Instance.FindCardInfo(m_SupportInfo.contactInfo.ContactCardInfo.InfoID);
		
		ShowSupportName(m_SupportInfo.contactInfo.ContactName);
		ShowSupportType(m_SupportInfo.type);
		if(card != null)
			ShowSupportIcon(card.m_ElementTypes[0]);
		ShowSupportLV(m_SupportInfo.contactInfo.ContactLevel);
		
		if(m_SupportInfo.type == Game.Contact.CContactSystem.EContactType.Friend)
			ShowSupportPoint(friendship);
		else
			ShowSupportPoint(stranger);
			
		if(card != null)
		{
			ShowCardIcon(card.m_DisplayData.m_HeadID);
			ShowCardElement(card.m_ElementTypes[0]);
			ShowCardRank(card.m_Rank, card.m_ElementTypes[0]);
			ShowCardLV(m_SupportInfo.contactInfo.ContactCardInfo.Level, card.m_MaxLevel);
		}
	}
	
	void ShowSupportName(string name)
	{
		UILabel label = supportName.GetComponent<UILabel>();
		label.text = name;
	}
	
	void ShowSupportType(Game.Contact.CContactSystem.EContactType type)
	{
		UILabel label = supportType.GetComponent<UILabel>();
		switch(type)
		{
		case Game.Contact.CContactSystem.EContactType.Friend:
			label.text = Game.StaticData.Instance.FindString(523);	//friend
			break;
		case Game.Contact.CContactSystem.EContactType.Stranger:
			label.text = Game.StaticData.Instance.FindString(522);	//stranger
			break;
		}
	}
	
	void ShowSupportIcon(Game.eElementType element)
	{
		UISprite sprite = supportIcon.GetComponent<UISprite>();
		sprite.spriteName = ElementRelatedData.SupportIconName[(int)element];
		
	}
	
	void ShowSupportLV(int LV)
	{
		UILabel label = supportLV.GetComponent<UILabel>();
		// Produces the FindString(201) text, a space, then the level, e.g. level 12 gives that
		// text followed by " 12".
		label.text = Game.StaticData.Instance.FindString(201) + ' ' + LV.ToString(); //"LV"
	}
	
	void ShowSupportPoint(int point)
	{
		// Nonzero points are appended directly to the FindString(524) text, e.g. 30 gives that
		// text plus "30".
		if(point != 0)
		{
			UILabel label = supportPoint.GetComponent<UILabel>();
			string str = Game.StaticData.Instance.FindString(524);
			label.text = str + point.ToString();
		}
		else
		{
			UILabel label = supportPoint.GetComponent<UILabel>();
			string str = Game.StaticData.Instance.FindString(524);
			label.text = str + "0";
			// For zero the TweenColor is removed and its target colour applied directly, so the
			// label stops animating; a later nonzero call on this object will not bring the tween
			// back.
			TweenColor tc = supportPoint.GetComponent<TweenColor>();
			if(tc != null)
			{
				Color color = tc.to;
				Destroy(tc);
				label.color = color;
			}
			
		}
	}
	
	void ShowCardIcon(int headID)
	{
		UISprite sprite = cardIcon.GetComponent<UISprite>();
		sprite.spriteName = headID.ToString();
	}
	
	void ShowCardElement(Game.eElementType element)
	{
		UISprite sprite = cardElement.GetComponent<UISprite>();
		sprite.spriteName = ElementRelatedData.ElementSpriteName[(int)element];
	}
	
	/// <summary>
	/// Enables the first rankValue star sprites with the element's star name and hides the rest,
	/// e.g. rank 3 with five sprites shows indexes 0 to 2; a rank above the list size shows every
	/// sprite.
	/// </summary>
	void ShowCardRank(int rankValue, Game.eElementType element)
	{
		for(int i=0; i<cardRank.Count; i++)
		{
			UISprite sprite = cardRank[i].GetComponent<UISprite>();
			if(i < rankValue)
			{
				sprite.enabled = true;
				sprite.spriteName = ElementRelatedData.ElementStarName[(int)element];
			}
			else
			{
				sprite.enabled = false;
			}
		}
	}
	
	void ShowCardLV(int lv, int maxLv)
	{
		// At exactly maxLv the max marker is shown and every digit sprite hidden; any other level,
		// including one above maxLv, takes the digit path.
		if(lv == maxLv)
		{
			UISprite sprite = cardLVMax.GetComponent<UISprite>();
			sprite.enabled = true;
			
			for(int i=0; i<cardLV.Count; i++)
			{
				sprite = cardLV[i].GetComponent<UISprite>();
				sprite.enabled = false;
			}
		}
		else
		{
			UISprite sprite = cardLVMax.GetComponent<UISprite>();
			sprite.enabled = false;
			
			// Splits the level into digits, e.g. 37 gives tens 3 and ones 7, and each digit picks
			// one of ten sprite names for cardLV[0] and cardLV[1]; a tens value above 9 matches no
			// case and keeps the old name.
			int LVten = (int)lv / 10;
			int LVone = lv % 10;
			
			sprite = cardLV[0].GetComponent<UISprite>();
			switch(LVten)
			{
			case 0:
				sprite.spriteName = "4-1-p41";
				break;
			case 1:
				sprite.spriteName = "4-1-p32";
				break;
			case 2:
				sprite.spriteName = "4-1-p33";
				break;
			case 3:
				sprite.spriteName = "4-1-p34";
				break;
			case 4:
				sprite.spriteName = "4-1-p35";
				break;
			case 5:
				sprite.spriteName = "4-1-p36";
				break;
			case 6:
				sprite.spriteName = "4-1-p37";
				break;
			case 7:
				sprite.spriteName = "4-1-p38";
				break;
			case 8:
				sprite.spriteName = "4-1-p39";
				break;
			case 9:
				sprite.spriteName = "4-1-p40";
				break;
			}
			
			sprite = cardLV[1].GetComponent<UISprite>();
			switch(LVone)
			{
			case 0:
				sprite.spriteName = "4-1-p41";
				break;
			case 1:
				sprite.spriteName = "4-1-p32";
				break;
			case 2:
				sprite.spriteName = "4-1-p33";
				break;
			case 3:
				sprite.spriteName = "4-1-p34";
				break;
			case 4:
				sprite.spriteName = "4-1-p35";
				break;
			case 5:
				sprite.spriteName = "4-1-p36";
				break;
			case 6:
				sprite.spriteName = "4-1-p37";
				break;
			case 7:
				sprite.spriteName = "4-1-p38";
				break;
			case 8:
				sprite.spriteName = "4-1-p39";
				break;
			case 9:
				sprite.spriteName = "4-1-p40";
				break;
			}	
		}
	}
	
	void OnIconLongPress()
	{
		// DontRequireReceiver lets the target lack the handler without an error; passing this
		// GameObject lets the receiver tell which button fired.
		buttonMsg.target.SendMessage("OnSupportButtonLongPress", this.gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnIconClick()
	{
		buttonMsg.target.SendMessage("OnSupportButtonClick", this.gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
