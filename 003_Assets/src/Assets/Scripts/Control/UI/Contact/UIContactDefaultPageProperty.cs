/*
 * Runs the main contact page. Awake fills its labels with strings from Game.StaticData by id, and
 * OnPageShow registers the page with UISceneManager as the back target and plays the enter
 * animation. isPageOut lets a leave start only once per show. OnBack also tells mainPageManager to
 * close the page after the exit animation, while LeaveFunction only plays that animation.
 */
using UnityEngine;
using System.Collections;

public class UIContactDefaultPageProperty : MonoBehaviour {
	
	public NGUIControlLabel m_TitleLabel;
	
	public NGUIControlLabel m_BackLabel;
	
	public UILabel m_FriendListLabel;
	
	public UILabel m_InviterListLabel;
	
	public UILabel m_SearchContactLabel;
	
	public UILabel m_ShareLabel;

	/// <summary>
	/// The main page manager.
	/// </summary>
	public GameObject mainPageManager;
	
	/// <summary>
	/// The ui anim controller.
	/// </summary>
	public UIAnimationControler uiAnimControler;

	/// <summary>
	/// Set when a leave starts and cleared by OnPageShow, so repeated back presses start only one
	/// leave.
	/// </summary>
	private bool isPageOut = false;


	private void OnPageShow() {
		UISceneManager.Instance.SetBackPage(gameObject, "OnBack");
		uiAnimControler.PlayUIAnimation(true);
		isPageOut = false;
	}
	
	void Awake() {
		if (m_TitleLabel != null) {
			m_TitleLabel.text = Game.StaticData.Instance.FindString(703);
		}

		if (m_FriendListLabel != null) {
			m_FriendListLabel.text = Game.StaticData.Instance.FindString(710);
		}

		if (m_InviterListLabel != null) {
			m_InviterListLabel.text = Game.StaticData.Instance.FindString(711);
		}

		if (m_SearchContactLabel != null) {
			m_SearchContactLabel.text = Game.StaticData.Instance.FindString(712);
		}

		if (m_ShareLabel != null) {
			m_ShareLabel.text = Game.StaticData.Instance.FindString(713);
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	void OnBack() {
		if (isPageOut) {
			return;
		}
		isPageOut = true;
		StartCoroutine(LeavePageDelay(UIAnimationControler.TitleLeftMoveTime));
	}

	/// <summary>
	/// Leaves the page delay.
	/// </summary>
	/// <returns>The page delay.</returns>
	/// <param name="waitSec">Wait sec.</param>
	IEnumerator LeavePageDelay(float waitSec) {
		uiAnimControler.PlayUIAnimation(false);
		yield return new WaitForSeconds(waitSec);
		// The page's own GameObject is the argument so the manager knows which page to close; no
		// error arises if mainPageManager lacks the method.
		mainPageManager.SendMessage ("CloseContactPage", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public void LeaveFunction() {
		if (isPageOut) {
			return;
		}
		isPageOut = true;
		uiAnimControler.PlayUIAnimation(false);
	}

	/// <summary>
	/// Closes the contact page after a delay.
	/// </summary>
	/// <param name="waitSec">Wait sec.</param>
	IEnumerator HideAllPage(float waitSec) {
		// Sends the same close message as LeavePageDelay, but plays no exit animation before the
		// wait.
		yield return new WaitForSeconds(waitSec);
		mainPageManager.SendMessage ("CloseContactPage", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
