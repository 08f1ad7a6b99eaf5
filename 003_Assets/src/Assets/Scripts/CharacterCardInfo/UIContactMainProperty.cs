/*
 * Holds inspector-assigned references to the friend page, inviter page and contact searcher, which
 * UIContactMainControl reads through the properties; RequireComponent makes Unity add that control
 * alongside.
 */
using UnityEngine;

[RequireComponent( typeof(UIContactMainControl) )]
public class UIContactMainProperty : MonoBehaviour
{
	public UIFriendPageManagerControl		m_FriendPageManagerControl;
	public UIInviterPageManagerControl		m_InviterPageManagerControl;
	public UIContactSearcherControl			m_ContactSearcherControl;
	
	public UIFriendPageManagerControl	FriendPageManager
	{
		get
		{
			return m_FriendPageManagerControl;
		} 
	}
	public UIInviterPageManagerControl	InviterPageManager
	{
		get
		{
			return m_InviterPageManagerControl;
		} 
	}
	public UIContactSearcherControl	ContactSearcherControl
	{
		get
		{
			return m_ContactSearcherControl;
		} 
	}
	void OnDestroy()
    {
		// References are dropped on destroy, so the sub-controls are no longer reachable through
		// this component.
		m_FriendPageManagerControl = null;
		m_InviterPageManagerControl = null;
		m_ContactSearcherControl = null;
		MRelease.ClearAllObjectPoint(this);
    }
}
