/*
 * Forwards a contact row's detail, add and remove actions to EventReceiver as Contact_ messages,
 * passing the row's own GameObject so the receiver can tell which row was used. With no
 * EventReceiver set, each action does nothing.
 */
using UnityEngine;

public class UIContactInfoBarControl : MonoBehaviour {
	
	public GameObject EventReceiver;

	private UIContactInfoBarProperty m_UIProperty;
	
	void Awake() {
		m_UIProperty = GetComponent<UIContactInfoBarProperty>();
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public virtual void ShowContactDetail() {
		if (EventReceiver == null) {
			return;
		}
		
		EventReceiver.SendMessage("Contact_ShowContactDetail", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void RemoveContact() {
		if (EventReceiver == null) {
			return;
		}
		
		EventReceiver.SendMessage("Contact_RemoveContact", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void AddContact() {
		if (EventReceiver == null) {
			return;
		}
		
		EventReceiver.SendMessage("Contact_AddContact", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
