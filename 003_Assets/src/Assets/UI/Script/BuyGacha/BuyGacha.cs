/*
 * Drives a gacha purchase page. ShowBuyGacha fills the title, balance, button and coin visuals for
 * one GachaType and its two prices. The buy handlers then check card space and the matching
 * balance before handing the type and a count of 1 or 10 to the BuyGachaFunction callback. When
 * the balance falls short, a message box built from string templates appears instead, and the gold
 * and GR variants offer a way to get more. ShowGachaCaton then either plays a carton animation
 * through CGachaCartonManager, whose click and finish callbacks route back here, or fires the
 * purchase callback directly and leaves. The page's GameObject is destroyed when the carton
 * finishes, after a back, buy-gold or leave exit animation, or when the object is disabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game;

public class BuyGacha : MonoBehaviour {

	public delegate void GachaCartonEvent();
	public delegate void OnBack();
	public delegate void OnBuyGacha(GachaType type, int gachaCount);
    public delegate void BuyGoldEvent();
    public delegate void CardSpaceEvent();
    /// <summary>
    /// Holds the card-detail panel opened from the photo show. Unity's overloaded null check treats
    /// it as null again once that panel is destroyed, which lets ShowCardInforation open a new one.
    /// </summary>
    private GameObject m_CardInforItem;

    public GameObject titleLabel;
    public GameObject titleShdow;
    public GameObject valueLabel;
    public GameObject oneCardBtnLabel;
    public GameObject multicardBtnLabel;
    public GameObject cardShowSprite;
    public GameObject uiMsgBoxRef;
    public GameObject showCardPhoto;
    public List<GameObject> coinSprites;
    public ObjectStringManager stringManager;

    /// <summary>
    /// Set by ShowBuyGacha and read by every label, price check and message method, so ShowBuyGacha
    /// must run before any of them.
    /// </summary>
    private GachaType m_Type;
    public OnBack BackFunction;
    public OnBuyGacha BuyGachaFunction;
    public GameObject MainUI;
    public GameObject backBtn;
    public GameObject GachaCartonCreator;
    public GameObject cardSpaceNotEnoughRef;

    /// <summary>
    /// Turned off by ShowBuyGacha and enabled from ShowGachaCaton while the carton animation runs.
    /// </summary>
    public BoxCollider clickPriventerTop;
    public BoxCollider clickPriventerDown;

    public GameObject cardInforationRef;

    public GachaCartonEvent OnCartonFinishPlay;
    public BuyGoldEvent OnBuyGold;
    public CardSpaceEvent OnCardSpaceNotEnough;
    public UIAnimationControler uiAnimControler;

    /// <summary>
    /// Prices for the single and ten-card buys, shown on the buttons and compared against the
    /// balance by IsBuyGachaAccept.
    /// </summary>
    private int m_OneCharge;
    private int m_MultiCharge;

    /// <summary>
    /// Re-entry guard for the buy buttons. A click clears it, and it is set back only when the
    /// purchase is refused, so after an accepted buy further clicks do nothing.
    /// </summary>
    private bool m_ClickState = true;
    /// <summary>
    /// Count passed to BuyGachaFunction: 1 or 10, depending on which button was used last.
    /// ShowGachaCaton reuses it when no carton manager exists.
    /// </summary>
    private int storedGachaCount = 1;

	// Use this for initialization
	void Start () {
	
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Records the prices and type before the Show* helpers run, because they read m_Type,
    /// m_OneCharge and m_MultiCharge.
    /// </summary>
    public void ShowBuyGacha(GachaType type, int oneCharge, int multiCharge)
    {
        // The back handler is passed by name as a string, which has to match the OnBackClick
        // method below.
        UISceneManager.Instance.SetBackPage(this.gameObject, "OnBackClick");
        stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);

        m_OneCharge = oneCharge;
        m_MultiCharge = multiCharge;

        m_Type = type;

        ShowTitleLabel();
        ShowValueLabel();
        ShowButtonLabel();
        ShowGachaCoin();
        clickPriventerTop.enabled = false;
        clickPriventerDown.enabled = false;

        // Without a photo object the method returns early and the card-detail hook in the last two
        // lines is never wired. Friend sets photo type 2, every other type 3.
        if (showCardPhoto != null)
        {
            if (type == GachaType.Friend)
                showCardPhoto.GetComponent<ShowPhotoManager>().photoType = 2;
            else
                showCardPhoto.GetComponent<ShowPhotoManager>().photoType = 3;
        }
        else
        {
            return;
        }

        showCardPhoto.GetComponent<ShowPhotoManager>().OnPhotoShowClick = ShowCardInforation;
        showCardPhoto.GetComponent<ShowPhotoManager>().StartPhotoShow();
    }

    /// <summary>
    /// Every sprite in coinSprites gets the same icon for the current type; an unlisted type hides
    /// the sprite component instead.
    /// </summary>
    private void ShowGachaCoin()
    {
        foreach (GameObject coinObj in coinSprites)
        {
            UISprite spriteComponent = coinObj.GetComponent<UISprite>();

            switch (m_Type)
            {
                case GachaType.Friend:
                    spriteComponent.spriteName = "900731";
                    break;
                case GachaType.Gold:
                    spriteComponent.spriteName = "900711";
                    break;
                case GachaType.GR:
                    spriteComponent.spriteName = "900741";
                    break;
                default:
                    spriteComponent.enabled = false;
                    break;
            }
        }
    }

    /// <summary>
    /// The label and its shadow copy get the same text; an unlisted type leaves both empty.
    /// </summary>
    private void ShowTitleLabel()
    {
        string titleText = string.Empty;

        if (m_Type == GachaType.Friend)
        {
            titleText = StaticData.Instance.FindString(633);
        }
        else if (m_Type == GachaType.Gold)
        {
            titleText = StaticData.Instance.FindString(634);
        }
        else if (m_Type == GachaType.GR)
        {
            titleText = StaticData.Instance.FindString(649);
        }

        UILabel titlelabel = titleLabel.GetComponent<UILabel>();
        titlelabel.text = titleText;

        titlelabel = titleShdow.GetComponent<UILabel>();
        titlelabel.text = titleText;
    }

    /// <summary>
    /// Each template's &lt;$t&gt; markers become underscores, and the text is split on them so the
    /// pieces around each marker can be joined with live numbers.
    /// </summary>
    private void ShowValueLabel()
    {
        string labelText = string.Empty;

        UILabel lableComponent = valueLabel.GetComponent<UILabel>();;

        if (m_Type == GachaType.Friend)
        {
            labelText = StaticData.Instance.FindString(646);
            int maxValue = 0;
            int currentValue = 0;
            StaticData.Instance.GetMaxFriendshipValue(ref maxValue);
            currentValue = UIPlayerManager.Instance.SelfData.FriendshipValue;

            // A template like "A<$t>B" yields "A_B", pieces ["A","B"], and the label "A" + current
            // + "B" + max, e.g. A30B100. At least one marker is needed or textItem[1] throws.
            labelText = labelText.Replace("<$t>", "_");

            string[] textItem = labelText.Split('_');
            labelText = textItem[0] + currentValue.ToString() + textItem[1] + maxValue.ToString();

            // Red marks a balance at or above the maximum, e.g. 100 of 100.
            if (currentValue >= maxValue)
                lableComponent.color = Color.red;
        }
        else if (m_Type == GachaType.Gold)
        {
            labelText = StaticData.Instance.FindString(647);
            labelText = labelText.Replace("<$t>", "_");

            string[] textItem = labelText.Split('_');
                        
            // Only the piece before the first marker is kept, followed by the gold balance; text
            // after the marker is dropped.
            labelText = textItem[0] + UIPlayerManager.Instance.SelfData.GoldCoin.ToString();
        }
        else if (m_Type == GachaType.GR)
        {
            labelText = StaticData.Instance.FindString(648);
            labelText = labelText.Replace("<$t>", "_");

            string[] textItem = labelText.Split('_');

            labelText = textItem[0] + UIPlayerManager.Instance.SelfData.CatCoin.ToString();
        }

        lableComponent.text = labelText;
    }

    /// <summary>
    /// Friend and GR build both buttons from one three-piece template, inserting the card count and
    /// price. Gold instead fills a separate template for the ten-card button with the multi price.
    /// </summary>
    private void ShowButtonLabel()
    {
        string oneCardLabel = string.Empty;
        string multiCardLabel = string.Empty;

        if (m_Type == GachaType.Friend)
        {
            string strLabel = StaticData.Instance.FindString(635);
            strLabel = strLabel.Replace("<$t>", "_");
            string[] textItem = strLabel.Split('_');

            // For "X<$t>Y<$t>Z" and a one-card price of 5, this gives "X1Y5Z". The template needs
            // two markers, else textItem[2] throws.
            oneCardLabel = textItem[0] + "1" + textItem[1] + m_OneCharge + textItem[2];
            multiCardLabel = textItem[0] + "10" + textItem[1] + m_MultiCharge + textItem[2];
        }
        else if (m_Type == GachaType.Gold)
        {
            string strLabel = StaticData.Instance.FindString(645);
            strLabel = strLabel.Replace("<$t>", "_");
            string[] textItem = strLabel.Split('_');

            string multiCardCost = StaticData.Instance.FindString(654);
            multiCardCost = multiCardCost.Replace("<$t>", m_MultiCharge.ToString());

            oneCardLabel = textItem[0] + "1" + textItem[1] + m_OneCharge + textItem[2];
            multiCardLabel = multiCardCost;
        }
        else if (m_Type == GachaType.GR)
        {
            string strLabel = StaticData.Instance.FindString(650);
            strLabel = strLabel.Replace("<$t>", "_");
            string[] textItem = strLabel.Split('_');

            oneCardLabel = textItem[0] + "1" + textItem[1] + m_OneCharge + textItem[2];
            multiCardLabel = textItem[0] + "10" + textItem[1] + m_MultiCharge + textItem[2];
        }

        UILabel lableComponent = oneCardBtnLabel.GetComponent<UILabel>();
        lableComponent.text = oneCardLabel;

        // The ten-card button label is optional and skipped when not assigned.
        if (multicardBtnLabel != null)
        {
            lableComponent = multicardBtnLabel.GetComponent<UILabel>();
            lableComponent.text = multiCardLabel;
        }
    }

    /// <summary>
    /// Compares the price against the balance for the current type; an unlisted type is always
    /// accepted.
    /// </summary>
    private bool IsBuyGachaAccept(int charge)
    {
        bool accept = true;

        if (m_Type == GachaType.Friend)
            accept = UIPlayerManager.Instance.SelfData.FriendshipValue >= charge;
        else if (m_Type == GachaType.Gold)
            accept = UIPlayerManager.Instance.SelfData.GoldCoin >= charge;
        else if (m_Type == GachaType.GR)
            accept = UIPlayerManager.Instance.SelfData.CatCoin >= charge;

        return accept;
    }
    /// <summary>
    /// Single-card buy. The capacity check passes when MaxCardCapacity is at least the current card
    /// count: with a capacity of 50, a count of 50 proceeds while 51 cards invokes
    /// OnCardSpaceNotEnough.
    /// </summary>
    private void OnBuyOneGacha()
    {
        if (m_ClickState)
        {
            m_ClickState = false;

            if (UIPlayerManager.Instance.SelfData.MaxCardCapacity >= UIPlayerManager.Instance.CardList.Count)
            {
                if (IsBuyGachaAccept(m_OneCharge))
                {
                    CGachaCartonManager gachaCartonManager = GachaCartonCreator.GetComponent<CGachaCartonManager>();

                    // Set before OnProcessBuyGachaFunction, which reads it.
                    storedGachaCount = 1;

                    // The purchase callback fires only when the carton creator carries a
                    // CGachaCartonManager; otherwise the click is used up with no further action.
                    if (gachaCartonManager != null)
                    {
                        OnProcessBuyGachaFunction();
                        // For a new player without tutorial record (3, 1), that step is recorded
                        // and closed, then the (3, 2) teaching screen is started if it isn't
                        // recorded yet.
                        if (UIPlayerManager.Instance.NewPlayer &&
                            !NewPlayerTeaching.Instance.CheckTeachingRecord(3, 1))
                        {
                            NewPlayerTeaching.Instance.RecordTeachingPart(3, 1);
                            NewPlayerTeaching.Instance.DestoryCurrentTeaching();

                            if (UIPlayerManager.Instance.NewPlayer &&
                                !NewPlayerTeaching.Instance.CheckTeachingRecord(3, 2))
                            {
                                GameObject teach = NewPlayerTeaching.Instance.CreatTeachingScreen(UIManager.Instance.teachingScreenPanel, 3, 2);
                                BuyGachaTeaching teaching = teach.GetComponent<BuyGachaTeaching>();
                                teaching.StartTeaching();
                            }
                        }
                    }
                }
                else
                {
                    if (m_Type == GachaType.Friend)
                    {
                        ShowFSValueNotEnoughMessage(true);
                    }
                    else if (m_Type == GachaType.Gold)
                    {
                        ShowGoldNotEnoughMessage(true);

                    }
                    else
                    {
                        ShowGRCoinNotEnoughMessage(true);
                    }
                    // Refused purchases re-enable the buttons so the player can try again after
                    // the message box.
                    m_ClickState = true;
                }
            }
            else
            {
                if (OnCardSpaceNotEnough != null)
                {
                    OnCardSpaceNotEnough.Invoke();
                }
                m_ClickState = true;
            }
        }
    }

    /// <summary>
    /// Ten-card buy, with the same capacity and balance checks as the single buy. It calls the
    /// purchase callback without requiring a carton manager and has no tutorial step.
    /// </summary>
    private void OnBuyMultiGacha()
    {
        if (m_ClickState)
        {
            m_ClickState = false;

            if (UIPlayerManager.Instance.SelfData.MaxCardCapacity >= UIPlayerManager.Instance.CardList.Count)
            {
                if (IsBuyGachaAccept(m_MultiCharge))
                {
                    CGachaCartonManager gachaCartonManager = GachaCartonCreator.GetComponent<CGachaCartonManager>();
                    storedGachaCount = 10;
                    OnProcessBuyGachaFunction();
                }
                else
                {
                    if (m_Type == GachaType.Friend)
                    {
                        ShowFSValueNotEnoughMessage(false);
                    }
                    else if (m_Type == GachaType.Gold)
                    {
                        ShowGoldNotEnoughMessage(false);

                    }
                    else
                    {
                        ShowGRCoinNotEnoughMessage(false);
                    }
                    m_ClickState = true;
                }
            }
            else
            {
                if (OnCardSpaceNotEnough != null)
                {
                    OnCardSpaceNotEnough.Invoke();
                }
                m_ClickState = true;
            }
        }
    }

    /// <summary>
    /// Carton click callback registered in ShowGachaCaton; it starts the stored performer.
    /// </summary>
    private void OnCartonClickFunction()
    {
        PlayBuyGacha();
    }

    /// <summary>
    /// Hands the current type and storedGachaCount to whoever assigned BuyGachaFunction; nothing
    /// happens if it is unset.
    /// </summary>
    private void OnProcessBuyGachaFunction()
    {
        if (BuyGachaFunction != null)
            BuyGachaFunction(m_Type, storedGachaCount);
    }

    public void PlayBuyGacha()
    {
        
        GachaCartonCreator.GetComponent<CGachaCartonManager>().PlayStoredPerformer();
    }

    /// <summary>
    /// Carton finish callback: notifies OnCartonFinishPlay, then destroys this page.
    /// </summary>
    private void OnPlayBuyGachaFinish()
    {     
        if (OnCartonFinishPlay != null)
        {
            OnCartonFinishPlay.Invoke();
        }

        SelfDestroyFunction();
    }

    /// <summary>
    /// Without a carton manager, it fires BuyGachaFunction again with the stored count and plays
    /// the exit animation.
    /// </summary>
    public void ShowGachaCaton()
    {
        CGachaCartonManager gachaCartonManager = GachaCartonCreator.GetComponent<CGachaCartonManager>();

        if (gachaCartonManager == null)
        {
            if (BuyGachaFunction != null)
                BuyGachaFunction(m_Type, storedGachaCount);
            LeaveFunction();
        }
        else
        {
            if (MainUI != null)
            {
                // Hides the main UI and back button only when MainUI is assigned.
                MainUI.SetActiveRecursively(false);
                NGUITools.SetActive(backBtn, false);
            }

            // Callbacks are attached after CreatePerformer, routing the carton click to
            // PlayBuyGacha and its end to OnPlayBuyGachaFinish.
            gachaCartonManager.CreatePerformer(m_Type, true);
            gachaCartonManager.OnCartonClickAction = OnCartonClickFunction;
            gachaCartonManager.OnCartonFinish = OnPlayBuyGachaFinish;

            // Nothing in this class turns the two colliders off again until the next ShowBuyGacha.
            clickPriventerTop.enabled = true;
            clickPriventerDown.enabled = true;
        }
    }

    /// <summary>
    /// Friendship shortage dialog. Its template needs three markers, filled with the price for the
    /// pressed button, the current value and the maximum: price 200, balance 150 and max 1000 give
    /// A200B150C1000. The &lt;br&gt; tags become line breaks first.
    /// </summary>
    private void ShowFSValueNotEnoughMessage(bool isOne)
    {
        UIMessageBoxInfo fsNotEnoughMessage = new UIMessageBoxInfo();

        fsNotEnoughMessage.title = StaticData.Instance.FindString(633);

        string strLabel = StaticData.Instance.FindString(642);
        strLabel = strLabel.Replace("<br>", "\n");
        strLabel = strLabel.Replace("<$t>", "_");
        string[] textItem = strLabel.Split('_');
        int maxValue = 0;
        int currentValue = 0;
        StaticData.Instance.GetMaxFriendshipValue(ref maxValue);
        currentValue = UIPlayerManager.Instance.SelfData.FriendshipValue;

        int cost = 0;

        if (isOne)
            cost = m_OneCharge;
        else
            cost = m_MultiCharge;

        strLabel = textItem[0] + cost.ToString() + textItem[1] + currentValue.ToString()+textItem[2]+maxValue.ToString();

        fsNotEnoughMessage.inforation = strLabel;
        fsNotEnoughMessage.chechInfo = string.Empty;
        fsNotEnoughMessage.warningInfo = StaticData.Instance.FindString(643);
        fsNotEnoughMessage.isSingle = true;
        fsNotEnoughMessage.singleBthstring = StaticData.Instance.FindString(101);

        // The friendship dialog has one button. Each dialog here is added as a child of this page
        // at local z -220.
        GameObject messageBoxObj = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        messageBoxObj.transform.localPosition = new Vector3(0f, 0f, -220f);
        UIMessageBox messageBoxScript = messageBoxObj.GetComponent<UIMessageBox>();
        messageBoxScript.ShowMesageBox(fsNotEnoughMessage);
    }

    /// <summary>
    /// Gold shortage dialog: the marker is replaced with the relevant price and the gold balance is
    /// appended to the end. Its OK button leads to OnBuyGoldClick.
    /// </summary>
    private void ShowGoldNotEnoughMessage(bool isOne)
    {
        UIMessageBoxInfo goldNotEnoughMessage = new UIMessageBoxInfo();

        goldNotEnoughMessage.title = StaticData.Instance.FindString(634);

        string strLabel = StaticData.Instance.FindString(644);
        strLabel = strLabel.Replace("<br>", "\n");
        if (isOne)
        {
            strLabel = strLabel.Replace("<$t>", m_OneCharge.ToString());
        }
        else
        {
            strLabel = strLabel.Replace("<$t>", m_MultiCharge.ToString());
        }
        strLabel+=UIPlayerManager.Instance.SelfData.GoldCoin.ToString();

        goldNotEnoughMessage.inforation = strLabel;
        goldNotEnoughMessage.chechInfo = string.Empty;
        goldNotEnoughMessage.warningInfo = StaticData.Instance.FindString(330);
        goldNotEnoughMessage.isSingle = false;
        goldNotEnoughMessage.okBthstring = StaticData.Instance.FindString(110);
        goldNotEnoughMessage.cancelBtnstring = StaticData.Instance.FindString(108);
        
        GameObject messageBoxObj = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        messageBoxObj.transform.localPosition = new Vector3(0f, 0f, -220f);
        UIMessageBox messageBoxScript = messageBoxObj.GetComponent<UIMessageBox>();
        messageBoxScript.OKFunction = OnBuyGoldClick;
        messageBoxScript.ShowMesageBox(goldNotEnoughMessage);
    }

    /// <summary>
    /// GR shortage dialog, built like the gold one but with the CatCoin balance. Its OK button
    /// calls UIManager.ShowGRConnect directly without leaving this page.
    /// </summary>
    private void ShowGRCoinNotEnoughMessage(bool isOne)
    {
        UIMessageBoxInfo goldNotEnoughMessage = new UIMessageBoxInfo();

        goldNotEnoughMessage.title = StaticData.Instance.FindString(649);

        string strLabel = StaticData.Instance.FindString(651);
        strLabel = strLabel.Replace("<br>", "\n");
        if (isOne)
        {
            strLabel = strLabel.Replace("<$t>", m_OneCharge.ToString());
        }
        else
        {
            strLabel = strLabel.Replace("<$t>", m_MultiCharge.ToString());
        }
        strLabel +=UIPlayerManager.Instance.SelfData.CatCoin.ToString();

        goldNotEnoughMessage.inforation = strLabel;
        goldNotEnoughMessage.chechInfo = string.Empty;
        goldNotEnoughMessage.warningInfo = StaticData.Instance.FindString(652);
        goldNotEnoughMessage.isSingle = false;
        goldNotEnoughMessage.okBthstring = StaticData.Instance.FindString(655);
        goldNotEnoughMessage.cancelBtnstring = StaticData.Instance.FindString(101);

        GameObject messageBoxObj = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        messageBoxObj.transform.localPosition = new Vector3(0f, 0f, -220f);
        UIMessageBox messageBoxScript = messageBoxObj.GetComponent<UIMessageBox>();
        messageBoxScript.OKFunction = UIManager.Instance.ShowGRConnect;
        messageBoxScript.ShowMesageBox(goldNotEnoughMessage);
    }

    /// <summary>
    /// Plays the exit animation, then invokes OnBuyGold once the wait ends and destroys the page.
    /// </summary>
    private void OnBuyGoldClick()
    {   
        CallBackDelegate callBack = new CallBackDelegate(OnBuyGold);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
    }

    public delegate void CallBackDelegate();

    /// <summary>
    /// Shared exit sequence: start the leave animation, wait waitSec (TitleLeftMoveTime at every
    /// call here) so it can finish, run the callback, then destroy this page.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        if (leaveFunction != null)
        {
            leaveFunction.Invoke();
        }

        SelfDestroyFunction();
    }

    /// <summary>
    /// Same exit without a callback, used by LeaveFunction.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        SelfDestroyFunction();
    }

    private void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Disabling the page, for example by deactivating a parent, destroys it, so it can't be hidden
    /// and shown again.
    /// </summary>
    void OnDisable()
    {
        SelfDestroyFunction();
    }

    /// <summary>
    /// Back handler registered by name in ShowBuyGacha; BackFunction runs after the exit animation.
    /// </summary>
    private void OnBackClick()
    {
        CallBackDelegate callBack = new CallBackDelegate(BackFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, callBack));
    }

    private void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }

    /// <summary>
    /// Opens one card-detail panel at local z -200 for the clicked photo. A null card, a missing
    /// prefab or an already open panel makes it do nothing, and closing the panel restarts the
    /// photo show.
    /// </summary>
    public void ShowCardInforation(Game.CardInfo cardInfo)
    {
        if (cardInforationRef != null && cardInfo != null && m_CardInforItem == null)
        {
            m_CardInforItem = NGUITools.AddChild(this.gameObject, cardInforationRef);
            m_CardInforItem.transform.localPosition = new Vector3(0f, 0f, -200f);
            CardInformation infranScript = m_CardInforItem.GetComponent<CardInformation>();
            infranScript.BackFunction = showCardPhoto.GetComponent<ShowPhotoManager>().ReStartPhotoShow;
            infranScript.ShowCardInfomation(cardInfo);
        }
    }
}
