/*
 * Runs the friend-capacity purchase dialog. ShowBuyFriendSpacePage stores the player's gold, the
 * cost and the capacity flags, then opens a confirm box. On OK, BuyFriendSpaceOk chooses a
 * friend-list-full notice, a prompt to buy gold, or a server purchase of ExtendFriendCapacity
 * whose update callback reports the new limit. Leaving by any button hides the UI, waits, calls
 * BuyGoldFunction or BackFunction, and destroys this object.
 */
using UnityEngine;

public class BuyFriendSpace : MonoBehaviour {
    public GameObject uiMsgBoxRef;
    public ObjectStringManager stringManager;
    public UIAnimationControler uiAnimControler;
    /// <summary>
    /// These cached values are the only input BuyFriendSpaceOk uses. They are set once per page by
    /// ShowBuyFriendSpacePage.
    /// </summary>
    private int m_PlayerGold;
    private int m_SpendGold;
    private bool m_IsFriendSpaceFull;
    private int m_spaceAdd;
    private int m_spaceNow;

    public delegate void OnBuyGold();
    public OnBuyGold BuyGoldFunction = null;

    public delegate void OnBack();
    public OnBack BackFunction = null;


    // Use this for initialization
    void Start() {

    }

    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// The string manager and the entry animation start before the dialog is built. The dialog then
    /// appears as a child on top of the animated page.
    /// </summary>
    public void ShowBuyFriendSpacePage(int playerGold,int spendGold,bool isFriendSpaceFull,int spaceAdd, int spaceNow) {
        stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);

        m_PlayerGold = playerGold;
        m_SpendGold = spendGold;
        m_IsFriendSpaceFull = isFriendSpaceFull;
        m_spaceAdd = spaceAdd;
        m_spaceNow = spaceNow;
        
        ShowBuyFriendSpace(spendGold,spaceAdd,spaceNow);
    }


    /// <summary>
    /// Template 625 is split at its "&lt;$t&gt;" markers, via a temporary underscore, into three
    /// pieces. The cost goes after the first piece and the added slots after the second. For
    /// example, "A&lt;$t&gt;B&lt;$t&gt;C" with 30 and 10 yields "A30B10C". Fewer than two markers
    /// makes temp[2] throw.
    /// </summary>
    private void ShowBuyFriendSpace(int spendGold,int spaceAdd ,int spaceNow) {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(605);
        string information = Game.StaticData.Instance.FindString(625);
        information = information.Replace("<br>", "\n");
        information = information.Replace("<$t>","_");
        string[] temp = information.Split('_');
        information = temp[0] + spendGold.ToString() + temp[1] + spaceAdd.ToString() + temp[2];
        msgInfo.inforation = information ;
        // Template 626 takes one value, the current friend limit given by the caller.
        information = Game.StaticData.Instance.FindString(626);
        information = information.Replace("<$t>",spaceNow.ToString());
        msgInfo.chechInfo = information;
        msgInfo.isSingle = false;
        msgInfo.okBthstring = Game.StaticData.Instance.FindString(101);
        msgInfo.cancelBtnstring = Game.StaticData.Instance.FindString(108);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        // OK leads to the purchase decision, and Cancel leaves the page through BackFunction.
        msgBoxControl.OKFunction = BuyFriendSpaceOk;
        msgBoxControl.CancelFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }

    private void BuyFriendSpaceOk() {
        // Checks in order: full limit, then enough gold. Paying exactly the cost is allowed, so 20
        // gold against a price of 20 sends the purchase.
        if (!m_IsFriendSpaceFull) {
            if (m_PlayerGold >= m_SpendGold) {
                SendBuyFriendSpaceMessage();
            } else {
                ShowBuyGoldMessage();
            }
        } else {
            ShowFriendSpaceFull();
        }
    }

    private void SendBuyFriendSpaceMessage() {
        ServerMsgReciver.Instance.ShowWaitingPage();
        // Clearing the event before subscribing keeps handlers from earlier pages from also
        // running when this purchase's data update arrives.
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += ShowBuyFriendSpaceOk;
        ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.ExtendFriendCapacity);
    }


    private void ShowBuyFriendSpaceOk() {

        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(627);
        string information = Game.StaticData.Instance.FindString(628);
        msgInfo.inforation = information;
        information = Game.StaticData.Instance.FindString(626);
        // Takes MaxFriendNum from the player data at callback time, so the box reports the limit
        // after the server's update.
        int friendSpaceNow = UIPlayerManager.Instance.SelfData.MaxFriendNum;
        information = information.Replace("<$t>",friendSpaceNow.ToString());
        msgInfo.chechInfo = information;
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = Game.StaticData.Instance.FindString(101);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        msgBoxControl.SingleBtnFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }
    

    /// <summary>
    /// Reuses the price text of the first dialog from the stored cost and added slots. Its single
    /// button goes to OnBuyGoldClick.
    /// </summary>
    private void ShowBuyGoldMessage() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(605);
        string information = Game.StaticData.Instance.FindString(625);
        information = information.Replace("<br>", "\n");
        information = information.Replace("<$t>","_");
        string[] temp = information.Split('_');
        information = temp[0] + m_SpendGold.ToString() + temp[1] + m_spaceAdd.ToString() + temp[2];
        msgInfo.inforation = information ;
        msgInfo.chechInfo = string.Empty;
        msgInfo.warningInfo = Game.StaticData.Instance.FindString(330);
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = Game.StaticData.Instance.FindString(110);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        msgBoxControl.SingleBtnFunction = OnBuyGoldClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }


    /// <summary>
    /// Notice for a friend list that is already at its maximum. Its only button leaves through
    /// BackFunction.
    /// </summary>
    private void ShowFriendSpaceFull() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(630);
        string information = Game.StaticData.Instance.FindString(631);
        msgInfo.inforation = information ;
        msgInfo.chechInfo = string.Empty;
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = Game.StaticData.Instance.FindString(101);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        msgBoxControl.SingleBtnFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }

    private void OnBuyGoldClick() {
        // BuyGoldFunction is read when the button is pressed, not when the page opened.
        CallBackDelegate callback = new CallBackDelegate(BuyGoldFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }

    private void OnBackClick() {
        CallBackDelegate callback = new CallBackDelegate(BackFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }   
    
    public delegate void CallBackDelegate();

    /// <summary>
    /// Plays the hide animation and waits for TitleLeftMoveTime before the callback runs, so the
    /// next screen starts after this one has moved away. The page is destroyed last.
    /// </summary>
    private System.Collections.IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction) {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (leaveFunction != null) {
            leaveFunction();
        }
        SelfDestroyFunction();
    }

    private System.Collections.IEnumerator PageLeaveFunction(float waitSec) {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    private void SelfDestroyFunction() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Any disable, including a parent being deactivated, destroys the page.
    /// </summary>
    void OnDisable() {
        SelfDestroyFunction();
    }

    /// <summary>
    /// Exit path for outside callers. It runs no callback.
    /// </summary>
    public void LeaveFunction() {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }
}
