/*
 * Holds the list, confirm and result page components for a contact page and gives
 * UIContactListManagerControl the hooks it calls with refresh requests and row indices. The hooks
 * do nothing here and are virtual so a derived class can handle them. ContactPageType tells which
 * kind of list the page shows.
 */
using UnityEngine;

public class UIContactPageManagerControl : MonoBehaviour {
	
	public enum ContactType
	{
		undefined = -1,
		Friend = 0,
		Inviter = 1,
	}

	public UIPageManagerControl m_PageManager;
	
	public UIContactListManagerControl m_ListManager;
	
	public UIContactConfirmActionPageProperty m_ConfirmActionProperty;
	
	public UIContactResultPageProperty m_ResultProperty;
	
	public ContactType ContactPageType = ContactType.undefined;

	public UIAnimationControler uiAnimControler;

	void Awake() {
		// Falls back to a UIPageManagerControl on the same object when none is assigned.
		if (m_PageManager == null) {
			m_PageManager = GetComponent<UIPageManagerControl>();
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	virtual public void Refresh() {
	}
	
	virtual public void OnPageShow() {
	}
	
	virtual public void OnShowContactDetail(int id) {}

	virtual public void OnAddContact(int id) {}

	virtual public void OnRemoveContact(int id) {}
	
	public UIContactListManagerControl ContactListManager {
		get {
			return m_ListManager;
		}
	}
	
	public UIContactConfirmActionPageProperty ConfirmActionUIProperty {
		get {
			return m_ConfirmActionProperty;
		}
	}
	
	public UIContactResultPageProperty ResultUIProperty {
		get {
			return m_ResultProperty;
		}
	}
}
