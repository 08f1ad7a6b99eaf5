using UnityEngine;
using Game.Contact;

// Search-a-friend page of the contact page: search by player ID, show the one found and invite him
public class UIContactSearcherControl : MonoBehaviour {

	enum FloatingPagesID //corrspond with floating pages in the page manager so careful with the order
	{
		Found,
		Fail,
	}

	public UIPageManagerControl m_PageManager;

	public UIInput m_IDInput;

	public UIContactInfoBarProperty m_FoundInfoBar;

	private CContactInfo m_FoundContactInfo = null;

	void Awake() {
		if (m_PageManager == null) {
			m_PageManager = GetComponent<UIPageManagerControl>();
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	// search button
	void OnSearch() {
		if (m_IDInput == null || UIContactMainControl.Instance == null) {
			return;
		}
		UIContactMainControl.Instance.SearchFriendByID(m_IDInput.text);
	}

	// invite the one found
	void OnInvite() {
		if (UIContactMainControl.Instance != null) {
			UIContactMainControl.Instance.InviteFriend(true);
		}
		FoundContactInfo = null;
		if (m_PageManager != null) {
			m_PageManager.ShowDefaultPage();
		}
	}

	// do not invite, back to the search
	void OnCancel() {
		if (UIContactMainControl.Instance != null) {
			UIContactMainControl.Instance.InviteFriend(false);
		}
		FoundContactInfo = null;
		if (m_PageManager != null) {
			m_PageManager.ShowDefaultPage();
		}
	}

	public void OnSearchFound() {
		if (m_FoundInfoBar != null) {
			m_FoundInfoBar.AssignContactInfo(m_FoundContactInfo);
		}
		if (m_PageManager != null) {
			m_PageManager.ShowFloatingPage((int)FloatingPagesID.Found);
		}
	}

	public void OnSearchFail() {
		if (m_PageManager != null) {
			m_PageManager.ShowFloatingPage((int)FloatingPagesID.Fail);
		}
	}

	public CContactInfo FoundContactInfo {
		get {
			return m_FoundContactInfo;
		}
		set {
			m_FoundContactInfo = value;
		}
	}
}
