/*
 * Runs the card-capacity purchase dialog. ShowBuyCardSpacePage stores the caller's gold, cost and
 * capacity figures, then opens a two-button box built from localized templates. Confirming goes
 * through BuyCardSpaceOk, which opens a capacity-full notice, a not-enough-gold prompt, or a
 * server purchase whose completion callback shows the new capacity. Each exit plays the leave
 * animation, waits, runs the caller's BuyGoldFunction or BackFunction and then destroys the page.
 */
using UnityEngine;
using System.Collections;

public class BuyCardSpace : MonoBehaviour {
    public GameObject uiMsgBoxRef;
    public UIAnimationControler uiAnimControler;
    public ObjectStringManager stringManager;

    /// <summary>
    /// Stored by ShowBuyCardSpacePage so that BuyCardSpaceOk can decide after the player answers,
    /// without the caller passing the figures again.
    /// </summary>
    private int m_PlayerGold;
    private int m_SpendGold;
    private bool m_IscardSpaceFull;
    private int m_spaceAdd;
    private int m_spaceNow;

    public delegate void OnBuyGold();
    public OnBuyGold BuyGoldFunction = null;

    public delegate void OnBack();
    public OnBack BackFunction = null;

    public delegate void CallBackDelegate();

    // Use this for initialization
    void Start() {

    }

    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Callers should set BuyGoldFunction and BackFunction before the player can press a button,
    /// because the exit handlers read them only at click time.
    /// </summary>
    public void ShowBuyCardSpacePage(int playerGold,int spendGold,bool isCardSpaceFull,int spaceAdd,int spaceNow) {
        stringManager.ShowStringContent();
        uiAnimControler.PlayUIAnimation(true);

        m_PlayerGold = playerGold;
        m_SpendGold = spendGold;
        m_IscardSpaceFull = isCardSpaceFull;
        m_spaceAdd = spaceAdd;
        m_spaceNow = spaceNow;

        ShowBuyCardSpace(spendGold,spaceAdd,spaceNow);
    }


    /// <summary>
    /// Fills template 618 by turning each "&lt;$t&gt;" into an underscore and splitting on it, then
    /// putting the numbers between the pieces. For example, "Pay &lt;$t&gt; for &lt;$t&gt; slots"
    /// with 50 and 5 gives "Pay 50 for 5 slots". The template needs two placeholders and no
    /// underscore of its own, otherwise temp[2] is missing and the call throws.
    /// </summary>
    private void ShowBuyCardSpace(int spendGold,int spaceAdd ,int spaceNow) {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(604);
        string information = Game.StaticData.Instance.FindString(618);
        information = information.Replace("<br>","\n");
        information = information.Replace("<$t>","_");
        string[] temp = information.Split('_');
        information = temp[0] + spendGold.ToString() + temp[1] + spaceAdd.ToString() + temp[2];
        msgInfo.inforation = information ;
        information = Game.StaticData.Instance.FindString(619);
        information = information.Replace("<$t>",spaceNow.ToString());
        msgInfo.chechInfo = information;
        msgInfo.isSingle = false;
        msgInfo.okBthstring = Game.StaticData.Instance.FindString(101);
        msgInfo.cancelBtnstring = Game.StaticData.Instance.FindString(108);

        // AddChild parents the box under this page, so destroying the page on exit also removes a
        // box that is still showing.
        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        msgBoxControl.OKFunction = BuyCardSpaceOk;
        msgBoxControl.CancelFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }

    private void BuyCardSpaceOk() {
        // A full capacity is checked before gold. With 40 gold and a cost of 50 the buy-gold
        // prompt opens. With 50 and 50 the purchase is sent, because the test is >=.
        if (!m_IscardSpaceFull) {
            if (m_PlayerGold >= m_SpendGold) {
                SendBuyCardSpaceMessage();
            } else {
                ShowBuyGoldMessage();
            }
        } else {
            ShowCardSpaceFull();
        }
    }

    private void SendBuyCardSpaceMessage() {
        ServerMsgReciver.Instance.ShowWaitingPage();
        // Setting the event to null first drops handlers left by earlier pages, so only this
        // page's success box reacts to the next data update.
        ServerMsgReciver.Instance.OnDataUpdateFinish = null;
        ServerMsgReciver.Instance.OnDataUpdateFinish += ShowBuyCardSpaceOk;
        ServerAssist.Instance.SendPurchaseProductMsg(Game.eProductType.ExtendCardCapacity);
    }


    private void ShowBuyCardSpaceOk() {

        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(620);
        string information = Game.StaticData.Instance.FindString(621);
        msgInfo.inforation = information;
        information = Game.StaticData.Instance.FindString(619);
        // Reads the capacity when the update callback fires, so the box shows the value after the
        // server update rather than the spaceNow passed in.
        int cardSpaceNow = UIPlayerManager.Instance.SelfData.MaxCardCapacity;
        information = information.Replace("<$t>",cardSpaceNow.ToString());
        msgInfo.chechInfo = information;
        msgInfo.isSingle = true;
        msgInfo.singleBthstring = Game.StaticData.Instance.FindString(101);

        GameObject msgBox = NGUITools.AddChild(this.gameObject, uiMsgBoxRef);
        UIMessageBox msgBoxControl = msgBox.GetComponent<UIMessageBox>();
        msgBoxControl.SingleBtnFunction = OnBackClick;
        msgBoxControl.ShowMesageBox(msgInfo);
    }



    /// <summary>
    /// Shows the same price text as the first dialog, using the stored cost and added space. It
    /// adds a warning line and has one button that leaves toward buying gold.
    /// </summary>
    private void ShowBuyGoldMessage() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(604);
        string information = Game.StaticData.Instance.FindString(618);
        information = information.Replace("<br>","\n");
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


    private void ShowCardSpaceFull() {
        UIMessageBoxInfo msgInfo = new UIMessageBoxInfo();
        msgInfo.title = Game.StaticData.Instance.FindString(623);
        string information = Game.StaticData.Instance.FindString(624);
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
        // The caller's delegate is wrapped at click time, so a BuyGoldFunction assigned after the
        // page opened is still the one that runs.
        CallBackDelegate callback = new CallBackDelegate(BuyGoldFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }
    
    private void OnBackClick() {
        CallBackDelegate callback = new CallBackDelegate(BackFunction);
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime,callback));
    }  

 
    /// <summary>
    /// Shared exit sequence: hide the UI, wait the title move time so the animation can finish, run
    /// the callback if there is one, then destroy the page.
    /// </summary>
    private IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction) {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        if (leaveFunction != null) {
            leaveFunction();
        }
        SelfDestroyFunction();
    }

    private IEnumerator PageLeaveFunction(float waitSec) {
        uiAnimControler.PlayUIAnimation(false);
        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    private void SelfDestroyFunction() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Disabling the page, for instance by deactivating a parent, destroys it, so it cannot be
    /// hidden and shown again.
    /// </summary>
    void OnDisable() {
        SelfDestroyFunction();
    }

    /// <summary>
    /// Closes the page from outside without calling BuyGoldFunction or BackFunction.
    /// </summary>
    public void LeaveFunction() {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }
}
