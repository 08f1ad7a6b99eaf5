/*
 * Drives the contact screen. It fills the friend and inviter lists from CGameContactManager's
 * sorted lists, passes user actions to that manager, and routes the manager's results to the
 * sub-pages reached through the sibling UIContactMainProperty. Awake stores the component in a
 * static instance and runs Synchronize, which refreshes friends, inviters and staters only when
 * both the contact manager and the static data exist. Rows are listed from the end of each sorted
 * list backwards, so every method that takes an index converts row i to list index Count-1-i.
 * Friend rows are added in two passes: a first batch at once and the rest from a coroutine after a
 * short wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Contact;
public class UIContactMainControl : MonoBehaviour {
	public delegate void AfterBattleInviteCallback();

	public delegate void PageCloseEvent();
	/// <summary>
	/// Invoked by CloseContactPage; while it is null, closing does nothing.
	/// </summary>
	public PageCloseEvent OnPageClose = null;

	public delegate void RefreshFriendDelayInfo(List<GameObject> Delaylist);
	/// <summary>
	/// Called by the delayed friend pass with the complete row list once every row has been added.
	/// </summary>
	public RefreshFriendDelayInfo OnRefreshFriendDelayInfo = null;
	public GameObject CardInfomationPrefab = null;
	private static UIContactMainControl m_Inst = null;
	private UIContactMainProperty m_UIProperty = null;
	private GameObject m_CurrentCardInfo = null;
	/// <summary>
	/// Seconds the second friend pass waits before adding the remaining rows.
	/// </summary>
	private float RefreshFriendDelayTime = 0.5f;
	/// <summary>
	/// The first friend pass adds up to RefreshFriendDelayNum+1 rows, which is 16 with this value,
	/// and the rest come from the delayed pass.
	/// </summary>
	private int RefreshFriendDelayNum = 15;
	// Use this for initialization
	void Awake () {
		// Instance returns whichever component ran Awake most recently.
		m_Inst = this;
		m_UIProperty = gameObject.GetComponent<UIContactMainProperty>();
		Synchronize();
	}

	void OnDestroy()
    {
		MRelease.ClearAllObjectPoint(this);
    }

	public void CloseContactPage(){
		if(OnPageClose != null){
			OnPageClose();
		}
	}

	public void ShowFriendPage(){
		UIPageManagerControl UIPageManager = gameObject.GetComponent<UIPageManagerControl>();
		if(UIPageManager != null){
			UIPageManager.ShowPage((int)EUIFriendPageManager.UIFriendPageManager);		
		}
	}

	public void ShowInviterPage(){
		UIPageManagerControl UIPageManager = gameObject.GetComponent<UIPageManagerControl>();
		if(UIPageManager != null){
			UIPageManager.ShowPage((int)EUIFriendPageManager.UIInviterPageManager);		
		}
	}

	IEnumerator ShowPageDelay(float waitSec,int pageID,UIPageManagerControl control)
	{
		yield return new WaitForSeconds(waitSec);
		
		if(control != null)
		{
			control.ShowPage((int)EUIFriendPageManager.UIInviterPageManager);	
		}
		
	}

	public CContactInfo GetFriendInfo(int index){
		if( CGameContactManager.Instance == null)
			return null;
		List<CContactInfo> SortedFriendList = CGameContactManager.Instance.SortedFriendList;
		if( SortedFriendList == null)
		{
			return null;
		}
		// Example: with 5 friends, row 0 maps to list index 4 and row 4 to index 0; rows out of
		// range return null.
		index = SortedFriendList.Count-1-index;
		if( index < 0 || index >= SortedFriendList.Count)
		{
			return null;
		}
		return SortedFriendList[index];
	}
	public CContactInfo GetInviterInfo(int index){
		if( CGameContactManager.Instance == null)
			return null;
		List<CContactInfo> SortedInviterList = CGameContactManager.Instance.SortedInviterList;
		if( SortedInviterList == null)
		{
			return null;
		}
		index = SortedInviterList.Count-1-index;
		if( index < 0 || index >= SortedInviterList.Count)
		{
			return null;
		}
		return SortedInviterList[index];
	}

	public List<GameObject> RefreshFriend(){
		List<GameObject> OutputList = new List<GameObject>();
		if(UIProperty != null )
		{
			// Relies on CGameContactManager.Instance being non-null, which Synchronize checks
			// before calling.
			List<CContactInfo> SortedFriendList = CGameContactManager.Instance.SortedFriendList;
			UIFriendPageManagerControl UIFriendPageManager = UIProperty.FriendPageManager;
			if( UIFriendPageManager != null && UIFriendPageManager.ContactListManager != null){
				UIContactListManagerControl ContactListControl = UIFriendPageManager.ContactListManager;
				ContactListControl.Clear();
				ContactListControl.ListCounter = "0";
				// An inactive list is emptied and null is returned rather than an empty list, so
				// callers must handle null.
				if(!ContactListControl.gameObject.active)
					return null;
				
				if(SortedFriendList != null )
				{
					int iCount = SortedFriendList.Count;
					
					
					int itemCount = RefreshFriendDelayNum;
					// With fewer than RefreshFriendDelayNum friends, itemCount becomes Count-1, so
					// the loop reaches index 0 and lists everyone at once.
					if( RefreshFriendDelayNum > iCount)
					{
						itemCount = iCount - 1;
					}else
					{
						UIFriendPageManager.IsRefreshAgain = false;
					}
					
					// Example with 40 friends: this loop adds indices 39 down to 24 (16 rows), and
					// the coroutine later adds 23 down to 0.
					for(int i=iCount-1;i>=iCount-1-itemCount && i>=0;i--)
					{
						CContactInfo _info = SortedFriendList[i];
						GameObject _item = ContactListControl.Add ();
						if( _item == null )
							continue;
						UIContactInfoBarProperty _property = _item.GetComponent<UIContactInfoBarProperty>();
						_property.AssignContactInfo(_info);
						OutputList.Add(_item);
					}
				
					// The same OutputList is handed to the coroutine, so the list this method
					// returns keeps growing after the wait.
					StartCoroutine(RefreshFriendDelay(OutputList,SortedFriendList,ContactListControl));
				}
				// The counter shows the full friend count against the maximum, such as "40/50",
				// even before the delayed rows exist.
				ContactListControl.ListCounter = (SortedFriendList != null ? SortedFriendList.Count : 0).ToString()+"/"+CGameContactManager.Instance.MaximumFriendNum.ToString();
				ContactListControl.TableReposition ();
			}
		}
		return OutputList;
	}

	IEnumerator RefreshFriendDelay(List<GameObject> list,List<CContactInfo> _SortedFriendList,UIContactListManagerControl _ContactListControl)
	{
		yield return new WaitForSeconds(RefreshFriendDelayTime);
		// Count is read again after the wait. The start index Count-1-RefreshFriendDelayNum-1 is
		// the first index the immediate pass skipped, and it is negative for 16 or fewer friends,
		// so then no rows are added here.
		int iCount = _SortedFriendList.Count;
		for(int i= iCount -1 - RefreshFriendDelayNum -1;i>=0;i--)
		{
				CContactInfo _info = _SortedFriendList[i];
				GameObject _item = _ContactListControl.Add ();
				if( _item == null )
					continue;
				UIContactInfoBarProperty _property = _item.GetComponent<UIContactInfoBarProperty>();
				_property.AssignContactInfo(_info);
				list.Add(_item);
		}
		// Runs whether or not rows were added above, so the callback fires once after each friend
		// refresh that starts the coroutine.
		OnRefreshFriendDelayInfo(list);
	}

	public List<GameObject> RefreshInviter(){
		List<GameObject> OutputList = new List<GameObject>();
		if(UIProperty != null )
		{
			List<CContactInfo> SortedInviterList = CGameContactManager.Instance.SortedInviterList;
			UIInviterPageManagerControl UIInviterPageManager = UIProperty.InviterPageManager;
			if( UIInviterPageManager != null && UIInviterPageManager.ContactListManager != null){
				UIContactListManagerControl ContactListControl = UIInviterPageManager.ContactListManager;
				ContactListControl.Clear();
				ContactListControl.ListCounter = "0";
				if(!ContactListControl.gameObject.active)
					return null;
				
				if(SortedInviterList != null )
				{	
					int iCount = SortedInviterList.Count;
					// Inviters are added in a single pass, in the same reversed order as friends.
					for(int i=iCount-1;i>=0;i--)
					{
						CContactInfo _info = SortedInviterList[i];
						GameObject _item = ContactListControl.Add ();
						if( _item == null )
							continue;
						UIContactInfoBarProperty _property = _item.GetComponent<UIContactInfoBarProperty>();
						if( _property != null ){
							_property.AssignContactInfo(_info);
						}
						OutputList.Add(_item);
					}
					ContactListControl.ListCounter = iCount.ToString();
				}
				ContactListControl.TableReposition ();
			}
		}
		return OutputList;

	}
	public void RefreshStater()
	{
		if( CGameContactManager.Instance == null)
			return;
		UIStaterUnit.RefreshAll();
	}

	public void DeleteFriendByIndex(int index){
		if( CGameContactManager.Instance == null)
			return;
		List<CContactInfo> SortedFriendList = CGameContactManager.Instance.SortedFriendList;
		if( SortedFriendList == null)
		{
			return;
		}
		// Uses the same reversed row-to-list mapping as GetFriendInfo, and the translated index
		// goes to the manager with no range check here.
		index = SortedFriendList.Count-1-index;
		CGameContactManager.Instance.DeleteFriend(index);
	}

	public void ReplyInviterByIndex(int index,bool accept){
		if( CGameContactManager.Instance == null)
			return;
		List<CContactInfo> SortedInviterList = CGameContactManager.Instance.SortedInviterList;
		if( SortedInviterList == null)
		{
			return;
		}
		// Uses the same reversed mapping as GetInviterInfo.
		index = SortedInviterList.Count-1-index;
		CGameContactManager.Instance.ReplyInviter(index,accept);
	}

	public void SearchFriendByID(string ContactID){
		if( CGameContactManager.Instance == null)
			return;
		// Null or empty IDs are ignored without notifying the searcher.
		if(string.IsNullOrEmpty(ContactID))
			return;
		CGameContactManager.Instance.SearchFriend(ContactID);
	}

	public bool InviteFriend(bool invite){
		if( CGameContactManager.Instance == null)
			return false;
		return CGameContactManager.Instance.InviteFriend(invite);
	}

	public void ChangeSortRule(){
		if( CGameContactManager.Instance == null)
			return;
		CGameContactManager.Instance.ChangeSortRule();
	}

	public string SortingRuleName
	{
		get
		{
			return CGameContactManager.Instance.SortingRuleName;
		}
	}

	public CGameContactManager.SortRule SortingRule
	{
		get
		{
			return CGameContactManager.Instance.SortingRule;
		}
	}

	public void ReadFriendInfoByIndex(int index){
		if( CGameContactManager.Instance == null)
			return;
		List<CContactInfo> SortedFriendList = CGameContactManager.Instance.SortedFriendList;
		if( SortedFriendList == null)
		{
			return;
		}
		index = SortedFriendList.Count-1-index;
		CGameContactManager.Instance.ReadContactInfoByIndex(index,CContactSystem.EContactType.Friend);
	}

	public void ReadInviterInfoByIndex(int index){
		if( CGameContactManager.Instance == null)
			return;
		List<CContactInfo> SortedInviterList = CGameContactManager.Instance.SortedInviterList;
		if( SortedInviterList == null)
		{
			return;
		}
		index = SortedInviterList.Count-1-index;
		CGameContactManager.Instance.ReadContactInfoByIndex(index,CContactSystem.EContactType.Inviter);
	}

	public void ShowContactDetail(CContactInfo _info)
	{
		if( _info == null)
			return;

		if( CardInfomationPrefab == null)
			return;

		// Only one detail card is opened while m_CurrentCardInfo is set; further calls return
		// without effect.
		if( m_CurrentCardInfo != null)
			return;

		GameObject m_Infomation = NGUITools.AddChild(this.gameObject,CardInfomationPrefab);
		if( m_Infomation == null )
			return;
		CardInformation _cardInfo = m_Infomation.GetComponent<CardInformation>();
		if( _cardInfo == null )
			return;

		_cardInfo.ShowCardInfomation( _info.ContactCardInfo.ToGameCard(),0);
		Vector3 pos = _cardInfo.transform.localPosition;
		pos.z = -300;
		_cardInfo.transform.localPosition = pos;
		m_CurrentCardInfo = m_Infomation;
	}
	public static UIContactMainControl Instance{
		get{	return m_Inst;	}
	}

	protected UIContactMainProperty UIProperty{
		get{
			// Looks up the sibling component again if the lookup in Awake found none.
			if(m_UIProperty == null)
			{
				m_UIProperty = gameObject.GetComponent<UIContactMainProperty>();
			}
			return m_UIProperty;
		}
	}

	public void Synchronize()
	{
		// Both singletons must exist, or nothing is refreshed.
		if( CGameContactManager.Instance == null)
			return;
		if( Game.StaticData.Instance == null)
		{
			return;
		}
		RefreshFriend();
		RefreshInviter();
		RefreshStater();
	}

	public void ShowDeleteResult(CContactInfo info,bool Success){
		if(info == null)
		{
			return;
		}
		UIProperty.FriendPageManager.OnDeleteSuccess(info);
	}

	public void ShowReplyResult(CContactInfo info,CContactSystem.EReplyInviterResult Result,bool Accept){
		if(info == null || Result == CContactSystem.EReplyInviterResult.undefined)
		{
			return;
		}
		// A successful reply that declined the invitation needs no page update, and undefined or
		// unlisted result values are ignored.
		if(Result == CContactSystem.EReplyInviterResult.Success)
		{
			if(Accept){
				UIProperty.InviterPageManager.OnAddContactSuccess(info);
			}
			return;
		}
		if(Result == CContactSystem.EReplyInviterResult.InviteeTooMany)
		{
			UIProperty.InviterPageManager.OnAddContactInviteeTooMany(info);
			return;
		}
		if(Result == CContactSystem.EReplyInviterResult.InviterTooMany)
		{
			UIProperty.InviterPageManager.OnAddContactInviterTooMany(info);
			return;
		}
	}


	public void ShowSearchResult(CContactInfo info,bool IsFound)
	{
		// FoundContactInfo is set before the searcher's handler runs, so the handler can read it;
		// a failed search clears it to null.
		if(IsFound){
			UIProperty.ContactSearcherControl.FoundContactInfo = info;
			UIProperty.ContactSearcherControl.OnSearchFound();
		}else{
			UIProperty.ContactSearcherControl.FoundContactInfo = null;
			UIProperty.ContactSearcherControl.OnSearchFail();
		}
	}
}
