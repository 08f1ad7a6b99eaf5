/*
 * Runs the invite-code entry page. ShowInvitationCode plays the page's opening animation,
 * registers InputInviteCode as the server's reply handler and hides the warning bar. The OK button
 * sends the typed code through ServerAssist, and the reply type then picks the warning text and
 * which handler the warning button calls. A reply of 0 leads to OnComfirmBtnClick, which marks the
 * code as used and leaves the page; any other value leads to OnErrorBtnClick, which only closes
 * the bar. Leaving plays the exit animation, waits TitleLeftMoveTime, runs OnBackFunction if one
 * is set, then destroys the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class InvitationCodeManager : MonoBehaviour {

    public delegate void CallBackDelegate();

	public GameObject WarningBar;
    public GameObject WarnBtnRef;

    public GameObject tweenObject;
	
    public UIInput InputLabel;
	public UILabel WarningTitle;
    public UILabel WarningInfo;

    public UIAnimationControler uiAnimControler;

    public InvitationCodeManager.CallBackDelegate OnBackFunction;
    
    public  ObjectStringManager stringManager;
	
    public int num = -1;
	
	// Use this for initialization
	void Start () {
        stringManager.ShowStringContent();
		
    }
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShowInvitationCode()
	{
        uiAnimControler.PlayUIAnimation(true);
		// Replies reach InputInviteCode only after this assignment, so this method must run before
		// the OK button is used.
		ServerMsgReciver.Instance.OnEnterInviteCode = InputInviteCode;
		NGUITools.SetActive(WarningBar,false);
    }
	void OnOkBtnClick()
	{
		ServerAssist.Instance.SendEnterInvitationCodeMsg(InputLabel.text);
	}
	void OnErrorBtnClick()
	{
		WarningBar.GetComponent<CreatConfirmName>().PlayCreatConfirmName(false);
		NGUITools.SetActive(WarningBar,false);
	}	
	void OnComfirmBtnClick()
	{
		WarningBar.GetComponent<CreatConfirmName>().PlayCreatConfirmName(false);
		NGUITools.SetActive(WarningBar,false);
		
		// A non-empty InvitationCodeUsed is what InvitationRewordManager.setRewardLabelColor
		// checks to mark reward slot 0 as earned.
		UIPlayerManager.Instance.SelfData.InvitationCodeUsed = "finish";
		OnBackBtnClick();
	}
	void InputInviteCode(int type)
    {
		// The same warning bar serves both outcomes: the button's UIButtonMessage functionName is
		// rewritten here, so the button calls whichever handler was set by the latest reply.
		if(type==0)
		{
			WarningTitle.text=StaticData.Instance.FindString(6027);
			WarningInfo.text=StaticData.Instance.FindString(6028);
			WarnBtnRef.GetComponent<UIButtonMessage>().functionName="OnComfirmBtnClick";
		}
		else
		{
			WarningTitle.text=StaticData.Instance.FindString(6025);
			WarningInfo.text=StaticData.Instance.FindString(6026);
			WarnBtnRef.GetComponent<UIButtonMessage>().functionName="OnErrorBtnClick";
		}
		NGUITools.SetActive(WarningBar,true);
		WarningBar.GetComponent<CreatConfirmName>().PlayCreatConfirmName(true);
		// Keeps the type of the latest server reply; it stays -1 until a reply arrives.
		num = type;
		print("num1 = "+num);
	}
	
	void OnBackBtnClick()
    {
        if (OnBackFunction != null)
        {
            // With a callback, the back page is also cleared through UISceneManager; without one,
            // the simpler overload runs and no TweenScale is played.
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnBackFunction));
            UISceneManager.Instance.SetBackPage(null, string.Empty);
        }
        else
        {
            StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
        }
    }

    IEnumerator PageLeaveFunction(float waitSec, InvitationCodeManager.CallBackDelegate leaveFunction)
    {
        uiAnimControler.PlayUIAnimation(false);

        // The TweenScale is optional, and when it is missing only the UI animation plays before
        // the wait.
        TweenScale tween = tweenObject.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.Play(false);
        }

        yield return new WaitForSeconds(waitSec);

        if (leaveFunction != null)
        {
            leaveFunction.Invoke();
        }

        SelfDestroyFunction();
    }

    IEnumerator PageLeaveFunction(float waitSec)
    {
        uiAnimControler.PlayUIAnimation(false);

        yield return new WaitForSeconds(waitSec);

        SelfDestroyFunction();
    }

    private void SelfDestroyFunction()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Disabling the page also destroys it, so the page is not kept to be shown again.
    /// </summary>
    void OnDisable()
    {
        SelfDestroyFunction();
    }

    public void LeaveFunction()
    {
        StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
    }
}
