/*
 * Runs the stamina refill dialog. ShowRecoverStatminaPage stores gold, cost and the full flag,
 * then shows a confirm box priced from a one-value template. On OK, RecoverStatminaOk shows a
 * stamina-full notice, sends a RecoverAllStamina purchase whose data-update callback shows a
 * success box, or opens a not-enough-gold prompt. Each button that leaves hides the UI, waits,
 * calls BackFunction or BuyGoldFunction, and destroys the page.
 */
using UnityEngine;

public class RecoverStamina : MonoBehaviour {
    public GameObject uiMsgBoxRef;
    public ObjectStringManager stringManager;
    /// <summary>
    /// Stored for RecoverStatminaOk and ShowBuyGoldMessage, which run later from message-box
    /// buttons.
    /// </summary>
    private int m_PlayerGold;
    private int m_SpendGold;
    private bool m_IsStaminaFull;

    public delegate void OnBuyGold();
    public OnBuyGold BuyGoldFunction = null;

    public delegate void OnBack();
    public OnBack BackFunction = null;

    public UIAnimationControler uiAnimControler;


    public delegate void CallBackDelegate();

    // Use this for initialization
    void Start() {

    }

    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// The string content and entry animation start first, then the confirm box is created as a
    /// child of this page.
    /// </summary>
    public void ShowRecoverStatminaPage(int playerGold,int spendGold,bool isStaminaFull) {
        stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);

        m_PlayerGold = playerGold;
        m_SpendGold = spendGold;
        m_IsStaminaFull = isStaminaFull;

        ShowRecoverStatmina(spendGold);
    }


    /// <summary>
    /// Template 613 has a single "&lt;$t&gt;", so Replace is enough here. Every occurrence receives
    /// the cost.
    /// </summary>
    private void ShowRecoverStatmina(int spendGold) {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(603);
        string information = Game.StaticData.Instance.FindString(613);
        information = information.Replace("<br>","\n");
        information = information.Replace("<$t>",spendGold.ToString());
        msgInfo.inforation = information ;
        msgInfo.chechInfo = string.Empty;
        msgInfo.isSingle = false;
        msgInfo.okBthstring = Game.StaticData.Instance.FindString(101);
        msgInfo.cancelBtnstring = Game.StaticData.Instance.FindString(108);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        // OK runs the decision below, and Cancel leaves through BackFunction.
        msgBoxControl.OKFunction = RecoverStatminaOk;
        msgBoxControl.CancelFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }

    private void RecoverStatminaOk() {
        // A full stamina bar is reported before gold is checked. If it is not full, gold equal to
        // the cost is enough, so 10 gold against a cost of 10 sends the purchase.
        if (!m_IsStaminaFull) {
            if (m_PlayerGold >= m_SpendGold) {
                SendRecoverStatminaMessage();
            } else {
                ShowBuyGoldMessage();
            }
        } else {
            ShowStatminaFull();
        }
    }

    private void SendRecoverStatminaMessage() {
        ServerMsgReciver.Instance.ShowWaitingPage();
        // Reassigning the event to null removes earlier subscribers, so the server's next data
        // update opens only this success box.
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += ShowStatminaRecoverOk;
        ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.RecoverAllStamina);
    }


    /// <summary>
    /// Uses fixed text with no numbers, so it does not depend on the cached fields.
    /// </summary>
    private void ShowStatminaRecoverOk() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(614);
        string information = Game.StaticData.Instance.FindString(615);
        msgInfo.inforation = information;
        msgInfo.chechInfo = string.Empty;
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = Game.StaticData.Instance.FindString(101);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        msgBoxControl.SingleBtnFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }



    /// <summary>
    /// Template 616 is split into three pieces by its two "&lt;$t&gt;" markers. The cost goes after
    /// the first piece and the player's current gold after the second. For example, "Need
    /// &lt;$t&gt;, have &lt;$t&gt;." with 10 and 4 gives "Need 10, have 4.". The template must hold
    /// no underscore of its own.
    /// </summary>
    private void ShowBuyGoldMessage() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(603);
        string information = Game.StaticData.Instance.FindString(616);
        information = information.Replace("<br>","\n");
        information = information.Replace("<$t>","_");
        string[] temp = information.Split('_');
        information = temp[0] + m_SpendGold.ToString() + temp[1] + m_PlayerGold.ToString() + temp[2];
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
    /// Shown when the caller reported full stamina. Its only button returns through BackFunction.
    /// </summary>
    private void ShowStatminaFull() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(603);
        string information = Game.StaticData.Instance.FindString(617);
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
        // Wraps BuyGoldFunction when the button is pressed, so the caller can assign it after the
        // page has opened.
        CallBackDelegate callback = new CallBackDelegate(BuyGoldFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }
    
    private void OnBackClick() {
        CallBackDelegate callback = new CallBackDelegate(BackFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }



    
    /// <summary>
    /// Waits TitleLeftMoveTime after starting the hide animation, runs the callback if present,
    /// then destroys the page.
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
    /// Deactivating the page or a parent destroys it, so it cannot be hidden and shown again.
    /// </summary>
    void OnDisable() {
        SelfDestroyFunction();
    }

    /// <summary>
    /// Closes the page without calling BackFunction or BuyGoldFunction.
    /// </summary>
    public void LeaveFunction() {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }
}
