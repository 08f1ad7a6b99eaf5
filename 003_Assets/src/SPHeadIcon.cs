/*
 * Draws a card head-icon widget: a portrait, an element badge, a row of rank stars, a two-digit
 * level or max marker, an enable overlay, a no-icon placeholder and a background. The public
 * overloads take different sources: an owned Card, a contact card, static CardInfo, or an item
 * icon name. Each overload turns parts on or off by enabling or disabling the UISprite on the
 * linked objects, not by activating the objects. Only the first element type of a card is used.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;
public class SPHeadIcon : MonoBehaviour
{
	public GameObject cardIcon;
	
	public GameObject cardElement;
	
	/// <summary>
	/// One star sprite per slot; the first rank-many are shown.
	/// </summary>
	public List<GameObject> cardRank;
	
	public GameObject cardLVMax;
	
	public GameObject lvLabel;
	
	/// <summary>
	/// Needs at least two entries: the tens digit, then the ones digit.
	/// </summary>
	public List<GameObject> cardLV;
	
	public GameObject background;
	
	public GameObject noIcon;
	
	public GameObject enableSprite;
	
	/// <summary>
	/// Only checked for null, in the sort-rule overload.
	/// </summary>
	public GameObject isFindFriendLevel;
	
	/// <summary>
	/// Set only by ShowCardHeadIcon(CardInfo), ShowCardHeadIcon(CardInfo, CardEnable) and
	/// ShowCardHeadDefaultInfo; other overloads leave the previous value.
	/// </summary>
	private CardInfo m_CardInfo = null;
	public CardInfo CardInfo
	{
		get
		{
			return this.m_CardInfo;
		}
	}
	
	/// <summary>
	/// -1 until an index overload runs; overloads without an index keep the last stored value.
	/// </summary>
	private int m_Index = -1;
	
	void Start ()
	{
	
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public int GetItemIndex()
	{
		return m_Index;
	}
	
	public void ShowCardHeadIcon(Card card)
	{
		HideNoIcon();
		HideEnableSprite();
		ShowCardIcon(card.Info.m_DisplayData.m_HeadID);
		ShowCardElement(card.Info.m_ElementTypes[0]);
		ShowCardRank(card.Info.m_Rank, card.Info.m_ElementTypes[0]);
		ShowCardLV(card.Level, card.Info.m_MaxLevel);
		
		ShowBackground();
	}
	
	public void ShowCardHeadIcon(Card card, int index)
	{
		m_Index = index;
		HideNoIcon();
		HideEnableSprite();
		ShowCardIcon(card.Info.m_DisplayData.m_HeadID);
		ShowCardElement(card.Info.m_ElementTypes[0]);
		ShowCardRank(card.Info.m_Rank, card.Info.m_ElementTypes[0]);
		ShowCardLV(card.Level, card.Info.m_MaxLevel);
		
		ShowBackground();
	}
	
	public void ShowCardHeadIcon(Game.Contact.CContactCardInfo contactCard)
	{
		HideNoIcon();
		HideEnableSprite();
		// Static card data comes from InfoID; the level comes from the contact card.
		CardInfo tmpCardInfo = StaticData.Instance.FindCardInfo(contactCard.InfoID);
		ShowCardIcon(tmpCardInfo.m_DisplayData.m_HeadID);
		ShowCardElement(tmpCardInfo.m_ElementTypes[0]);
		ShowCardRank(tmpCardInfo.m_Rank, tmpCardInfo.m_ElementTypes[0]);
		ShowCardLV(contactCard.Level, tmpCardInfo.m_MaxLevel);
		
		ShowBackground();
	}
	/// <summary>
	/// If ToGameCard returns null, the portrait, element and rank keep whatever was drawn before.
	/// Under an undefined or ByElement rule the level is shown. Under any other rule it is shown
	/// only when isFindFriendLevel is assigned, and hidden otherwise.
	/// </summary>
	public void ShowCardHeadIcon(Game.Contact.CContactCardInfo contactCard, CGameContactManager.SortRule showRule)
	{
		HideNoIcon();
		HideEnableSprite();
		Card tmpCard = contactCard.ToGameCard();
		bool isShowLevel = false;
		if(tmpCard != null)
		{
			ShowCardIcon(tmpCard.Info.m_DisplayData.m_HeadID);
			ShowCardElement(tmpCard.Info.m_ElementTypes[0]);
			ShowCardRank(tmpCard.Info.m_Rank, tmpCard.Info.m_ElementTypes[0]);
			
			if(showRule == CGameContactManager.SortRule.undefined || showRule == CGameContactManager.SortRule.ByElement)
			{
				ShowCardLV(contactCard.Level, tmpCard.Info.m_MaxLevel);
			}
			else
			{
				if(isFindFriendLevel == null)
				{
					isShowLevel = true;
				}
				else
				{
					ShowCardLV(contactCard.Level, tmpCard.Info.m_MaxLevel);
				}
			}
		}
		if(isShowLevel)
		{
			HideCardLV();
		}
		
		ShowBackground();
	}
	public void ShowCardHeadIcon(Game.Contact.CContactCardInfo contactCard, int index)
	{
		m_Index = index;
		HideNoIcon();
		HideEnableSprite();
		CardInfo tmpCardInfo = StaticData.Instance.FindCardInfo(contactCard.InfoID);
		ShowCardIcon(tmpCardInfo.m_DisplayData.m_HeadID);
		ShowCardElement(tmpCardInfo.m_ElementTypes[0]);
		ShowCardRank(tmpCardInfo.m_Rank, tmpCardInfo.m_ElementTypes[0]);
		ShowCardLV(contactCard.Level, tmpCardInfo.m_MaxLevel);
		
		ShowBackground();
	}
	
	
	public void ShowCardHeadIcon(CardInfo cardInfo)
	{
		m_CardInfo = cardInfo;
		HideNoIcon();
		HideEnableSprite();
		ShowCardIcon(cardInfo.m_DisplayData.m_HeadID);
		ShowCardElement(cardInfo.m_ElementTypes[0]);
		ShowCardRank(cardInfo.m_Rank, cardInfo.m_ElementTypes[0]);
		HideCardLV();
		
		ShowBackground();
	}
	/// <summary>
	/// Shows the enable overlay and a fixed level of 1.
	/// </summary>
	public void ShowCardHeadDefaultInfo(CardInfo cardInfo, CardEnable type)
	{
		m_CardInfo = cardInfo;
		HideNoIcon();
		ShowEnableSprite(type);
		ShowCardIcon(cardInfo.m_DisplayData.m_HeadID);
		ShowCardElement(cardInfo.m_ElementTypes[0]);
		ShowCardRank(cardInfo.m_Rank, cardInfo.m_ElementTypes[0]);
		ShowCardLV(1, cardInfo.m_MaxLevel);
		
		ShowBackground();
	}
	public void ShowCardHeadIcon(CardInfo cardInfo, CardEnable type)
	{
		m_CardInfo = cardInfo;
		HideNoIcon();
		ShowEnableSprite(type);
		ShowCardIcon(cardInfo.m_DisplayData.m_HeadID);
		ShowCardElement(cardInfo.m_ElementTypes[0]);
		ShowCardRank(cardInfo.m_Rank, cardInfo.m_ElementTypes[0]);
		HideCardLV();
		
		ShowBackground();
	}
	
	public void HideCardHeadIcon()
	{
		HideNoIcon();
		HideEnableSprite();
		HideCardIcon();
		HideCardElement();
		HideCardLV();
		HideCardRank();
		HideBackground();
	}
	
	/// <summary>
	/// An empty slot: the placeholder and background are shown and every card part is hidden.
	/// </summary>
	public void ShowCardHeadIcon()
	{
		ShowNoIcon();
		HideEnableSprite();
		HideCardIcon();
		HideCardElement();
		HideCardLV();
		HideCardRank();
		
		ShowBackground();
	}
	public void ShowCardHeadIcon(int index)
	{
		m_Index = index;
		ShowNoIcon();
		HideEnableSprite();
		HideCardIcon();
		HideCardElement();
		HideCardLV();
		HideCardRank();
		
		ShowBackground();
	}
	/// <summary>
	/// Named sprite, made pixel perfect, then scaled to 75% in x and y. Its z scale becomes 0
	/// because Scale multiplies z by 0. The element badge always uses the Heal entry. Rank, level
	/// and placeholder are left as they were.
	/// </summary>
	public void ShowAsItem(string itemIconID)
	{
		UISprite tmpSprite = cardIcon.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		tmpSprite.spriteName = itemIconID;
		tmpSprite.MakePixelPerfect();
		Vector3 sizeAdjustScale = tmpSprite.transform.localScale;
		sizeAdjustScale.Scale(new Vector3(0.75f, 0.75f, 0));
		tmpSprite.transform.localScale = sizeAdjustScale;
		tmpSprite = cardElement.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		tmpSprite.spriteName = ElementRelatedData.First_secondIconName[(int)Game.eElementType.Heal];
		ShowBackground();
	}
	
	public void ShowAsItem(Game.CardInfo cardInfo)
	{
		HideNoIcon();
		HideEnableSprite();
		ShowCardIcon(cardInfo.m_DisplayData.m_HeadID);
		UISprite tmpSprite = cardIcon.GetComponent<UISprite>();
		tmpSprite.MakePixelPerfect();
		Vector3 sizeAdjustScale = tmpSprite.transform.localScale;
		sizeAdjustScale.Scale(new Vector3(0.75f, 0.75f, 0));
		tmpSprite.transform.localScale = sizeAdjustScale;
		
		tmpSprite = cardElement.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		tmpSprite.spriteName = ElementRelatedData.First_secondIconName[(int)cardInfo.m_ElementTypes[0]];
		ShowCardRank(cardInfo.m_Rank, cardInfo.m_ElementTypes[0]);
		HideCardLV();
		
		ShowBackground();
	}
	
	private void ShowCardIcon(int headID)
	{
		UISprite tmpSprite = cardIcon.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		// The sprite name is the head ID as a decimal string, so 105 becomes "105".
		tmpSprite.spriteName = headID.ToString();
	}
	
	private void ShowCardElement(Game.eElementType element)
	{
		UISprite tmpSprite = cardElement.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		tmpSprite.spriteName = ElementRelatedData.ElementSpriteName[(int)element];
	}
	
	/// <summary>
	/// Rank 3 with 5 slots shows the first three stars in the element's star sprite and hides two.
	/// A rank at or above the slot count shows every star.
	/// </summary>
	private void ShowCardRank(int rankValue, Game.eElementType element)
	{
		UISprite tmpSprite;
		
		for(int i=0; i<cardRank.Count; ++i)
		{
			tmpSprite = cardRank[i].GetComponent<UISprite>();
			if(i < rankValue)
			{
				tmpSprite.enabled = true;
				tmpSprite.spriteName = ElementRelatedData.ElementStarName[(int)element];
			}
			else
			{
				tmpSprite.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// A level at or above maxLv shows the max marker and hides the digits. Otherwise the level is
	/// split into tens and ones; 47 gives 4 and 7. Below 10 the tens slot still shows, with the
	/// digit-0 sprite. From 100 up, the tens value is 10 or more, no case matches, and that sprite
	/// keeps its previous name.
	/// </summary>
	private void ShowCardLV(int lv, int maxLv)
	{
		UISprite tmpSprite;
		tmpSprite = lvLabel.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		if(lv >= maxLv)
		{
			tmpSprite = cardLVMax.GetComponent<UISprite>();
			tmpSprite.enabled = true;
			for(int i=0; i<cardLV.Count; ++i)
			{
				tmpSprite = cardLV[i].GetComponent<UISprite>();
				tmpSprite.enabled = false;
			}
		}
		else
		{
			tmpSprite = cardLVMax.GetComponent<UISprite>();
			tmpSprite.enabled = false;
			
			int digit1 = lv / 10;
			int digit2 = lv % 10;
			tmpSprite = cardLV[0].GetComponent<UISprite>();
			tmpSprite.enabled = true;
			// Both switches use the same digit-to-sprite mapping.
			switch(digit1)
			{
				case 0:
					tmpSprite.spriteName = "4-1-p41";
				  break;
				case 1:
					tmpSprite.spriteName = "4-1-p32";
				  break;
				case 2:
					tmpSprite.spriteName = "4-1-p33";
				  break;
				case 3:
					tmpSprite.spriteName = "4-1-p34";
				  break;
				case 4:
					tmpSprite.spriteName = "4-1-p35";
				  break;
				case 5:
					tmpSprite.spriteName = "4-1-p36";
				  break;
				case 6:
					tmpSprite.spriteName = "4-1-p37";
				  break;
				case 7:
					tmpSprite.spriteName = "4-1-p38";
				  break;
				case 8:
					tmpSprite.spriteName = "4-1-p39";
				  break;
				case 9:
					tmpSprite.spriteName = "4-1-p40";
				  break;
			}
			tmpSprite = cardLV[1].GetComponent<UISprite>();
			tmpSprite.enabled = true;
			switch(digit2)
			{
				case 0:
					tmpSprite.spriteName = "4-1-p41";
				  break;
				case 1:
					tmpSprite.spriteName = "4-1-p32";
				  break;
				case 2:
					tmpSprite.spriteName = "4-1-p33";
				  break;
				case 3:
					tmpSprite.spriteName = "4-1-p34";
				  break;
				case 4:
					tmpSprite.spriteName = "4-1-p35";
				  break;
				case 5:
					tmpSprite.spriteName = "4-1-p36";
				  break;
				case 6:
					tmpSprite.spriteName = "4-1-p37";
				  break;
				case 7:
					tmpSprite.spriteName = "4-1-p38";
				  break;
				case 8:
					tmpSprite.spriteName = "4-1-p39";
				  break;
				case 9:
					tmpSprite.spriteName = "4-1-p40";
				  break;
			}
		}
	}
	
	private void ShowNoIcon()
	{
		UISprite tmpSprite = noIcon.GetComponent<UISprite>();
		tmpSprite.enabled = true;
	}
	
	private void HideCardIcon()
	{
		UISprite tmpSprite = cardIcon.GetComponent<UISprite>();
		tmpSprite.enabled = false;
	}
	
	private void HideCardElement()
	{
		UISprite tmpSprite = cardElement.GetComponent<UISprite>();
		tmpSprite.enabled = false;
	}
	
	private void HideCardRank()
	{
		UISprite tmpSprite;
		
		for(int i=0; i<cardRank.Count; ++i)
		{
			tmpSprite = cardRank[i].GetComponent<UISprite>();
			tmpSprite.enabled = false;
		}
	}
	
	private void HideCardLV()
	{
		UISprite tmpSprite;
		tmpSprite = lvLabel.GetComponent<UISprite>();
		tmpSprite.enabled = false;
		tmpSprite = cardLVMax.GetComponent<UISprite>();
		tmpSprite.enabled = false;
		tmpSprite = cardLV[0].GetComponent<UISprite>();
		tmpSprite.enabled = false;
		tmpSprite = cardLV[1].GetComponent<UISprite>();
		tmpSprite.enabled = false;
	}
	
	private void HideNoIcon()
	{
		UISprite tmpSprite = noIcon.GetComponent<UISprite>();
		tmpSprite.enabled = false;
	}
	
	/// <summary>
	/// The overlay stays enabled in every case; only its alpha changes: 0 for Normal, 134/255
	/// (about 0.53) for HalfEnable, and 1 for Disable.
	/// </summary>
	private void ShowEnableSprite(CardEnable enableType)
	{
		UISprite tmpSprite = enableSprite.GetComponent<UISprite>();
		tmpSprite.enabled = true;
		switch(enableType)
		{
		case CardEnable.Normal:
			tmpSprite.alpha = 0;
			break;
		case CardEnable.HalfEnable:
			tmpSprite.alpha = 134f / 255f;
			break;
		case CardEnable.Disable:
			tmpSprite.alpha = 1f;
			break;
		}
	}
	
	private void HideEnableSprite()
	{
		UISprite tmpSprite = enableSprite.GetComponent<UISprite>();
		tmpSprite.enabled = false;
	}
	
	private void HideBackground()
	{
		// The background is optional; without one, showing and hiding it do nothing.
		if(background != null)
		{
			UISprite p = background.GetComponent<UISprite>();
			p.enabled = false;
		}
	}
	private void ShowBackground()
	{
		if(background != null)
		{
			UISprite p = background.GetComponent<UISprite>();
			p.enabled = true;
		}
	}
}
