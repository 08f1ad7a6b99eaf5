/*
 * Drives a confirm popup for the contact pages. Text setters fill its labels, PageUIType lays out
 * one or two buttons, and OnPageShow scales the page in. OnConfirm and OnCancel shrink the page
 * back, wait UIAnimationControler.TitleLeftMoveTime, then pass this page to the onConfirm or
 * onCancel delegate.
 */
using UnityEngine;
using System.Collections;

public class UIContactConfirmActionPageProperty : MonoBehaviour {
	
	public delegate void UIContactConfirmActionEvent(UIContactConfirmActionPageProperty sender);

	public enum UIType
	{
		undefined = -1,
		Confirm = 0,
		ConfirmCancel = 1,
	}

	public UIContactConfirmActionEvent onConfirm;
	
	public UIContactConfirmActionEvent onCancel;
	
	public UILabel TitleLabel;
	
	public UILabel DescriptionLabel;
	
	public NGUIControlLabel ConfirmLabel;
	
	public NGUIControlLabel CancelLabel;
	
	public UIContactInfoBarProperty InfoBarProperty;
	
	public GameObject ConfirmButton;
	
	public GameObject CancelButton;
	
	private UIType m_Type = UIType.undefined;

	public void OnPageShow() {
		// 缩放
		TweenScale tween = gameObject.GetComponent<TweenScale>();
		// Any earlier TweenScale is destroyed so each show starts from a fresh tween that scales
		// from 0 to 1 over 0.3 seconds.
		if (tween != null) {
			Destroy(tween);
		}
		tween = gameObject.AddComponent<TweenScale>();
		tween.method = UITweener.Method.EaseIn;
		tween.duration = 0.3f;
		tween.from = Vector3.zero;
		tween.to = new Vector3(1, 1, 1);
		tween.Reset();
		tween.Play(true);
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnConfirm() {
		StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime, onConfirm));
	}
	
	void OnCancel() {
		StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime, onCancel));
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
	
	public string Cancel {
		set {
			if (CancelLabel) {
				CancelLabel.text = value;
			}
		}
	}
	
	public UIContactInfoBarProperty ContactInfoProperty {
		get {
			return InfoBarProperty;
		}
	}
	
	public UIType PageUIType {
		set {
			// m_Type starts as undefined, so assigning undefined first does nothing. Confirm
			// centers the single confirm button and hides cancel, while any other value puts
			// confirm at x -120 and cancel at x 120.
			if (m_Type == value) {
				return;
			}
			
			m_Type = value;
			if (m_Type == UIType.Confirm) {
				if (ConfirmButton) {
					ConfirmButton.transform.localPosition = new Vector3(0,-130,-10);
				}
				if (CancelButton) {
					CancelButton.SetActiveRecursively(false);
				}
			} else {
				if (ConfirmButton) {
					ConfirmButton.transform.localPosition = new Vector3(-120,-130,-10);
				}
				if (CancelButton) {
					CancelButton.SetActiveRecursively(true);
					CancelButton.transform.localPosition = new Vector3(120,-130,-10);
				}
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
	IEnumerator LeavePageDelay(float waitSec, UIContactConfirmActionEvent function) {
		// Without a TweenScale the callback runs at once with no wait. With one, the tween plays
		// in reverse, and after the wait the scale is set to tween.to before the callback runs.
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
	
	public void LeaveFunction() {

	}
}
