/*
 * Builds and runs a login dialog. On Start it fills every assigned label with localized text from
 * Game.StaticData, binds the OK, cancel, forgot-password and change-password buttons to this
 * object's handlers through NGUI UIButtonMessage, and plays a scale-up intro tween on
 * contentScreen. OK passes the typed account and password, and the remember checkbox state, to
 * whoever set the public delegates; the page does no checking itself. Cancel plays the tween
 * backwards, waits the page duration, runs OnCancelFN and then destroys the page, and disabling
 * the page destroys it as well.
 */
using UnityEngine;
using System.Collections;

public class AccountLoginPage : MonoBehaviour
{
    public GameObject titleLabel;
    public GameObject accountTitle;
    public GameObject accountInput;
    public GameObject passTitle;
    public GameObject passInput;
    public GameObject checkBox;
    public GameObject forgetPassBtn;
    public GameObject changePassBtn;
    public GameObject okBtn;
    public GameObject cancelBtn;
    public GameObject contentScreen;


    /// <summary>
    /// Callback hooks set by the page's owner. Each one is checked for null before it is invoked,
    /// so leaving one unset just skips that step.
    /// </summary>
    public delegate void CallBackDelegate();
    public CallBackDelegate OnCancelFN;
    public delegate void ISAccountLogin(string acc, string pass);
    public ISAccountLogin OnISLogin;
    public delegate void AccountSaveEvent(bool enable);
    public AccountSaveEvent OnAccountSave;


    /// <summary>
    /// Localized texts are looked up by string table ID once per instance in field initializers, so
    /// they are ready before Start runs. The _d_ pair fill the input fields' own labels.
    /// </summary>
    private string titleStr         = Game.StaticData.Instance.FindString(923);
    private string accountStr       = Game.StaticData.Instance.FindString(927);
    private string account_d_Str    = Game.StaticData.Instance.FindString(960);
    private string passStr          = Game.StaticData.Instance.FindString(928);
    private string pass_d_Str       = Game.StaticData.Instance.FindString(951);
    private string checkBoxStr      = Game.StaticData.Instance.FindString(929);
    private string forgetPassStr    = Game.StaticData.Instance.FindString(930);
    private string changePassStr    = Game.StaticData.Instance.FindString(953);
    private string okStr            = Game.StaticData.Instance.FindString(931);
    private string cancelStr        = Game.StaticData.Instance.FindString(932);

    public bool IsPassFNShow
    {
        get { return true; }
    }

    void Start()
    {
        // Labels are filled before buttons are bound and before the intro tween starts, so the
        // page appears with its text already set.
        ShowStringContent();
        AddUIButtonMessage();
        AddScreenMotion();
        //預設選項
        if (checkBox != null && checkBox.GetComponent<UICheckbox>() != null)
        {
            // The remember box always starts unchecked, whatever the prefab had.
            checkBox.GetComponent<UICheckbox>().isChecked = false;
        }

        if (IsPassFNShow == false)
        {
            NGUITools.SetActive(forgetPassBtn, false);
            NGUITools.SetActive(changePassBtn, false);
        }
    }

    void ShowStringContent()
    {
        if (titleLabel != null && titleLabel.GetComponent<UILabel>() != null)
        {
            titleLabel.GetComponent<UILabel>().text = titleStr;
        }
     
        if (accountTitle != null && accountTitle.GetComponent<UILabel>() != null)
        {
            accountTitle.GetComponent<UILabel>().text = accountStr;
        }

        if (passTitle != null && passTitle.GetComponent<UILabel>() != null)
        {
            passTitle.GetComponent<UILabel>().text = passStr;
        }

        if (accountInput != null && accountInput.GetComponent<UIInput>() != null)
        {
            // Sets the UIInput's own label, the text shown in the empty field, not the typed
            // value.
            accountInput.GetComponent<UIInput>().label.text = account_d_Str;
        }

        if (passInput != null && passInput.GetComponent<UIInput>() != null)
        {
            passInput.GetComponent<UIInput>().label.text = pass_d_Str;
        }

        if (okBtn != null && okBtn.GetComponentInChildren<UILabel>() != null)
        {
            // Every UILabel under the button gets the same text, not just the first one found.
            UILabel[] labels = okBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                l.text = okStr;
            }           
        }

        if (cancelBtn != null && cancelBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] labels = cancelBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                l.text = cancelStr;
            }
        }

        if (checkBox != null && checkBox.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] labels = checkBox.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                l.text = checkBoxStr;
            }
        }

        if (forgetPassBtn != null && forgetPassBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] labels = forgetPassBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                l.text = forgetPassStr;
            }
        }

        if (changePassBtn != null && changePassBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] labels = changePassBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                l.text = changePassStr;
            }
        }
    }

    void AddUIButtonMessage()
    {
        if (okBtn != null)
        {
            UIButtonMessage butOKMsg = okBtn.GetComponent<UIButtonMessage>();
            // Any UIButtonMessage already on the button is destroyed so an earlier binding does
            // not fire as well. Destroy takes effect at the end of the frame, and a new component
            // is added right away with only this page as target.
            if (butOKMsg != null) { Destroy(butOKMsg); }
            butOKMsg = okBtn.AddComponent<UIButtonMessage>();
            butOKMsg.trigger = UIButtonMessage.Trigger.OnClick;
            butOKMsg.target = this.gameObject;
            // NGUI delivers the click by method name to target, so renaming OnOK, OnCancel,
            // OnForgetPW or OnChangePW breaks the binding without any error.
            butOKMsg.functionName = "OnOK";
        }

        if (cancelBtn != null)
        {
            UIButtonMessage butCancelMsg = cancelBtn.GetComponent<UIButtonMessage>();
            if (butCancelMsg != null) { Destroy(butCancelMsg); }
            butCancelMsg = cancelBtn.AddComponent<UIButtonMessage>();
            butCancelMsg.trigger = UIButtonMessage.Trigger.OnClick;
            butCancelMsg.target = this.gameObject;
            butCancelMsg.functionName = "OnCancel";
        }

        if (forgetPassBtn != null)
        {
            UIButtonMessage forgetPassBtnMsg = forgetPassBtn.GetComponent<UIButtonMessage>();
            if (forgetPassBtnMsg != null) { Destroy(forgetPassBtnMsg); }
            forgetPassBtnMsg = forgetPassBtn.AddComponent<UIButtonMessage>();
            forgetPassBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
            forgetPassBtnMsg.target = this.gameObject;
            forgetPassBtnMsg.functionName = "OnForgetPW";
        }

        if (changePassBtn != null)
        {
            UIButtonMessage changePassBtnMsg = changePassBtn.GetComponent<UIButtonMessage>();
            if (changePassBtnMsg != null) { Destroy(changePassBtnMsg); }
            changePassBtnMsg = changePassBtn.AddComponent<UIButtonMessage>();
            changePassBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
            changePassBtnMsg.target = this.gameObject;
            changePassBtnMsg.functionName = "OnChangePW";
        }
    }


    void AddScreenMotion()
    {
        //設定開頭動畫
        TweenScale indicatorTween = contentScreen.GetComponent<TweenScale>();
        // Unlike the label steps, this one needs contentScreen to be assigned. The tween is
        // rebuilt so scale runs from zero to one over UIAnimationControler.PageDurationTime, and
        // PageLeaveFunction later replays this same component in reverse.
        if (indicatorTween != null)
        {
            Destroy(indicatorTween);
        }
        indicatorTween = contentScreen.AddComponent<TweenScale>();
        indicatorTween.method = UITweener.Method.EaseInOut;
        indicatorTween.duration = UIAnimationControler.PageDurationTime;
        indicatorTween.from = Vector3.zero;
        indicatorTween.to = Vector3.one;
        // Reset puts the tween back at its start before playing forward, so the page begins at
        // zero scale.
        indicatorTween.Reset();
        indicatorTween.Play(true);
    }


    void OnForgetPW()
    {
        ServerInterface.OpenURL("https://www.accounts.example/#forgot_password");
    }

    void OnChangePW()
    {
        // Opens the same address as OnForgetPW.
        ServerInterface.OpenURL("https://www.accounts.example/#forgot_password");
    }

    void OnOK()
    {
        // Both inputs must be assigned and carry a UIInput. Their text is passed on as typed,
        // empty strings included.
        string account = accountInput.GetComponent<UIInput>().text;
        string pass = passInput.GetComponent<UIInput>().text;

        // The checkbox state is reported before the login callback, so a handler on OnISLogin can
        // already rely on the save choice.
        if(OnAccountSave!=null){OnAccountSave(checkBox.GetComponent<UICheckbox>().isChecked);}

        if (OnISLogin!=null){OnISLogin(account, pass);}
    }

    void OnCancel()
    {
        LeaveFunction(OnCancelFN);
    }

    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        if (contentScreen != null && contentScreen.GetComponent<TweenScale>() != null)
        {
            // Play(false) runs the intro tween backwards, shrinking the page to zero.
            contentScreen.GetComponent<TweenScale>().Play(false);
        }

        // Waiting the same duration lets the shrink finish before the page is removed.
        yield return new WaitForSeconds(waitSec);

        // The callback runs before Destroy, while the page still exists, and Destroy itself only
        // takes effect at the end of the frame.
        if (leaveFunction != null) { leaveFunction(); }
        SelfDestroyFunction();
    }

    IEnumerator PageLeaveFunction(float waitSec)
    {
        if (contentScreen != null && contentScreen.GetComponent<TweenScale>() != null)
        {
            contentScreen.GetComponent<TweenScale>().Play(false);
        }

        yield return new WaitForSeconds(waitSec);
        SelfDestroyFunction();
    }

    void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }

    void OnDisable()
    {
        // Disabling the page, directly or through a parent, destroys it instead of keeping it for
        // reuse.
        SelfDestroyFunction();
    }

    /// <summary>
    /// 98% gameobject 關閉方式
    /// 
    /// 請參考 function PageLeaveFunction
    /// 上述作法 可以避免 ngui scrollview panel alpha被設成0的問題
    /// </summary>
    public void LeaveFunction()
    {
        // Both overloads wait UIAnimationControler.PageDurationTime, the same length as the intro
        // tween.
        StartCoroutine(PageLeaveFunction(UIAnimationControler.PageDurationTime));
    }

    public void LeaveFunction(CallBackDelegate leaveFunction)
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.PageDurationTime, leaveFunction));
    }

    void OnDestroy()
    {
        // Passes this component to MRelease.ClearAllObjectPoint as it is destroyed.
        MRelease.ClearAllObjectPoint(this);
    }
}
