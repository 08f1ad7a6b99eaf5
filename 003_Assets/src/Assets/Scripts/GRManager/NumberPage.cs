/*
 * Shows a page where the player types a code and sends it to the server for redemption. Opening
 * plays a scale-in tween, and leaving plays a timed exit that can run a callback before the page
 * destroys itself. ShowNumberPage must be called after the page is created, and it registers
 * OnBackBtnClick with UISceneManager as the scene's back handler.
 */
using UnityEngine;
using System.Collections;

public class NumberPage : MonoBehaviour {
	
	public delegate void CallBackDelegate();
	
	public GameObject title;
	public GameObject titleShadow;
	public GameObject tweenObject;
	public GameObject SNumber;
	public UIAnimationControler uiAnimControler;
	public ObjectStringManager stringManager;
	/// <summary>
	/// Set by whoever opens the page. When it is non-null, going back runs it after the exit
	/// animation.
	/// </summary>
	public CallBackDelegate OnBackFunction = null;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowNumberPage()
	{		
		stringManager.ShowStringContent();
		uiAnimControler.PlayUIAnimation(true);
		UISceneManager.Instance.SetBackPage(gameObject, "OnBackBtnClick");
		title.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(796);
		titleShadow.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(796);
		// Any earlier TweenScale is removed, so each show starts a new tween from scale zero to
		// one over 0.3 seconds.
		TweenScale tween = tweenObject.GetComponent<TweenScale>();
		if(tween != null)
		{
			Destroy(tween);
		}
		tween = tweenObject.AddComponent<TweenScale>();
		tween.method = UITweener.Method.EaseInOut;
		tween.duration = 0.3f;
		tween.from = new Vector3(0f, 0f, 0f);
		tween.to = new Vector3(1f, 1f, 1f);
		tween.Reset();
		tween.Play(true);
	}
	
	void OnSendNumber()
	{
		// NGUITools.StripSymbols removes NGUI markup symbols from the typed text before it is
		// sent.
		string promoCode = NGUITools.StripSymbols(SNumber.GetComponent<UIInput>().text);
		Debug.Log("test" + promoCode);
        
		ServerAssist.Instance.SendRedeemPromoCode(promoCode);
		// The server's answer is not handled here; this only shows the waiting page.
		ServerMsgReciver.Instance.ShowWaitingPage();		
	}
	
	void OnBackBtnClick()
	{
		// leave page call-back function
		if (OnBackFunction != null) {
			// With a callback, the back page is also cleared. Without one, only the exit runs and
			// the page is destroyed after the wait.
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnBackFunction));
			UISceneManager.Instance.SetBackPage(null, string.Empty);
		}
		else
		{
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
		}
	}

	/// <summary>
	/// Reverses the scale tween and waits waitSec for the title animation. It then runs the
	/// callback, if any, and destroys the page.
	/// </summary>
	IEnumerator PageLeaveFunction(float waitSec, CallBackDelegate leaveFunction)
	{
		uiAnimControler.PlayUIAnimation(false);
		TweenScale tween = tweenObject.GetComponent<TweenScale>();
		if(tween != null)
		{
			tween.Play(false);
		}
		yield return new WaitForSeconds(waitSec);
		if (leaveFunction != null) {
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
	
	/// <summary>
	/// Disabling the object also destroys it, so deactivating the page ends it.
	/// </summary>
	void OnDisable()
	{
		SelfDestroyFunction();
	}
	
	public void LeaveFunction()
	{		 
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
	
	void SelfDestroyFunction()
	{
		// 場面切替え
		Destroy(gameObject);
	}	
}
