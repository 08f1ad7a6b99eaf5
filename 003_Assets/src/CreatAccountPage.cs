/*
 * Account-registration page that validates four input fields and passes the entered values to a
 * registration callback. Start fills every label from StaticData string ids, routes button clicks
 * to this component's handlers by name, hooks each input's submit to a validator and plays a
 * scale-in tween. Each validator sets its own format flag and a mark sprite at a fixed index (0
 * account, 1 password, 2 confirmation, 3 nickname), then calls CheckOKEnabled, which lets the OK
 * button be clicked only when all four flags are true. Leaving plays the tween backwards, waits
 * for the animation, runs an optional callback and destroys the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using Facebook.MiniJSON;

public class CreatAccountPage : MonoBehaviour 
{
    #region varData
    /// <summary>
    /// Every string is looked up by numeric id when the component is constructed. The *_d_ strings
    /// become input placeholders, and some ids are shared: 951 serves both password placeholders
    /// and the password error text, and 938 and 939 serve both as button captions and as contract
    /// titles.
    /// </summary>
    string  titleStr =  Game.StaticData.Instance.FindString(924),
			accountStr = Game.StaticData.Instance.FindString(927),
			account_d_Str = Game.StaticData.Instance.FindString(950),
            passStr = Game.StaticData.Instance.FindString(928),
            pass_d_Str = Game.StaticData.Instance.FindString(951),
            connfirmStr = Game.StaticData.Instance.FindString(935),
            confirm_d_Str = Game.StaticData.Instance.FindString(951),
            playerNameStr = Game.StaticData.Instance.FindString(936),
            playerName_d_Str = Game.StaticData.Instance.FindString(959),
            gameContentBtnStr = Game.StaticData.Instance.FindString(938),
            memberContentBtnStr = Game.StaticData.Instance.FindString(939),
            checkBoxStr = Game.StaticData.Instance.FindString(937),
            okStr = Game.StaticData.Instance.FindString(933),
            cancelStr = Game.StaticData.Instance.FindString(932),
			gameContractTitleStr = Game.StaticData.Instance.FindString(938),
			gameContractStr = Game.StaticData.Instance.FindString(956),
			memberContractTitleStr = Game.StaticData.Instance.FindString(939),
			memberContractStr = Game.StaticData.Instance.FindString(957);

    /// <summary>
    /// Set to true outright for any language other than "zh-Hant"; otherwise it follows the
    /// checkbox. Only OnOK reads it.
    /// </summary>
    private bool m_bAgreeRule;

    /// <summary>
    /// The four format flags start false, which keeps the OK collider disabled. Each flag is
    /// written only by its own submit handler.
    /// </summary>
    private bool m_bCheckAccountFormat;
    private bool m_bCheckPasswdFormat;
    private bool m_bCheckConfirmPasswdFormat;
    private bool m_bCheckNicknameFormat;
    #endregion


    #region Unity外露參數

    public GameObject titleLabel;
    public GameObject accountTitle;
    public GameObject accountInput;
    public GameObject passTitle;
    public GameObject passInput;
    public GameObject confirmPassTitle;
    public GameObject confirmPassInput;
    public GameObject playerNameTitle;
    public GameObject playerNameInput;
    public GameObject uiMsgBoxRef;
    public GameObject checkBox;
    public GameObject okBtn;
    public GameObject cancelBtn;
    public GameObject gameContractBtn;
    public GameObject memberContractBtn;
    /// <summary>
    /// CheackMark indexes this list with 0 to 3, so it must hold at least four entries or the
    /// indexer throws.
    /// </summary>
    public List<GameObject> marks;
    public GameObject contentScreen;

    #endregion

    #region Call Back 處理

    public CallBackDelegate OnCheckBoxFalseFN;
    public CallBackDelegate OnCancelFN;
    /// <summary>
    /// Receives a five-entry array built in OnOK.
    /// </summary>
    public RegisterEvent OnRegister;

    public delegate void CallBackDelegate();
    public delegate void RegisterEvent (string[] sParams);
    #endregion

    #region Member Function

    /// <summary>
    /// CheckOKEnabled runs here with every flag still false, so OK starts unclickable.
    /// </summary>
    void Start()
    {
        ShowStringContent();
        AddUIButtonMessage();
        AddInputSubmit();
        AddScreenMotion();
        AddCheckBoxEvent();
        CheckOKEnabled();

        if (checkBox != null && checkBox.GetComponent<UICheckbox>() != null)
        {
            checkBox.GetComponent<UICheckbox>().isChecked = false;
        }
    }

   
    /// <summary>
    /// Used for every validation error on this page. It shows a single-button box whose title and
    /// body come from the given string ids and whose button caption comes from id 101. The box is
    /// parented to this page at z = -100.
    /// </summary>
    void ShowUpdateVersionMsgBox(int title, int info)
    {
        UIMessageBoxInfo messageInfo = new UIMessageBoxInfo();
        messageInfo.title = StaticData.Instance.FindString(title);
        messageInfo.isSingle = true;
        messageInfo.singleBthstring = StaticData.Instance.FindString(101);
        messageInfo.inforation = StaticData.Instance.FindString(info);

        UIMessageBox msgbox = NGUITools.AddChild(gameObject, uiMsgBoxRef).GetComponent<UIMessageBox>();
        msgbox.gameObject.transform.localPosition = new Vector3(0,0,-100);
        msgbox.ShowMesageBox(messageInfo);
    }

    void ShowStringContent()
    {
        string language = ServerInterface.GetLanguage();

        // In any language but "zh-Hant", the contract buttons and the checkbox are hidden and the
        // rules count as agreed. This means OnOK never reaches OnCheckBoxFalseFN in those
        // languages.
        if (language != "zh-Hant")
        {
            gameContractBtn.SetActive(false);
            memberContractBtn.SetActive(false);
            checkBox.SetActive(false);

            m_bAgreeRule = true;
            }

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
        if (confirmPassTitle != null && confirmPassTitle.GetComponent<UILabel>() != null)
        {
            confirmPassTitle.GetComponent<UILabel>().text = connfirmStr;
        }
        if (playerNameTitle != null && playerNameTitle.GetComponent<UILabel>() != null)
        {
            playerNameTitle.GetComponent<UILabel>().text = playerNameStr;
        }
        // A button may hold several labels, and each one gets the same caption.
        if (okBtn != null && okBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] label = okBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in label)
            {
                l.text = okStr;
            }
        }
        if (cancelBtn != null && cancelBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] label = cancelBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in label)
            {
                l.text = cancelStr;
            }
        }
        if (gameContractBtn != null && gameContractBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] label = gameContractBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in label)
            {
                l.text = gameContentBtnStr;
            }
        }
        if (memberContractBtn != null && memberContractBtn.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] label = memberContractBtn.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in label)
            {
                l.text = memberContentBtnStr;
            }
        }
        if (checkBox != null && checkBox.GetComponentInChildren<UILabel>() != null)
        {
            UILabel[] label = checkBox.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in label)
            {
                l.text = checkBoxStr;
            }
        }
    }

    /// <summary>
    /// Each button's existing UIButtonMessage is destroyed and a fresh one is added. As a result, a
    /// click calls only the method named in functionName on this object, looked up by name, so
    /// renaming OnOK, OnCancel, OnGameContract or OnMemberContract breaks these bindings.
    /// </summary>
    void AddUIButtonMessage()
    {
        if (okBtn != null)
        {
            UIButtonMessage bm = okBtn.GetComponent<UIButtonMessage>();
            if (bm != null)
            {
                Destroy(bm);
            }
            bm = okBtn.AddComponent<UIButtonMessage>();
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.target = gameObject;
            bm.functionName = "OnOK";
        }
        if (cancelBtn != null)
        {
            UIButtonMessage bm = cancelBtn.GetComponent<UIButtonMessage>();
            if (bm != null)
            {
                Destroy(bm);
            }
            bm = cancelBtn.AddComponent<UIButtonMessage>();
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.target = gameObject;
            bm.functionName = "OnCancel";
        }
        if (gameContractBtn != null)
        {
            UIButtonMessage bm = gameContractBtn.GetComponent<UIButtonMessage>();
            if (bm != null)
            {
                Destroy(bm);
            }
            bm = gameContractBtn.AddComponent<UIButtonMessage>();
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.target = gameObject;
            bm.functionName = "OnGameContract";
        }
        if (memberContractBtn != null)
        {
            UIButtonMessage bm = memberContractBtn.GetComponent<UIButtonMessage>();
            if (bm != null)
            {
                Destroy(bm);
            }
            bm = memberContractBtn.AddComponent<UIButtonMessage>();
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.target = gameObject;
            bm.functionName = "OnMemberContract";
        }
    }

    /// <summary>
    /// Sets placeholder text on each input's label and replaces its onSubmit with this page's
    /// validator. Validation happens only on submit, not on every keystroke.
    /// </summary>
    void AddInputSubmit()
    {
        if (accountInput != null && accountInput.GetComponent<UIInput>() != null)
        {
            accountInput.GetComponent<UIInput>().label.text = account_d_Str;
            accountInput.GetComponent<UIInput>().onSubmit = OnAccountInputSubmit;
        }
        if (passInput != null && passInput.GetComponent<UIInput>() != null)
        {
            passInput.GetComponent<UIInput>().label.text = pass_d_Str;
            passInput.GetComponent<UIInput>().onSubmit = OnPasswdInputSubmit;
        }
        if (confirmPassInput != null && confirmPassInput.GetComponent<UIInput>() != null)
        {
            confirmPassInput.GetComponent<UIInput>().label.text = confirm_d_Str;
            confirmPassInput.GetComponent<UIInput>().onSubmit = OnConfirmPasswdInputSubmit;
        }
        if (playerNameInput != null && playerNameInput.GetComponent<UIInput>() != null)
        {
            playerNameInput.GetComponent<UIInput>().label.text = playerName_d_Str;
            playerNameInput.GetComponent<UIInput>().onSubmit = OnNicknameInputSubmit;
        }
    }

    void AddCheckBoxEvent()
    {
        if (checkBox != null && checkBox.GetComponent<UICheckbox>() != null)
        {
            checkBox.GetComponent<UICheckbox>().onStateChange = OnCheckBoxStateChange;
        }
    }

    /// <summary>
    /// Replaces any TweenScale with one that grows the content from zero to full size over
    /// PageDurationTime. PageLeaveFunction later plays this same tween backwards.
    /// </summary>
    void AddScreenMotion()
    {
        TweenScale ts = contentScreen.GetComponent<TweenScale>();
        if (ts != null)
        {
            Destroy(ts);
        }
        ts = contentScreen.AddComponent<TweenScale>();
        ts.method = UITweener.Method.EaseInOut;
        ts.duration = UIAnimationControler.PageDurationTime;
        ts.from = Vector3.zero;
        ts.to = Vector3.one;
        ts.Reset();
        ts.Play(true);
    }

    /// <summary>
    /// Text is stripped with NGUITools.StripSymbols before checking. Empty text and text containing
    /// CJK ideographs are rejected without a message box. Only a missing '@' or '.' produces a
    /// message box, using title 927 and body 940.
    /// </summary>
    void OnAccountInputSubmit(string inputStr)
    {
        string text = NGUITools.StripSymbols(inputStr);
        if (string.IsNullOrEmpty(text))
        {
            CheackMark(0, false);
            m_bCheckAccountFormat = false;
            CheckOKEnabled();
            return;
        }

        // The range U+4E00 to U+9FFF covers the CJK Unified Ideographs block.
        int start = System.Convert.ToInt32("4e00", 16);
        int end = System.Convert.ToInt32("9fff", 16);
        bool check_a = false;
        bool check_b = false;

        for (int i =0; i< text.Length; i++)
        {
            int utf32 = char.ConvertToUtf32(text, i);
            if (utf32 >= start && utf32 <= end)
            {
                CheackMark(0, false);
                m_bCheckAccountFormat = false;
                CheckOKEnabled();

                return;
            }
            // Only the presence of '@' and '.' is checked, not where they appear or in what order.
            // For example, "a.b@c" passes, while "abc@def" fails because it has no '.'.
            if (text[i] == '@'){
                check_a = true;
            }
            else if (text[i] == '.'){
                check_b = true;
            }
        }

        if (!check_a || !check_b)
        {
            CheackMark(0, false);
            m_bCheckAccountFormat = false;
            CheckOKEnabled();

            ShowUpdateVersionMsgBox(927, 940);
            return;
        }

        CheackMark(0, true);
        m_bCheckAccountFormat = true;
        CheckOKEnabled();
    }

    /// <summary>
    /// The length must be between 8 and 20 characters inclusive after stripping, so empty text also
    /// fails here. For example, 7 characters fails and 20 passes. Both failure paths show the
    /// 928/951 message box.
    /// </summary>
    void OnPasswdInputSubmit(string inputStr)
    {
        string text = NGUITools.StripSymbols(inputStr);
        if (text.Length < 8 || text.Length > 20)
        {
            CheackMark(1, false);
            m_bCheckPasswdFormat = false;
            CheckOKEnabled();

            ShowUpdateVersionMsgBox(928, 951);
            return;
        }

        int start = System.Convert.ToInt32("4e00", 16);
        int end = System.Convert.ToInt32("9fff", 16);

        for (int i = 0; i < text.Length; i++)
        {
            int utf32 = char.ConvertToUtf32(text, i);
            if (utf32 >= start && utf32 <= end)
            {
                CheackMark(1, false);
                m_bCheckPasswdFormat = false;
                CheckOKEnabled();

                ShowUpdateVersionMsgBox(928, 951);
                return;
            }
        }

        CheackMark(1, true);
        m_bCheckPasswdFormat = true;
        CheckOKEnabled();
    }

    /// <summary>
    /// The confirmation is compared with the current text of the password input, stripped the same
    /// way. A mismatch is reported first (body 946). After that come the 8 to 20 length check (body
    /// 951) and the CJK check (body 946).
    /// </summary>
    void OnConfirmPasswdInputSubmit(string inputStr)
    {
        string pwd = NGUITools.StripSymbols(passInput.GetComponent<UIInput>().text);
        string confirmpwd = NGUITools.StripSymbols(inputStr);
        if (pwd != confirmpwd)
        {
            CheackMark(2, false);
            m_bCheckConfirmPasswdFormat = false;
            CheckOKEnabled();

            ShowUpdateVersionMsgBox(928, 946);

            return;
        }

        if (confirmpwd.Length < 8 || confirmpwd.Length > 20)
        {
            CheackMark(2, false);
            m_bCheckConfirmPasswdFormat = false;
            CheckOKEnabled();

            ShowUpdateVersionMsgBox(928, 951);
            return;
        }

        int start = System.Convert.ToInt32("4e00", 16);
        int end = System.Convert.ToInt32("9fff", 16);

        for (int i = 0; i < confirmpwd.Length; i++)
        {
            int utf32 = char.ConvertToUtf32(confirmpwd, i);
            if (utf32 >= start && utf32 <= end)
            {
                CheackMark(2, false);
                m_bCheckConfirmPasswdFormat = false;
                CheckOKEnabled();

                ShowUpdateVersionMsgBox(928, 946);
                return;
            }
        }


        CheackMark(2, true);
        m_bCheckConfirmPasswdFormat = true;
        CheckOKEnabled();
    }

    /// <summary>
    /// Empty text is rejected without a message box. Otherwise the length must be 2 to 16
    /// inclusive, so a 17-character nickname shows the 936/943 box. Nicknames have no CJK
    /// restriction.
    /// </summary>
    void OnNicknameInputSubmit(string inputStr)
    {
        string text = NGUITools.StripSymbols(inputStr);
        if (string.IsNullOrEmpty(text))
        {
            CheackMark(3, false);
            m_bCheckNicknameFormat = false;
            CheckOKEnabled();
            return;
        }

        if (text.Length > 16 || text.Length < 2)
        {
            CheackMark(3, false);
            m_bCheckNicknameFormat = false;
            CheckOKEnabled();

            ShowUpdateVersionMsgBox(936, 943);
            return;
        }

        CheackMark(3, true);
        m_bCheckNicknameFormat = true;
        CheckOKEnabled();
    }

    /// <summary>
    /// Records agreement but deliberately does not gate the OK collider, because agreement is
    /// checked on click.
    /// </summary>
    void OnCheckBoxStateChange(bool state)
    {
        m_bAgreeRule = state;
        CheckOKEnabled();
    }


    /// <summary>
    /// Only the four format flags decide whether the collider is enabled. With valid fields but no
    /// agreement, OK stays clickable and OnOK reports the missing agreement through
    /// OnCheckBoxFalseFN.
    /// </summary>
    void CheckOKEnabled()
    {
        if (okBtn != null && okBtn.GetComponent<BoxCollider>() != null)
        {
            if (m_bCheckAccountFormat && m_bCheckPasswdFormat && m_bCheckConfirmPasswdFormat && m_bCheckNicknameFormat)
            {
                okBtn.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                okBtn.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

	/// <summary>
	/// The contract text stores line breaks as "&lt;br&gt;", and these become newlines before it is
	/// shown through ServerInterface.MessageBox.
	/// </summary>
	private void OnGameContract()
	{
        //Invoke a message box to open gameContract and show string
		string notation = gameContractStr.Replace("<br>", "\n");
		ServerInterface.MessageBox(gameContractTitleStr, notation);
	}

	private void OnMemberContract()
	{
        //Invoke a message box to open memberContract and show string
        string notation = memberContractStr.Replace("<br>", "\n");
        ServerInterface.MessageBox (memberContractTitleStr, notation);
	}

	/// <summary>
	/// The format flags are re-checked here as a second guard behind the collider. All four values
	/// are re-read from the inputs and stripped, rather than taken from the submit handlers.
	/// </summary>
	private void OnOK()
	{
		if (m_bAgreeRule)
		{
            if (!m_bCheckAccountFormat || !m_bCheckPasswdFormat || !m_bCheckConfirmPasswdFormat || !m_bCheckNicknameFormat)
			{
				return;
			}

            string account = NGUITools.StripSymbols(accountInput.GetComponent<UIInput>().text);
            string pwd = NGUITools.StripSymbols(passInput.GetComponent<UIInput>().text);
            string confirmpwd = NGUITools.StripSymbols(confirmPassInput.GetComponent<UIInput>().text);
            string nickname = NGUITools.StripSymbols(playerNameInput.GetComponent<UIInput>().text);

			//Force set fcmtype
			string fcmtype = NGUITools.StripSymbols(accountInput.GetComponent<UIInput>().text);
			
			// All five values must be non-empty. Since fcmtype is read from the account input,
			// this condition repeats the account check.
			if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(pwd) && !string.IsNullOrEmpty(confirmpwd)
			    && !string.IsNullOrEmpty(nickname) && !string.IsNullOrEmpty(fcmtype))
			{
				// The order passed to OnRegister is account, nickname, password, confirmation,
				// then account again as the fifth entry. Receivers depend on these positions.
				List<string> param = new List<string>();
				param.Add(account);
				param.Add(nickname);
				param.Add(pwd);
				param.Add(confirmpwd);
				param.Add(account);

				if(OnRegister != null)
				{
					OnRegister(param.ToArray());
				}
			}
		}
		else
		{
			if (OnCheckBoxFalseFN != null)
				OnCheckBoxFalseFN();
		}
	}

    /// <summary>
    /// OnCancelFN runs only after the closing animation has finished, and just before the page is
    /// destroyed.
    /// </summary>
    void OnCancel() 
    { 
        //before destroy object
        LeaveFunction(OnCancelFN); 
    }

    /// <summary>
    /// The scale tween plays backwards, and waitSec should match its duration so the callback and
    /// the destroy come after the animation.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
    {
        if (contentScreen != null && contentScreen.GetComponent<TweenScale>() != null)
        {
            contentScreen.GetComponent<TweenScale>().Play(false);
        }

        yield return new WaitForSeconds(waitSec);
        //after animation play finish

        if (leaveFunction != null)
        {
            leaveFunction();
        }
        SelfDestroyFunction();
    }

    /// <summary>
    /// The same closing sequence as the overload above, without a callback.
    /// </summary>
    IEnumerator PageLeaveFunction(float waitSec)
    {
        if (contentScreen != null && contentScreen.GetComponent<TweenScale>() != null)
        {
            contentScreen.GetComponent<TweenScale>().Play(false);
        }

        yield return new WaitForSeconds(waitSec);
        //after animation play finish

        SelfDestroyFunction();
    }

    void SelfDestroyFunction()
    {
        Destroy(gameObject);
    }
    #endregion


    #region Public Function


    /// <summary>
    /// Disabling the page, for example by deactivating a parent, destroys it, so a hidden page
    /// cannot be shown again.
    /// </summary>
    void OnDisable()
    {
        SelfDestroyFunction();
    }

    public void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.PageDurationTime));
    }

    public void LeaveFunction(CallBackDelegate leaveFunction)
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.PageDurationTime, leaveFunction));
    }

    /// <summary>
    /// A passing field gets sprite "2_0313_p1" and a failing one gets "6_0218_p9". A null entry, or
    /// one without a UISprite, is skipped.
    /// </summary>
    void CheackMark(int index, bool enable)
    {
        if (marks[index] != null && marks[index].GetComponent<UISprite>() != null)
        {
            if (enable)
            {
                marks[index].GetComponent<UISprite>().spriteName = "2_0313_p1";
            }
            else
            {
				marks[index].GetComponent<UISprite>().spriteName = "6_0218_p9";
            }
        }
    }

    /// <summary>
    /// On destruction, this component is handed to MRelease.ClearAllObjectPoint.
    /// </summary>
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    #endregion

}
