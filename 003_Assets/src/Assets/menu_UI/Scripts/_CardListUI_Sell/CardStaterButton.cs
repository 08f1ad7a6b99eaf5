/*
 * Renders one card slot in an NGUI list: a head icon and element circle, a level or stat number
 * built from digit sprites, rank stars, and marker overlays delegated to the StaterController on
 * Stater. ShowItem fills the slot from a CardItem for an owned card, ShowItemIllustrations fills
 * it from a CardInfo for a catalogue entry, and ShowRemoveButton turns it into an empty remove
 * slot. UpdateItemInfo and UpdateIllustration refresh a slot that is already filled. Each fill
 * path calls HideStater first and then re-enables only the markers that apply, because the show
 * helpers only switch markers on. ShowEnableColor both tints or overlays the slot and toggles
 * clicks on the CardSelectMessage on the same GameObject, so that component must be present.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardStaterButton : MonoBehaviour {

    //common member
    public GameObject head;
    public GameObject circle;
    public GameObject Label;
    public GameObject GroupState;
	public GameObject CardState;
	public GameObject Stater;
    //cardtype member
    public List<GameObject> cardRank;
    public GameObject cardLVMax;
    public GameObject lvLabel;
    public List<GameObject> valueLabel;

    //use for monster illustration
    public GameObject hideSprite;
    public GameObject noSprite;
    public GameObject removeLabel;
    /// <summary>
    /// Set by ShowItemIllustrations and cleared by ShowItem(CardItem); only ShowEnableColor reads
    /// it, and only when hideSprite is assigned, to deactivate or reactivate the head object.
    /// </summary>
    private bool inIllustrarion = false;
    //========================================
    private int m_listIndex;
    /// <summary>
    /// Owned-card data behind the slot; every owned-card path and UpdateItemInfo dereference it, so
    /// a ShowItem call must come before UpdateItemInfo.
    /// </summary>
    private CardItem m_cardItem;
    public CardItem ItemInfo
    {
        get
        {
            return m_cardItem;
        }
        set
        {
            m_cardItem = value;
        }
    }
    //========================================
    private Game.CardInfo m_CardInfo;
    public Game.CardInfo ItemCardInfo
    {
        get
        {
            return m_CardInfo;
        }
        set
        {
            m_CardInfo = value;
        }
    }
    //========================================
    // Use this for initialization
    void Start()
    {
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /////////////////////////////////////////////////
    // actual function
    /////////////////////////////////////////////////
    //========================================
    private void ShowIcon(int headID, Game.eElementType element)
    {
        // When either reference is missing nothing happens, and the head and circle keep their
        // previous sprites and active state.
        if (head != null && circle != null)
        {
            UISprite iconHead = head.GetComponent<UISprite>();
            // -1 means no portrait: the head sprite component is disabled while its object stays
            // active, which ShowRemoveButton relies on.
            if (headID != -1)
            {
                iconHead.enabled = true;
                iconHead.spriteName = headID.ToString();
            }
            else
                iconHead.enabled = false;

            UISprite iconCircle = circle.GetComponent<UISprite>();
            // The element enum value indexes ElementSpriteName directly, so the table needs an
            // entry for every element passed in; None falls back to a fixed circle sprite.
            if (element != Game.eElementType.None)
            {
                iconCircle.spriteName = ElementRelatedData.ElementSpriteName[(int)element];
            }
            else
            {
                iconCircle.spriteName = "6_0208_p2";
            }



            // Re-activates both objects, undoing HideIcon and a head that ShowEnableColor's
            // illustration Disable case deactivated.
            NGUITools.SetActive(head, true);
            NGUITools.SetActive(circle, true);

        }
    }

    //show label level or phase
    private void ShowValueLabel(int attribute)
    {
        // Draws the number from CardLabelNum with one sprite per digit. Sort types Elements, LV,
        // Valuable, TypeEnd and Materials are level modes: the LV title shows, and at max level
        // the MAX sprite replaces all digits. Any other sort type shows the bare number with no LV
        // title or MAX. showLV true means the digit loop is skipped.
        bool showLV = false;
        if (m_cardItem.sortType != SortType.Elements && m_cardItem.sortType != SortType.LV && m_cardItem.sortType != SortType.Valuable && m_cardItem.sortType != SortType.TypeEnd && m_cardItem.sortType != SortType.Materials)
        {
            //title
            UISprite tempSprite = lvLabel.GetComponent<UISprite>();
            UISprite tempMAX    = cardLVMax.GetComponent<UISprite>();
            UISprite noSprite   = this.noSprite.GetComponent<UISprite>();
	        tempSprite.enabled = false;			
            tempMAX.enabled = false;
            noSprite.enabled = false;
        }
        else
        {
            //title
            UISprite tempSprite = lvLabel.GetComponent<UISprite>();
            tempSprite.enabled = true;

            UISprite noSprite = this.noSprite.GetComponent<UISprite>();
            noSprite.enabled = false;

            // Below max only MAX is hidden and digits are drawn; e.g. level 12 of max 50 shows the
            // LV title with digits 1 and 2.
            if (m_cardItem.card.Level < m_cardItem.card.Info.m_MaxLevel)
            {
                UISprite tempMAX = cardLVMax.GetComponent<UISprite>();
                tempMAX.enabled = false;
            }
            else
            {
                UISprite tempMAX = cardLVMax.GetComponent<UISprite>();
                tempMAX.enabled = true;

				for (int i = 0; i < valueLabel.Count; ++i) {
					tempMAX = valueLabel[i].GetComponent<UISprite>();
					tempMAX.enabled = false;
				}

                // The digits were already disabled just above, so at max level only the LV title
                // and MAX stay visible.
                showLV = true;
            }
        }

        //number
        if (!showLV)
        {
            int number = attribute;
            // valueLabel[0] takes the ones digit, [1] the tens and so on: 57 on three labels sets
            // [0] to the 7 sprite, [1] to the 5 sprite and disables [2]. Inner zeros still draw
            // (105 shows 1, 0, 5), digits beyond the label count are dropped (1234 on two labels
            // shows 34), and 0 or a negative value disables every label.
            for (int i = 0; i < valueLabel.Count; ++i)
            {
                UISprite sprite = valueLabel[i].GetComponent<UISprite>();
                if (number > 0)
                {
                    sprite.enabled = true;
                    int digit = number % 10;
                    // Maps each decimal digit to its sprite name; ShowIllustrationValueLabel
                    // repeats the same table, so both must change together.
                    switch (digit)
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

                    number = number / 10;
                }
                else
                {
                    sprite.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Illustration form of the number: the LV title and MAX are hidden, the noSprite title is
    /// shown, and the picture number is drawn with the same digit rules as ShowValueLabel.
    /// </summary>
    private void ShowIllustrationValueLabel(int attribute)
    {
        //title
        UISprite tempSprite = lvLabel.GetComponent<UISprite>();		
        UISprite tempMAX	= cardLVMax.GetComponent<UISprite>();
        UISprite noSprite	= this.noSprite.GetComponent<UISprite>();
        tempSprite.enabled = false;

        noSprite.enabled = true;

        tempMAX.enabled = false;

        //number
        int number = attribute;
        for (int i = 0; i < valueLabel.Count; ++i)
        {
            UISprite sprite = valueLabel[i].GetComponent<UISprite>();
            if (number > 0)
            {
                sprite.enabled = true;
                int digit = number % 10;
                switch (digit)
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

                number = number / 10;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }
    /// <summary>
    /// Hides MAX, the LV title and only the first two digit sprites; valueLabel needs at least two
    /// entries or the index throws, and any further digits stay as they were.
    /// </summary>
    private void HideLVLabel()
    {
        UISprite attribute = cardLVMax.GetComponent<UISprite>();
        attribute.enabled = false;

        attribute = lvLabel.GetComponent<UISprite>();
        attribute.enabled = false;
        attribute = valueLabel[0].GetComponent<UISprite>();
        attribute.enabled = false;
        attribute = valueLabel[1].GetComponent<UISprite>();
        attribute.enabled = false;
    }
    //========================================
    //========================================
    private void ShowLabel(string str)
    {
        // Activates the label object before writing, so a label hidden by HideLabel shows again;
        // null text becomes empty.
        NGUITools.SetActive(Label, true);
        if (str == null)
            str = string.Empty;

        UILabel label = Label.GetComponent<UILabel>();
        label.text = str;
    }

    private void ShowButton(string str)
    {
        // The button text is the same UILabel that ShowLabel writes.
        ShowLabel(str);
    }
    //========================================
    //========================================
    private void HideIcon()
    {
        NGUITools.SetActive(head, false);
        NGUITools.SetActive(circle, false);
    }
    private void HideLabel()
    {
        NGUITools.SetActive(Label, false);
    }
    private void HideButton()
    {
        // Deactivates the head, circle and Label objects; ShowIcon and ShowLabel are what
        // re-activate them.
        HideIcon();
        HideLabel();
    }
    //========================================
    public void ShowItem(object item_object)
    {
        // Direct cast: an argument that is not a CardItem throws InvalidCastException before
        // anything on screen changes.
        m_cardItem = (CardItem)item_object;
        // The name is "<index>_<ID>" for index 0 and above, e.g. index 3 and ID "A7" give "3_A7";
        // a negative index leaves the bare ID.
        gameObject.name = m_listIndex > -1 ? m_listIndex.ToString() + "_" + m_cardItem.card.ID : m_cardItem.card.ID;
        // Clears every marker first because ShowCardState and the valuable step below can only
        // switch markers on.
        HideStater();
        // m_ElementTypes[0] needs at least one element; the first element alone picks the circle
        // and star sprites on every path.
        ShowIcon(m_cardItem.card.Info.m_DisplayData.m_HeadID, m_cardItem.card.Info.m_ElementTypes[0]);
        // This path writes "LV" plus the level into the text label and leaves the digit sprites
        // and rank stars untouched.
        ShowLabel("LV" + m_cardItem.card.Level);
        // Uses the stored cardState as is, unlike ShowItem(CardItem), which derives the New marker
        // from NewGot.
        ShowCardState(m_cardItem.cardState);
        ShowGroupState(m_cardItem.groupState);
        ShowEnableColor(m_cardItem.cardEnable);

        //show stater
        if (m_cardItem.Valuable)
	    {
            // Sent by name with DontRequireReceiver, so if no component on Stater handles ShowIcon
            // nothing happens and no error is raised.
            ShowStaterIcon();
		}
    }
    public void ShowItem(CardItem itemInfo)
    {
        m_cardItem = itemInfo;
        HideStater();
        ShowIcon(m_cardItem.card.Info.m_DisplayData.m_HeadID, m_cardItem.card.Info.m_ElementTypes[0]);
        // The number depends on sortType through CardLabelNum; ShowValueLabel decides whether it
        // gets the LV title.
        ShowValueLabel(CardLabelNum());
        // New shows only for a newly obtained card that is neither grouped nor valuable, e.g.
        // NewGot true with groupState true leaves it hidden. ShowCardState(false) only skips
        // showing; HideStater above did the hiding.
        if (m_cardItem.card.NewGot == true && m_cardItem.groupState == false && m_cardItem.Valuable == false)
        {
            ShowCardState(true);
        }
        else
        {
            ShowCardState(false);
        }
        ShowGroupState(m_cardItem.groupState);
        ShowEnableColor(m_cardItem.cardEnable);
        // itemInfo and m_cardItem are the same object here, so rank and element come from one
        // card.
        ShowCardRank(itemInfo.card.Info.m_Rank, m_cardItem.card.Info.m_ElementTypes[0]);
		// Hides the remove caption that ShowRemoveButton may have enabled on this reused slot.
		removeLabel.GetComponent<UILabel>().enabled = false;
        // Cleared only after ShowEnableColor above, which therefore still sees the value left by
        // the previous content.
        inIllustrarion = false;

        //show stater
        if (m_cardItem.Valuable)
        {
            // GetComponent is dereferenced, so Stater needs a StaterController. Without a valuable
            // icon assigned it falls back to the SendMessage icon; otherwise the valuable marker
            // is shown and New is hidden.
            if (Stater.GetComponent<StaterController>().valueableIcon == null)
            {
                ShowStaterIcon();
            }
            else
            {
                ShowValueableIcon();
            }

        }

    }

    public void ShowItemIllustrations(Game.CardInfo cardInfo, bool cardRecord)
    {
        m_CardInfo = cardInfo;
        HideStater();
        ShowIcon(cardInfo.m_DisplayData.m_HeadID, cardInfo.m_ElementTypes[0]);
        ShowIllustrationValueLabel(cardInfo.m_PicNumber);
        // Set before ShowEnableColor so that, when hideSprite is used, an unrecorded entry
        // deactivates its head and a recorded one re-activates it.
        inIllustrarion = true;
        ShowCardState(false);
        ShowGroupState(false);
        // cardRecord false greys or covers the slot and turns off click; true shows it normally.
        ShowEnableColor(cardRecord ? CardEnable.Normal : CardEnable.Disable);

        CardSelectMessage touchMessage = gameObject.GetComponent<CardSelectMessage>();
        // Press handling follows cardRecord here, separately from click handling, which
        // ShowEnableColor sets.
        if (cardRecord == false)
	    {
        	touchMessage.EnablePressFunction(false);
	    }
        else
	    {
        	touchMessage.EnablePressFunction(true);
	    }

        ShowCardRank(cardInfo.m_Rank, cardInfo.m_ElementTypes[0]);
		removeLabel.GetComponent<UILabel>().enabled = false;
    }

	public void ShowRemoveButton()
	{
        // -1 disables the head sprite and None selects the fallback circle sprite, leaving an
        // empty frame.
        ShowIcon(-1, Game.eElementType.None);
        // Clears stars, MAX, LV title, digits and noSprite so nothing from the previous card shows
        // under the remove caption.
        HideAllCardItem();
        ShowCardState(false);
        ShowGroupState(false);
        HideStater();
        ShowEnableColor(CardEnable.Normal);
		removeLabel.GetComponent<UILabel>().enabled = true;
		removeLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(417);
	}

    /// <summary>
    /// Refreshes an illustration slot after its record state changes; unlike ShowItemIllustrations
    /// it leaves press handling, digits and stars alone.
    /// </summary>
    public void UpdateIllustration(bool cardRecord)
    {
        ShowCardState(false);
        ShowGroupState(false);
        ShowEnableColor(cardRecord ? CardEnable.Normal : CardEnable.Disable);
        HideStater();
    }
    public void UpdateIllustration()
    {
        // Clears markers only; enable colour and click state stay as last set.
        ShowCardState(false);
        ShowGroupState(false);
        HideStater();
    }

    //========================================
    //========================================
    public void UpdateItemInfo()
    {
        // Redraws from the stored m_cardItem, e.g. after its flags or sortType change. It shows
        // cardState directly instead of deriving New from NewGot, and leaves the icon and object
        // name unchanged.
        ShowValueLabel(CardLabelNum());
        HideStater();
        ShowCardState(m_cardItem.cardState);
        ShowGroupState(m_cardItem.groupState);
        ShowEnableColor(m_cardItem.cardEnable);
        ShowCardRank(m_cardItem.card.Info.m_Rank, m_cardItem.card.Info.m_ElementTypes[0]);

        if (m_cardItem.Valuable)
        {
            if (Stater.GetComponent<StaterController>().valueableIcon == null)
            {
                ShowStaterIcon();
            }
            else
            {
                ShowValueableIcon();
            }

        }
    }

    //========================================
    private void ShowEmptyItem()
    {
        ResetItem();
    }
    //========================================
    //========================================
    private void ResetItem()
    {
        // The name becomes "<index>_" with no card ID and the text label is emptied; icons and
        // markers keep their state.
        gameObject.name = (m_listIndex).ToString() + "_";
        ShowLabel(string.Empty);
    }
    private void SetListIndex(int index)
    {
        m_listIndex = index;
    }
	//========================================
	private void ShowCardState(bool state)
	{
		// Only switches the New marker on; false does nothing, so callers hide it beforehand
		// through HideStater. A missing StaterController is tolerated here.
		StaterController controller = Stater.GetComponent<StaterController>();
		if (controller != null && state == true)
		{
			controller.ShowStater (StaterType.New, string.Empty);
		}
	}
	//========================================
	private void ShowGroupState(bool state)
	{
        // GroupState may be a sprite or a plain object: with a UISprite only the sprite is
        // toggled, otherwise the whole object is activated or deactivated.
        if (GroupState != null)
	    {
        	if (GroupState.GetComponent<UISprite>() != null)
            {
                UISprite GroupStateIcon = GroupState.GetComponent<UISprite>();
                if (state)
                {
                    GroupStateIcon.enabled = true;
                }
                else
                {
                    GroupStateIcon.enabled = false;
                }
            }
            else
	        {
                NGUITools.SetActive(GroupState, state);
	        }
	    }
	}
	//========================================
	private void ShowStaterLabel(string labelInfo)
	{
        // SendMessage fallbacks for a Stater without a usable StaterController;
        // DontRequireReceiver means no error when nothing answers.
        Stater.SendMessage("ShowLabel", labelInfo, SendMessageOptions.DontRequireReceiver);
	}
	private void ShowStaterIcon()
	{
        Stater.SendMessage("ShowIcon", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	public void ShowStater(string labelInfo)
	{
        // With a controller the counter icon and label show labelInfo; otherwise the same is
        // attempted through SendMessage.
        if (Stater.GetComponent<StaterController>() != null)
	    {
	        Stater.GetComponent<StaterController>().ShowStater(StaterType.Count, labelInfo);
	    }
		else
		{
            //show stater in case there is no stater controller
			ShowStaterLabel(labelInfo);
			ShowStaterIcon();
		}
	}
	public void HideStater()
	{
        // An assigned newIcon selects the controller path; GetComponent must still find a
        // StaterController, or this throws before the fallback is reached.
        if (Stater.GetComponent<StaterController>().newIcon != null)
	    {
        	Stater.GetComponent<StaterController>().HideAllStater();
	    }
		else
		{
			Stater.SendMessage("HideLabel", gameObject, SendMessageOptions.DontRequireReceiver );
			Stater.SendMessage("HideIcon", gameObject, SendMessageOptions.DontRequireReceiver );
		}
	}
	public void HideCounterStater()
	{
        // Hides only the counter icon and label, and does nothing when the controller has no
        // newIcon.
        if (Stater.GetComponent<StaterController>().newIcon != null)
        {
            Stater.GetComponent<StaterController>().HideCounterStater();
        }
	}
	//========================================
	private void ShowEnableColor(CardEnable enableType)
	{
        // Two presentations: without hideSprite the head and circle are tinted; with it an overlay
        // sprite's alpha marks the state. Both set click handling on CardSelectMessage.
        if (hideSprite == null)
	    {
            UISprite headSprite = head.GetComponent<UISprite>();
            UISprite circleSprite = circle.GetComponent<UISprite>();

            CardSelectMessage touchMessage = gameObject.GetComponent<CardSelectMessage>();
            switch (enableType)
            {
                case CardEnable.Normal:
                    headSprite.color = Color.white;
                    circleSprite.color = Color.white;
                    touchMessage.EnableClickFunction(true);
                    break;
                // In tint mode HalfEnable turns clicks off like Disable; in overlay mode below
                // HalfEnable keeps clicks on.
                case CardEnable.HalfEnable:
                    headSprite.color = Color.gray;
                    circleSprite.color = Color.gray;
                    touchMessage.EnableClickFunction(false);
                    break;
                case CardEnable.Disable:
                    // Disable tints to 20 percent grey, darker than HalfEnable's Color.gray.
                    headSprite.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                    circleSprite.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                    touchMessage.EnableClickFunction(false);
                    break;
            }
	    }
	    else
	    {
            UISprite enableSprite = hideSprite.GetComponent<UISprite>();
            
            CardSelectMessage touchMessage = gameObject.GetComponent<CardSelectMessage>();
            switch (enableType)
            {
                case CardEnable.Normal:
                    enableSprite.alpha = 0.0f;
                    // Only illustration slots re-activate the head here, pairing with the Disable
                    // case that deactivates it.
                    if (inIllustrarion == true)
                    {
                        head.SetActive(true);
                    }
                    touchMessage.EnableClickFunction(true);
                    break;
                case CardEnable.HalfEnable:
                    // Partial overlay; clicks stay enabled.
                    enableSprite.alpha = 0.3f;
                    touchMessage.EnableClickFunction(true);
                    break;
                case CardEnable.Disable:
                    enableSprite.alpha = 1.0f;
                    if (inIllustrarion == true)
                    {
                        // Deactivates the whole head object, not only its sprite; ShowIcon or the
                        // Normal case brings it back.
                        UISprite headSprite = head.GetComponent<UISprite>();
                        headSprite.gameObject.SetActive(false);
                    }
                    touchMessage.EnableClickFunction(false);
                    break;
            }
	    }
	}
	//========================================
    public void ShowValueableIcon()
    {
        // Needs a StaterController with valueableIcon and newIcon assigned; New is hidden so a
        // valuable card never shows both markers.
        Stater.GetComponent<StaterController>().ShowStater(StaterType.Valueable, string.Empty);
        Stater.GetComponent<StaterController>().HideNewStater();

    }
    //========================================
    //get text within all sort type
    //========================================
    private string CardLabelText()
    {
        // Text form of CardLabelNum: Attack, Heal and HP give the bare stat, every other sort type
        // "LV" plus the level, e.g. level 7 gives "LV7".
        string text = string.Empty;

        switch (m_cardItem.sortType)
        {
            case SortType.Attack:
                {
                    int value = m_cardItem.card.GetAttackValue();
                    text = value.ToString();
                }
                break;                      
            case SortType.Elements:         
                {                           
                    text = "LV" + m_cardItem.card.Level.ToString();
                }
                break;                      
            case SortType.Heal:             
                {                           
                    int value = m_cardItem.card.GetHPRecovery();
                    text = value.ToString();
                }
                break;                      
            case SortType.HP:               
                {                           
                    int value = m_cardItem.card.GetHealthPoint();
                    text = value.ToString();
                }
                break;                      
            case SortType.LV:               
                {                           
                    text = "LV" + m_cardItem.card.Level.ToString();
                }
                break;                      
            case SortType.Valuable:         
                {                           
                    text = "LV" + m_cardItem.card.Level.ToString();
                }
                break;
            default:
                {
                    text = "LV" + m_cardItem.card.Level.ToString();
                }
                break;
        }
        
        return text;
    }

    private int CardLabelNum()
    {
        // Number passed to ShowValueLabel: attack, HP recovery or health point for those sort
        // types, the card level for all others. E.g. sortType HP with 1520 health gives 1520,
        // drawn without the LV title.
        int textNumber = 0;

        switch (m_cardItem.sortType)
        {
            case SortType.Attack:
                {
                    textNumber = m_cardItem.card.GetAttackValue();
                }
                break;
            case SortType.Elements:
                {
                    textNumber = m_cardItem.card.Level;
                }
                break;
            case SortType.Heal:
                {
                    textNumber = m_cardItem.card.GetHPRecovery();
                }
                break;
            case SortType.HP:
                {
                    textNumber = m_cardItem.card.GetHealthPoint();
                }
                break;
            case SortType.LV:
                {
                    textNumber = m_cardItem.card.Level;
                }
                break;
            case SortType.Valuable:
                {
                    textNumber = m_cardItem.card.Level;
                }
                break;
            case SortType.NewCard:
                {
                    textNumber = m_cardItem.card.Level;
                }
                break;
            default:
                {
                    textNumber = m_cardItem.card.Level;
                }
                break;
        }

        return textNumber;
    }

    //========================================
    private void ShowCardRank(int rankValue, Game.eElementType element)
    {
        // Enables the first rankValue stars with the element's star sprite and disables the rest:
        // rank 3 on five stars lights [0] to [2]. A rank above the list size lights all of them; 0
        // or less lights none.
        for (int i = 0; i < cardRank.Count; ++i)
        {
            UISprite sprite = cardRank[i].GetComponent<UISprite>();
            if (i < rankValue)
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
	//========================================
	//========================================
	private void HideAllCardItem()
	{
        // Hides every stat sprite by disabling components rather than deactivating objects, so
        // later Show calls only need to re-enable them.
        foreach (var item in cardRank)
        {
            UISprite sprite = item.GetComponent<UISprite>();
            sprite.enabled = false;            
        }
		UISprite cardLV = cardLVMax.GetComponent<UISprite>();
		cardLV.enabled = false;

		cardLV = lvLabel.GetComponent<UISprite>();
        cardLV.enabled = false;
        foreach (var item in valueLabel)
        {
            UISprite sprite = item.GetComponent<UISprite>();
            sprite.enabled = false;
        }
		UISprite noBg = noSprite.GetComponent<UISprite>();
		noBg.enabled = false;
	}
}
