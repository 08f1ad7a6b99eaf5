/*
 * Receives the Contact_ messages sent by contact rows, turns the sending row into its index in the
 * ListManager's items, and hands that index to PageManagerControl. Enabling flags the table for
 * layout and asks the page manager to refresh. Disabling clears all rows, so the list is rebuilt
 * each time it is shown.
 */
using UnityEngine;

public class UIContactListManagerControl : MonoBehaviour {
	
	public UIContactPageManagerControl PageManagerControl;

	public ListManager m_listMgr;
	
	public UIDraggablePanel m_dragPanel;
	
	public NGUIControlLabel m_counterLabel;
	
	void Awake() {
		if (m_listMgr == null) {
			m_listMgr = GetComponent<ListManager>();
		}
	}

	void OnDestroy()
	{
		m_counterLabel = null;
		MRelease.ClearAllObjectPoint(this);
	}

	void OnEnable() {
		if (m_listMgr) {
			m_listMgr.AdjustTable = true;
		}
		if (PageManagerControl) {
			PageManagerControl.Refresh();
		}
	}
	
	void OnDisable() {
		Clear();
	}

	public void Contact_ShowContactDetail(GameObject sender) {
		int index = -1;
		if (_IsValid(sender, out index)) {
			if (PageManagerControl) {
				PageManagerControl.OnShowContactDetail(index);
			}
		}
	}

	public void Contact_RemoveContact(GameObject sender) {
		int index = -1;
		if (_IsValid(sender, out index)) {
			if (PageManagerControl) {
				PageManagerControl.OnRemoveContact(index);
			}
		}
	}
	
	public void Contact_AddContact(GameObject sender) {
		int index = -1;
		if (_IsValid(sender, out index)) {
			if (PageManagerControl) {
				PageManagerControl.OnAddContact(index);
			}
		}
	}
	
	/// <summary>
	/// Index is -1 and the result false when there is no list, the list is empty, or the sender is
	/// not one of its items; row 0 is valid.
	/// </summary>
	protected bool _IsValid(GameObject sender, out int index) {
		index = -1;
		if (m_listMgr == null 
		    || m_listMgr.Items == null 
		    || m_listMgr.Items.Count == 0) {
			return false;
		}
		
		index = m_listMgr.Items.IndexOf(sender);
		return (index != -1);
	}

	public void Clear() {
		if (m_listMgr == null) {
			return ;
		}
		
		m_listMgr.ClearListItems();
	}
	
	public GameObject Add() {
		// Returns null instead of adding when the list, its items or its ItemReference are
		// missing.
		if (m_listMgr == null 
		    || m_listMgr.Items == null
		    || m_listMgr.ItemReference == null) {
			return null;
		}

		GameObject go = m_listMgr.AddListItem();
		return go;
	}

	public void TableReposition() {
		if (m_listMgr == null 
		    || m_listMgr.Items == null
		    || m_listMgr.ItemReference == null) {
			return ;
		}

		// Requests a new layout, then calls Press(false) on the drag panel as if a drag had ended.
		m_listMgr.AdjustTable = true;
		
		if (m_dragPanel) {
			m_dragPanel.Press(false);
		}
	}
	
	public string ListCounter {
		set {
			if (m_counterLabel != null) {
				m_counterLabel.text = value;
			}
		}
	}
}
