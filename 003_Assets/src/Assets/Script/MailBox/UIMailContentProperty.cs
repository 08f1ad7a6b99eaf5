/*
 * Drives a mail content popup. OnPageShow scales it up from zero and registers OnButton2Click as
 * the back action, and the setters fill its labels. Each button click plays the scale tween
 * backwards, waits, and then calls that button's callback.
 */
using UnityEngine;
using System.Collections;

public class UIMailContentProperty : MonoBehaviour 
{
	public UILabel m_TitleLabel;

	public UILabel m_ContextLabel;

	public NGUIControlLabel m_ConfirmButtonLabel;

	public NGUIControlLabel m_CancelButtonLabel;

	public delegate void CallBackDelegate();

	/// <summary>
	/// The callbacks may be left null; the click then only plays the closing animation.
	/// </summary>
	public CallBackDelegate OnButton1Function;

	public CallBackDelegate OnButton2Function;

	/// <summary>
	/// on page show
	/// </summary>
	public void OnPageShow()
	{
		//set animation
		TweenScale scale = gameObject.GetComponent<TweenScale>();
		if(scale != null)
		{
			// Any existing tween is removed so that the popup opens with these settings: a 0.2
			// second ease-in from scale zero to full size.
			UnityEngine.Object.Destroy(scale);
		}
		scale = gameObject.AddComponent<TweenScale>();
		scale.method = UITweener.Method.EaseIn;
		scale.duration = 0.2f;
		scale.from = Vector3.zero;
		scale.to = new Vector3(1f,1f,1f);
		scale.Reset();
		scale.Play(true);
		
		// The back action calls OnButton2Click by name, so going back behaves like pressing the
		// second button.
		UISceneManager.Instance.SetBackPage(gameObject,"OnButton2Click");
	}

	// UI 控制 function ////////////////////////////////////////////////////
	/// <summary>
	/// to clear all refrence
	/// </summary>
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}


	// UI access property /////////////////////////////////////////////////

	public string Title
	{
		set
		{
			if(m_TitleLabel != null)
			{
				m_TitleLabel.text = value;
			}
		}
	}

	public string Context
	{
		set
		{
			if(m_ContextLabel != null)
			{
				m_ContextLabel.text = value;
			}
		}
	}

	public string Confirm
	{
		set
		{
			if(m_ConfirmButtonLabel != null)
			{
				m_ConfirmButtonLabel.text = value;
			}
		}
	}

	public string Cancel
	{
		set
		{
			if(m_CancelButtonLabel != null)
			{
				m_CancelButtonLabel.text = value;
			}
		}
	}

	void OnButton1Click()
	{
		StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime,OnButton1Function));
	}

	void OnButton2Click()
	{
		StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime,OnButton2Function));
	}

	IEnumerator LeavePageDelay(float waitSec,CallBackDelegate function)
	{
		TweenScale scale = gameObject.GetComponent<TweenScale>();
		// Without a TweenScale there is no wait, and the callback runs right away.
		if(scale != null)
		{
			scale.Play(false);
			yield return new WaitForSeconds(waitSec);
			// After the reverse tween, the scale is put back to full size before the callback
			// runs.
			gameObject.transform.localScale = scale.to;
		}

		if(function != null)
		{
			function();
		}
	}
}
