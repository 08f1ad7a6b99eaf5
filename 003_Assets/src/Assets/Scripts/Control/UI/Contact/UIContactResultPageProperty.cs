/*
 * Shows a one-button result popup. Setters fill its labels, OnPageShow scales the page in after a
 * delay, and OnConfirm shrinks it back before passing this page to onConfirm. The leave sequence
 * matches UIContactConfirmActionPageProperty, but there is no cancel button.
 */
using UnityEngine;
using System.Collections;

public class UIContactResultPageProperty : MonoBehaviour {

	public delegate void UIContactResultPageEvent(UIContactResultPageProperty sender);

	public UIContactResultPageEvent onConfirm;

	public UILabel TitleLabel;
	
	public UILabel DescriptionLabel;
	
	public NGUIControlLabel ConfirmLabel;

	public float OnPageShowDelayTime = 0.5f;

	public void OnPageShow() {
		// 缩放
		TweenScale tween = gameObject.GetComponent<TweenScale>();
		if (tween != null) {
			Destroy(tween);
		}
		// The fresh 0 to 1 tween first plays in reverse, toward zero scale, so the page stays
		// hidden until OnPageShowDelay plays it forward after OnPageShowDelayTime seconds, 0.5 by
		// default.
		tween = gameObject.AddComponent<TweenScale>();
		tween.method = UITweener.Method.EaseIn;
		tween.duration = 0.3f;
		tween.from = Vector3.zero;
		tween.to = new Vector3(1, 1, 1);
		tween.Reset();
		tween.Play(false);

		StartCoroutine(OnPageShowDelay(tween));
	}
	
	/// <summary>
	/// Plays the show tween after a delay.
	/// </summary>
	/// <param name='tween'>
	/// Tween.
	/// </param>
	IEnumerator OnPageShowDelay(TweenScale tween) {
		yield return new WaitForSeconds(OnPageShowDelayTime);
		tween.Play(true);
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnConfirm() {
		StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime, onConfirm));
	}
	
	public string Title {
		set {
			if (TitleLabel) {
				TitleLabel.text = value;
			}
		}
	}
	
	public string Description {
		set {
			if (DescriptionLabel) {
				DescriptionLabel.text = value;
			}
		}
	}

	public string Confirm {
		set {
			if (ConfirmLabel) {
				ConfirmLabel.text = value;
			}
		}
	}
	
	/// <summary>
	/// Leaves the page delay.
	/// </summary>
	/// <returns>
	/// The page delay.
	/// </returns>
	/// <param name='waitSec'>
	/// Wait sec.
	/// </param>
	IEnumerator LeavePageDelay(float waitSec, UIContactResultPageEvent function) {
		// With no TweenScale the callback runs at once. Otherwise the tween plays in reverse, and
		// after waitSec the scale is set to tween.to before the callback runs.
		TweenScale tween = gameObject.GetComponent<TweenScale>();
		if (tween != null) {
			tween.Play(false);
			yield return new WaitForSeconds(waitSec);
			gameObject.transform.localScale = tween.to;
		}
		if (function != null) {
			function(this);
		}
	}
}
