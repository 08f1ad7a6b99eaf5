/*
 * Shows one help text page. It sets the title and body, registers OnBackBtnClick as the scene's
 * back handler and plays the UI entrance and a 0-to-1 scale tween. Going back reverses both
 * animations, waits TitleLeftMoveTime, runs OnBackFunction if set, and destroys the page.
 * Disabling the object destroys it too.
 */
using UnityEngine;
using System.Collections;

public class HelperInforation : MonoBehaviour 
{
	public GameObject titleLabel;
	public GameObject titleShadow;
	public GameObject infoLabel;
	
	public GameObject tweenObject;
	
	public UIAnimationControler uiAnimControler;
	public ObjectStringManager stringManager;
	
	public delegate void CallBackDelegate();
	public CallBackDelegate OnBackFunction;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	public void ShowHelperInforation(string title, string info)
	{	
		stringManager.ShowStringContent();
		
		// The back handler is given by method name, so renaming OnBackBtnClick breaks the back
		// button.
		UISceneManager.Instance.SetBackPage(gameObject,"OnBackBtnClick");
		
		titleLabel.GetComponent<UILabel>().text = title;
		titleShadow.GetComponent<UILabel>().text = title;
		// "<br>" markers become line breaks, so "A<br>B" shows on two lines.
		string fixedInfo = info.Replace("<br>", "\n");
		infoLabel.GetComponent<UILabel>().text = fixedInfo;
		uiAnimControler.PlayUIAnimation(true);
		
		// An earlier TweenScale is removed so that repeated calls don't stack tweens; the fresh
		// one always starts from scale zero.
		TweenScale a = tweenObject.GetComponent<TweenScale>();
		if(a != null)
		{
			Destroy(a);
		}
		a = tweenObject.AddComponent<TweenScale>();
		a.method = UITweener.Method.EaseInOut;
		a.duration = 0.3f;
		a.from = new Vector3(0f,0f,0f);
		a.to = new Vector3(1f,1f,1f);
		a.Reset();
		a.Play(true);
		
	}
	
	private void OnBackBtnClick()
	{
		if(OnBackFunction != null)
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime, OnBackFunction));
		else
			StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
	
	private IEnumerator PageLeaveFunction(float waitSec,CallBackDelegate leaveFunction)
	{
		uiAnimControler.PlayUIAnimation(false);
		
		TweenScale a = tweenObject.GetComponent<TweenScale>();
		if(a != null)
		{
			// Playing backward shrinks the panel while the title animation leaves.
			a.Play(false);
		}
		
		
		yield return new WaitForSeconds(waitSec);
		if(leaveFunction != null)
			leaveFunction();
		SelfDestroyFunction();
	}
	
	private IEnumerator PageLeaveFunction(float waitSec)
	{
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	
	
	
	
	void OnDisable()
	{
		// Any deactivation ends the page's life, whether or not a leave animation ran.
		SelfDestroyFunction();
	}
	
	public void LeaveFunction()
	{
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
	private void SelfDestroyFunction()
	{
		Destroy(gameObject);
	}
}
