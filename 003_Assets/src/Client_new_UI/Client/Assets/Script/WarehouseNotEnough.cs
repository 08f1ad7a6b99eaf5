using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

/// <summary>
/// Popup for when the cards exceed capacity. It offers buying space, training, selling or
/// cancelling through delegates set by the caller.
/// </summary>
public class WarehouseNotEnough : MonoBehaviour {

	
	public GameObject mainMenu;
	public UILabel mainMenuTitle;
	public UILabel mainMenuInfo;
	
	public GameObject buyWarehouse;
	public GameObject mainMenuBlocker;
    
    public GameObject uiMsgBoxRef;
    
    public ObjectStringManager stringManager;

    //the delegate to training card
    public delegate void OnTrainingCard();
    public OnTrainingCard TrainingWork;

    //the delegate to selling card
    public delegate void OnSelling();
    public OnSelling SellingCardWork;

    //the delegate to cancel buying
    public delegate void OnCancel();
    public OnCancel CancelWork;

    //the delegate to buy gold
    public delegate void BuyGoldEvent();
    public BuyGoldEvent OnBuyGold;

    public delegate void BuyCardSpaceOK();
    public BuyCardSpaceOK OnBuyCardSpaceOK;

    private int m_PlayerGold;
    private int m_SpendGold;

    //the duration of the tween
    private float durationTween = 0.2f;
  
	// Use this for initialization
	void Start () {

        stringManager.ShowStringContent();
	}

    //When wd leave this function,call leave function
    void OnDisable()
    {
        LeaveFunction();
    }
	
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
	
	/// <summary>
	/// Shows the warehouse not enough.
	/// </summary>
	public void ShowWarehouseNotEnough()
	{
		//show main menu gameobject
		NGUITools.SetActive(mainMenu, true);
		NGUITools.SetActive(mainMenuBlocker, true);

		//add tween to the main menu
		TweenScale tween = mainMenu.GetComponent<TweenScale>();
        if(tween == null)
        {
            tween = mainMenu.AddComponent<TweenScale>();
        }

		// Grows from zero over durationTween seconds. OnAddWarehouse waits the same time after
		// playing it back.
		tween.method = UITweener.Method.EaseOut;
		tween.duration = durationTween;
		tween.from = new Vector3(0.0f, 0.0f, 0.0f);
		tween.to = new Vector3(1.0f, 1.0f, 1.0f);
		tween.Reset();
		tween.Play(true);
            
		//show main menu's label
		ShowMainMenuLabel();     
	}
	
	/// <summary>
	/// Shows the main menu label.
	/// </summary>
	private void ShowMainMenuLabel()
	{
        mainMenuTitle.text = Game.StaticData.Instance.FindString(507);

        string infoString = Game.StaticData.Instance.FindString(508);
		// This is the number of cards over capacity. For example, 55 cards with capacity 50 shows
		// 5.
		int playerCardNum = UIPlayerManager.Instance.CardList.Count-UIPlayerManager.Instance.SelfData.MaxCardCapacity;
        infoString = infoString.Replace("<$t>", playerCardNum.ToString());

		mainMenuInfo.text = infoString;
	}

    /// <summary>
    /// Raises the add warehouse event.
    /// </summary>
    private void OnAddWarehouse()
    {
		TweenScale tween = mainMenu.GetComponent<TweenScale>();   
		// With a tween, the menu shrinks first and BuyCardSpaceDelay waits durationTween before
		// hiding it. Without one, it is hidden at once.
		if(tween != null)        
		{
			tween.Play(false);
			NGUITools.SetActive(mainMenuBlocker, false);
			StartCoroutine(BuyCardSpaceDelay(durationTween));
		}
		else
		{
			StartCoroutine(BuyCardSpaceDelay(0.0f));
		}
    }

	/// <summary>
	/// Buys the card space delay.
	/// </summary>
	/// <returns>
	/// The card space delay.
	/// </returns>
	/// <param name='waitSec'>
	/// Wait sec.
	/// </param>
	private IEnumerator BuyCardSpaceDelay(float waitSec)
	{
		//wait tween time
		yield return new WaitForSeconds(waitSec);

		//hide mian menu
		NGUITools.SetActive(mainMenu, false);

		//compute charge
		int charge = 0;
		// The charge is kept in m_SpendGold for the gold check and the buy-gold text. The gold
		// snapshot below is used only for that text.
		StaticData.Instance.GetAddCardCapacityCharge(ref charge);

		int size = 0;
        StaticData.Instance.GetAddCardCapacitySize(ref size);

		//player poccess gold
		m_PlayerGold = UIPlayerManager.Instance.SelfData.GoldCoin;
        
		//the number of gold will be spend
		m_SpendGold = charge;

        ShowBuyCardSpace(charge, size, UIPlayerManager.Instance.SelfData.MaxCardCapacity);
	}
   
    /// <summary>
    /// Raises the training event.
    /// </summary>
    private void OnTraining()
    {
		if(TrainingWork != null)
		{
			TrainingWork();
		}
    }

    /// <summary>
    /// Raises the selling card event.
    /// </summary>
    private void OnSellingCard()
    {
		if(SellingCardWork != null)
		{
			SellingCardWork();
		}
    }

    /// <summary>
    /// Raises the cancel add event.
    /// </summary>
    private void OnCancelAdd()
    {
		if(CancelWork != null)
		{
			CancelWork();
		}
    }
	
    /// <summary>
    /// Raises the add ware house OK event.
    /// </summary>
    private void OnAddWareHouseOK()
    {
        //judge wether the player' gold is enough
        if (UIPlayerManager.Instance.SelfData.GoldCoin >= m_SpendGold)
        {
            //if enough, buy card space and hide this page

            //show waiting page
            ServerMsgReciver.Instance.ShowWaitingPage();

            // Earlier handlers are cleared first, so only OnBuyCardSpaceOK runs when the data
            // update finishes.
            ServerMsgReciver.Instance.OnDataUpdateFinish = null;
            if (OnBuyCardSpaceOK != null)
            {
                ServerMsgReciver.Instance.OnDataUpdateFinish += new ServerMsgReciver.DataUpdateFinish(OnBuyCardSpaceOK.Invoke);
            }

            //send buy msg 
            ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.ExtendCardCapacity);

            // This popup is destroyed right after sending. The callback stays with
            // ServerMsgReciver.
            LeaveFunction();
        }
        else
        {
            //hide main menu
            NGUITools.SetActive(mainMenu, false);
            //if not enough,show buy gold message
            ShowBuyGoldMessage();
        }
    }

    /// <summary>
    /// Hides the page.
    /// </summary>
    private void HidePage()
    {
		NGUITools.SetActive(mainMenu, false);
        NGUITools.SetActive(buyWarehouse, false);
        
        //destroy this object
        Destroy(gameObject);
    }

    /// <summary>
    /// show buy card space message box 
    /// </summary>
    /// <param name="spendGold"></param>
    /// <param name="spaceAdd"></param>
    /// <param name="spaceNow"></param>
    private void ShowBuyCardSpace(int spendGold, int spaceAdd, int spaceNow)
    {
        //get message box string
        UIMessageBoxInfo msgBoxInfo = new UIMessageBoxInfo();

		//title
		msgBoxInfo.title = StaticData.Instance.FindString(604);
        
		//information
		string conststr = StaticData.Instance.FindString(618);
		//change the return sign to \n
		conststr = conststr.Replace("<br>", "\n");
		// Each <$t> becomes an underscore and the text is split on underscores. "Cost <$t> for
		// <$t> slots" gives three parts, which become "Cost 100 for 5 slots". The text needs at
		// least two placeholders and no literal underscore, or the parts shift or index 2 is out
		// of range.
		conststr = conststr.Replace("<$t>", "_");
		string[] strInfoArr = conststr.Split(new char[]{'_'});

		conststr = strInfoArr[0] + spendGold.ToString() +strInfoArr[1] + spaceAdd.ToString() + strInfoArr[2];

		msgBoxInfo.inforation = conststr;

		//check information
		conststr = StaticData.Instance.FindString(619);
		conststr = conststr.Replace("<$t>", spaceNow.ToString());
        msgBoxInfo.chechInfo = conststr;
        
        //is single button 
        msgBoxInfo.isSingle = false;

        //string of button
		msgBoxInfo.okBthstring = StaticData.Instance.FindString(101);
		msgBoxInfo.cancelBtnstring = StaticData.Instance.FindString(108);

        //show msg box
        GameObject obj = NGUITools.AddChild(gameObject, uiMsgBoxRef);
        UIMessageBox msgBox = obj.GetComponent<UIMessageBox>();
        // OK tries the purchase. Cancel reopens the first menu.
        msgBox.OKFunction = OnAddWareHouseOK;
        msgBox.CancelFunction = ShowWarehouseNotEnough;
        msgBox.ShowMesageBox(msgBoxInfo);
    }

    /// <summary>
    /// Shows the buy gold message.
    /// </summary>
    private void ShowBuyGoldMessage()
    {
        //get message box string
        UIMessageBoxInfo msgBoxInfo = new UIMessageBoxInfo();

		//start add the information
		msgBoxInfo.title = StaticData.Instance.FindString(604);
        
		//information
		string conststr = StaticData.Instance.FindString(616);
		//change the return sign to \n
		conststr = conststr.Replace("<br>", "\n");
		conststr = conststr.Replace("<$t>", "_");
		// Same placeholder split: first the charge, then the player's gold at the time the charge
		// was computed.
		string[] strInfoArr = conststr.Split(new char[]{'_'});
		
		conststr = strInfoArr[0] + m_SpendGold.ToString() +strInfoArr[1] + m_PlayerGold.ToString() + strInfoArr[2];
		
		msgBoxInfo.inforation = conststr;

		//check information
		msgBoxInfo.chechInfo = string.Empty;
        msgBoxInfo.warningInfo = StaticData.Instance.FindString(330);
        
        //is single button 
        msgBoxInfo.isSingle = true;
        //string of button
        msgBoxInfo.singleBthstring = StaticData.Instance.FindString(110);

        //show msg box
        GameObject obj = NGUITools.AddChild(gameObject, uiMsgBoxRef);
        UIMessageBox msgBox = obj.GetComponent<UIMessageBox>();
        msgBox.SingleBtnFunction = OnBuyGoldClick;
        msgBox.ShowMesageBox(msgBoxInfo);
    }

    /// <summary>
    /// Raises the buy gold click event.
    /// </summary>
    private void OnBuyGoldClick()
    {
        if (OnBuyGold != null)
        {
            OnBuyGold();
        }

        // The popup is destroyed after the callback, whatever the callback does.
        LeaveFunction();
    }

    /// <summary>
    /// Destroys the object
    /// </summary>
    private void LeaveFunction()
    {
        Destroy(gameObject);
    }
}
