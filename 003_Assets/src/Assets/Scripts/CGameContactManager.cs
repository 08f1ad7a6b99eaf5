/*
 * Keeps the client's friend, inviter and helper data and connects the contact UI to a
 * CContactSystem that talks to the server. UI requests come in through the public methods, and
 * most of them record one pending message with _AddQueue before calling the system. Replies arrive
 * in OnReceiveEvent, which clears the matching pending message and hands the event to a handler
 * that updates the stored packs, the sorted lists and the UI. The friend and inviter lists are
 * sorted copies of the stored pack's lists, ordered by _SortComparsion under the current SortRule.
 * Packs and the sort rule are saved in PlayerPrefs, loaded in Awake, and written again after
 * syncs, after helper results and in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Game.Contact;

public class CGameContactManager : MonoBehaviour, CContactSystem.IInterface
{
    #region field

    #region structs and enums

    /// <summary>
    /// Names the one request awaiting a reply. Each value indexes SystemQueueMsgName, so the enum
    /// and that array must keep the same order.
    /// </summary>
    private enum SystemQueueMsgID
    {
        Msg_None = 0,
        Msg_SyncRequest,
        Msg_SearchContact,
        Msg_ReplyInviter,
        Msg_DeleteFriend,
        Msg_GetHelperList,
    }

    /// <summary>
    /// None means nothing is pending. WaitingResponse means a request was sent and is resent on
    /// each timeout. Reconnecting means the connection dropped and the manager is waiting for it to
    /// return.
    /// </summary>
    private enum SystemQueueMsgState
    {
        None = 0,
        WaitingResponse,
        Reconnecting,
    }

    /// <summary>
    /// ByElement through ByImportance index SortRuleUIContentID for their display names. undefined
    /// (-1) is treated as ByElement when sorting and naming. SortRuleLength only marks the end of
    /// the cycle in ChangeSortRule.
    /// </summary>
    public enum SortRule
    {
        undefined = -1,
        ByElement = 0,
        ByAttack,
        ByHP,
        ByRecovery,  // 回血
        ByImportance,
        SortRuleLength,
    }

    #endregion

    /// <summary>
    /// Time.time deadline for the pending message. Every queue or retry sets it to Time.time plus
    /// m_fTimeOutGap.
    /// </summary>
    private float m_fTimeOutTime = 0f;
    private float m_fTimeOutGap = 3.0f;
    private SystemQueueMsgState m_eQueuedState = SystemQueueMsgState.None;
    private SystemQueueMsgID m_eCurrentQueuedMsg = SystemQueueMsgID.Msg_None;

    /// <summary>
    /// Used only to name the message in the resend warning, indexed by SystemQueueMsgID value.
    /// </summary>
    private string[] SystemQueueMsgName = new string[] {
        string.Empty,
        "Msg_SyncRequest",
        "Msg_SearchContact",
        "Msg_ReplyInviter",
        "Msg_DeleteFriend",
        "Msg_GetHelperList",
    };

    /// <summary>
    /// String ids for sort rule names, indexed by SortRule value: ByElement is 0 and ByImportance
    /// is 4.
    /// </summary>
    private int[] SortRuleUIContentID = new int[]
    {
        422, // 元素
        423, // 攻击
        424, // 血量
        425, // 回复
        426, // 重要
    };

    // synchronization items
    private CContactInfoListPack m_StoredContactsPack;
    /// <summary>
    /// Filled from GetHelperListResult events and searched by GetHelperContact and
    /// GetHelperContactType.
    /// </summary>
    private CContactInfoListPack m_StoredHelperPack;

    /// <summary>
    /// PlayerPrefs keys under which the two packs are stored as JSON text.
    /// </summary>
    private string m_sStoredContactsKey = "CGameContactManager_StoredContacts";
    private string m_sStoredHelpersKey = "CGameContactManager_StoredHelpers";
    /// <summary>
    /// DeleteFriend, ReplyInviter and ReadContactInfoByIndex take indexes into these lists, so a
    /// re-sort changes which contact an index refers to.
    /// </summary>
    private List<CContactInfo> m_SortedFriendList;
    private List<CContactInfo> m_SortedInviterList;
    /// <summary>
    /// Last search result, used by InviteFriend(bool) and discarded by InviteFriend(false).
    /// </summary>
    private CContactInfo m_StoredSearchedInfo;
    /// <summary>
    /// Cached counts of IsNew entries. A value of 0 means recount on the next read.
    /// </summary>
    private int m_iNewFriendCount = 0;
    private int m_iNewInviterCount = 0;

    private SortRule m_SortingRule = SortRule.undefined;
    private string m_sStoredSortingRuleKey = "CGameContactManager_StoredSortingRule";

    // flag comes true when any change happened to m_SortedFriendList, 
    // while become false when NewFriendCount is recalculated
    private bool m_bFriendListDirty = false; 
    /// <summary>
    /// Same role as m_bFriendListDirty, for the inviter list and NewInviterCount.
    /// </summary>
    private bool m_bInviterListDirty = false;

    private CContactSystem m_ContactSystem = null;

    /// <summary>
    /// Becomes true once LateUpdate has registered this object with CContactSystem.Instance, so
    /// registration happens once.
    /// </summary>
    private bool m_bRegistered = false;

    public delegate void GetHelpersEventHandler (CContactInfoListPack _Pack);
    /// <summary>
    /// Subscribers receive the raw helper pack from the event, before it is copied into
    /// m_StoredHelperPack.
    /// </summary>
    private GetHelpersEventHandler OnHelpersGot = null;

    #endregion

    #region interface

    // send sync request to server
    public virtual bool SyncData()
    {
        // No pending message is recorded here, so a plain sync request is not resent on timeout.
        return AttachedSystem.SyncContactList();
    }

    /// <summary>
    /// The index follows m_SortedFriendList order. It returns false for a missing system or list, a
    /// bad index or a null entry. Otherwise it returns the system's send result, and the outcome
    /// arrives later as a DeleteFriendResult event.
    /// </summary>
    public virtual bool DeleteFriend(int iIndex)
    {
        if( AttachedSystem == null )
            return false;
        if( this.m_SortedFriendList == null )
            return false;
        if( iIndex < 0 || iIndex >= this.m_SortedFriendList.Count )
            return false;

        CContactInfo info = this.m_SortedFriendList[iIndex];
        if( info == null )
            return false;
        // The pending message is recorded before the send and whatever the send returns, so
        // _ClearQueue can match the DeleteFriendResult reply.
        _AddQueue(SystemQueueMsgID.Msg_DeleteFriend);
        return AttachedSystem.DeleteFriend(info.ContactID);
    }

    /// <summary>
    /// Same checks as DeleteFriend, but against m_SortedInviterList. The reply comes back as a
    /// ReplyInviterResult event.
    /// </summary>
    public virtual bool ReplyInviter(int iIndex, bool bAccept)
    {
        if( AttachedSystem == null )
            return false;
        if( this.m_SortedInviterList == null )
            return false;
        if( iIndex < 0 || iIndex >= this.m_SortedInviterList.Count )
            return false;

        CContactInfo info = this.m_SortedInviterList[iIndex];
        if( info == null )
            return false;
        _AddQueue(SystemQueueMsgID.Msg_ReplyInviter);
        return AttachedSystem.ReplyInviter(info.ContactID, bAccept);
    }

    /// <summary>
    /// The reply arrives as SearchContactResult and is kept in m_StoredSearchedInfo for
    /// InviteFriend(bool).
    /// </summary>
    public virtual bool SearchFriend(string sContactID)
    {
        if( AttachedSystem == null )
            return false;
        _AddQueue(SystemQueueMsgID.Msg_SearchContact);
        return AttachedSystem.SearchContact(sContactID);
    }

    /// <summary>
    /// Acts on the last search result. false discards it and returns false. true sends an invite
    /// for its ContactID and keeps it. Neither InviteFriend overload records a pending message.
    /// </summary>
    public virtual bool InviteFriend(bool bInvite)
    {
        if( AttachedSystem == null )
            return false;
        if( this.m_StoredSearchedInfo == null )
            return false;
        if( bInvite == false )
        {
            this.m_StoredSearchedInfo = null;
            return false;
        }
        return AttachedSystem.InviteFriend(this.m_StoredSearchedInfo.ContactID);
    }

    /// <summary>
    /// Invites any given contact by ContactID, without using the stored search result.
    /// </summary>
    public virtual bool InviteFriend(CContactInfo _info)
    {
        if( AttachedSystem == null )
            return false;
        if( _info == null )
            return false;
        return AttachedSystem.InviteFriend(_info.ContactID);
    }

    /// <summary>
    /// Handlers are called from _OnGetHelperLists each time a helper list arrives.
    /// </summary>
    public virtual void RegisterGetHelperListHandler(GetHelpersEventHandler eventHandler)
    {
        this.OnHelpersGot += eventHandler;
    }

    public virtual void UnRegisterGetHelperListHandler(GetHelpersEventHandler eventHandler)
    {
        if( this.OnHelpersGot != null )
            this.OnHelpersGot -= eventHandler;
    }

    /// <summary>
    /// Queued as Msg_GetHelperList, so the reply clears the wait and then fills m_StoredHelperPack.
    /// </summary>
    public virtual bool GetHelperList()
    {
        if( AttachedSystem == null )
            return false;
        _AddQueue(SystemQueueMsgID.Msg_GetHelperList);
        return AttachedSystem.GetHelperList();
    }

    /// <summary>
    /// Searches the stored helper pack by ContactID, friends before strangers. It returns true with
    /// the first match. When neither list holds the id, or both are absent, it returns false with a
    /// null result.
    /// </summary>
    public virtual bool GetHelperContact(string ContactID, out CContactInfo ContactInfo)
    {
        ContactInfo = null;
        CContactInfoList infoList = this.m_StoredHelperPack.GetContactInfoList(CContactSystem.EContactType.Friend);
        if( infoList != null )
            ContactInfo = infoList.GetContactInfo(ContactID);
        if( ContactInfo != null )
            return true;

        infoList = this.m_StoredHelperPack.GetContactInfoList(CContactSystem.EContactType.Stranger);
        if( infoList != null )
            ContactInfo = infoList.GetContactInfo(ContactID);
        if( ContactInfo != null )
            return true;

        return false;
    }

    /// <summary>
    /// Runs the same friend-then-stranger search by ContactInfo.ContactID, but reports which list
    /// matched. The type stays undefined when neither list does.
    /// </summary>
    public virtual bool GetHelperContactType(CContactInfo ContactInfo, out CContactSystem.EContactType type)
    {
        type = CContactSystem.EContactType.undefined;
        CContactInfo _ContactInfo = null;
        CContactInfoList infoList = this.m_StoredHelperPack.GetContactInfoList(CContactSystem.EContactType.Friend);
        if( infoList != null )
            _ContactInfo = infoList.GetContactInfo(ContactInfo.ContactID);
        if( _ContactInfo != null )
        {
            type = CContactSystem.EContactType.Friend;
            return true;
        }

        infoList = this.m_StoredHelperPack.GetContactInfoList(CContactSystem.EContactType.Stranger);
        if( infoList != null )
            _ContactInfo = infoList.GetContactInfo(ContactInfo.ContactID);
        if( _ContactInfo != null )
        {
            type = CContactSystem.EContactType.Stranger;
            return true;
        }
        
        return false;
    }
    public virtual void ChangeSortRule()
    {
        // Steps to the next rule and wraps. For example, undefined (-1) becomes ByElement (0).
        // ByRecovery (3) becomes ByImportance (4), which the check below sends back to ByElement.
        // So the cycle runs ByElement, ByAttack, ByHP, ByRecovery.
        this.m_SortingRule += 1;
        if( this.m_SortingRule == SortRule.SortRuleLength )
            this.m_SortingRule = SortRule.undefined;

        // temporal implement
        if( this.m_SortingRule > SortRule.ByRecovery )
            this.m_SortingRule = SortRule.ByElement;

        // Both lists are sorted in place, so the UI is refreshed afterwards to match the new index
        // order.
        this._SortList(ref this.m_SortedFriendList);
        this._SortList(ref this.m_SortedInviterList);
        if( UIContactMainControl.Instance != null )
        {
            UIContactMainControl.Instance.RefreshFriend();
            UIContactMainControl.Instance.RefreshInviter();
        }
    }

    /// <summary>
    /// Opens a friend or inviter by its sorted index. It clears the entry's new mark on first read,
    /// then shows its details and refreshes the stater badges.
    /// </summary>
    public virtual void ReadContactInfoByIndex(int iIndex, CContactSystem.EContactType eType)
    {
        CContactInfo targetInfo = null;
        if( eType == CContactSystem.EContactType.Friend )
        {
            if(this.m_SortedFriendList != null)
            {
                if(iIndex >= 0 && iIndex < this.m_SortedFriendList.Count)
                {
                    CContactInfo _Info = this.m_SortedFriendList[iIndex];
                    targetInfo = _Info;
                    // On the first read, the new mark is cleared and the list is marked dirty so
                    // NewFriendCount recounts. The matching entry in m_StoredContactsPack is found
                    // by ContactID and cleared too.
                    if(_Info.IsNew)
                    {
                        _Info.IsNew = false;
                        this.m_bFriendListDirty = true;
                        if(UIContactMainControl.Instance != null)
                            UIContactMainControl.Instance.RefreshFriend();

                        CContactInfoList infoList = this.m_StoredContactsPack.GetContactInfoList(CContactSystem.EContactType.Friend);
                        CContactInfo storedInfo = null;
                        storedInfo = infoList.GetContactInfo(_Info.ContactID);
                        if( storedInfo != null )
                            storedInfo.IsNew = false;

                    }
                }
            }
        }
        else if( eType == CContactSystem.EContactType.Inviter )
        {
            // Same as the friend branch, but for inviters. It sets m_bInviterListDirty so
            // NewInviterCount recounts.
            if(this.m_SortedInviterList != null && iIndex >= 0 && iIndex < this.m_SortedInviterList.Count)
            {
                CContactInfo _Info = this.m_SortedInviterList[iIndex];
                targetInfo = _Info;
                if(_Info.IsNew)
                {
                    _Info.IsNew = false;
                    this.m_bInviterListDirty = true;
                    if(UIContactMainControl.Instance != null)
                        UIContactMainControl.Instance.RefreshInviter();

                    CContactInfoList infoList = this.m_StoredContactsPack.GetContactInfoList(CContactSystem.EContactType.Inviter);
                    CContactInfo storedInfo = null;
                    storedInfo = infoList.GetContactInfo(_Info.ContactID);
                    if( storedInfo != null )
                        storedInfo.IsNew = false;
                }
            }
        }
        // The detail view is shown even when targetInfo stayed null, for example with a bad index
        // or a type other than Friend or Inviter.
        if( UIContactMainControl.Instance != null )
        {
            UIContactMainControl.Instance.ShowContactDetail(targetInfo);
            UIContactMainControl.Instance.RefreshStater();
        }
        UIStaterUnit.RefreshAll();
    }

    #region event handling

    // invoked by server-message-reciver when receiving event
    public virtual void OnReceiveEvent(CContactSystem.SystemEventPack EventPack, CContactSystem ContactSystem)
    {
        // differ from expected message
        if(EventPack == null || ContactSystem == null || ContactSystem != this.AttachedSystem)
            return;

        // lost eventID
        if( EventPack.EventID == CContactSystem.SystemEventPack.SystemEventID.undefined )
            return;

        // Each branch clears the pending message only if it is the one this event answers, then
        // casts with as. A pack whose class does not match its EventID becomes null and is dropped
        // by the handler's null check.
        if( EventPack.EventID == CContactSystem.SystemEventPack.SystemEventID.Synchronize )
        {
            this._ClearQueue(SystemQueueMsgID.Msg_SyncRequest);
            CContactSystem.OnEventSynchronize _Event = EventPack as CContactSystem.OnEventSynchronize;
            this._OnSynchronize(_Event);
        }
        else if( EventPack.EventID == CContactSystem.SystemEventPack.SystemEventID.ReplyInviterResult )
        {
            this._ClearQueue(SystemQueueMsgID.Msg_ReplyInviter);
            CContactSystem.OnEventReplyInviterResult _Event = EventPack as CContactSystem.OnEventReplyInviterResult;
            this._OnReplyInviterResult(_Event);
        }
        else if( EventPack.EventID == CContactSystem.SystemEventPack.SystemEventID.SearchContactResult )
        {
            this._ClearQueue(SystemQueueMsgID.Msg_SearchContact);
            CContactSystem.OnEventSearchContactResult _Event = EventPack as CContactSystem.OnEventSearchContactResult;
			
            this._OnSearchContactResult(_Event);
        }
        else if(EventPack.EventID == CContactSystem.SystemEventPack.SystemEventID.DeleteFriendResult)
        {
            this._ClearQueue(SystemQueueMsgID.Msg_DeleteFriend);
            CContactSystem.OnEventDeleteFriendResult _Event = EventPack as CContactSystem.OnEventDeleteFriendResult;
            this._OnDeleteFriendResult(_Event);
        }
        else if(EventPack.EventID == CContactSystem.SystemEventPack.SystemEventID.GetHelperListResult)
        {
            this._ClearQueue(SystemQueueMsgID.Msg_GetHelperList);
            CContactSystem.OnEventGetHelperListResult _Event = EventPack as CContactSystem.OnEventGetHelperListResult;
            this._OnGetHelperLists(_Event);
        }
    }

    /// <summary>
    /// Replaces the stored contacts with a synced pack and rebuilds both sorted lists. It then
    /// resets the new-counts and updates the UI and PlayerPrefs.
    /// </summary>
    protected virtual void _OnSynchronize(CContactSystem.OnEventSynchronize _EventPack)
    {
        // differ from expected event
        if(_EventPack == null || _EventPack.EventID != CContactSystem.SystemEventPack.SystemEventID.Synchronize)
            return;

        // transfer data
        _EventPack.Contacts.FlagDifferent(this.m_StoredContactsPack);
        // FlagDifferent compares the incoming pack with the previous stored contents, so it must
        // run before ReplaceBy overwrites them.
        this.m_StoredContactsPack.ReplaceBy(_EventPack.Contacts);
        
        // Each sorted list is rebuilt from ToList and sorted. A missing list in the pack leaves
        // the sorted list null, and the counts then report 0.
        CContactInfoList infoList = this.m_StoredContactsPack.GetContactInfoList(CContactSystem.EContactType.Friend);
        if( infoList == null )
            this.m_SortedFriendList = null;
        else
            this.m_SortedFriendList = infoList.ToList();
        this._SortList(ref this.m_SortedFriendList);

        infoList = this.m_StoredContactsPack.GetContactInfoList(CContactSystem.EContactType.Inviter);
        if( infoList == null )
            this.m_SortedInviterList = null;
        else
            this.m_SortedInviterList = infoList.ToList();
        this._SortList(ref this.m_SortedInviterList);

        // Marking both lists dirty makes the next NewFriendCount and NewInviterCount reads recount
        // from the new lists.
        this.m_bFriendListDirty = true;
        this.m_bInviterListDirty = true;

        this._UISynchronize();

        // Persists after the UI update. Only a flag-cleared copy of the contacts is saved.
        this._StoredContactData();
        UIStaterUnit.RefreshAll();

        List<string> contactHeads = new List<string>();
        for(int i = 0;m_SortedInviterList != null && i < m_SortedInviterList.Count;++i)
        {
            CardInfo info = StaticData.Instance.FindCardInfo((m_SortedInviterList[i] as CContactInfo).ContactCardInfo.InfoID);
            contactHeads.Add((info.m_DisplayData.m_HeadID+1).ToString());
        }
        for(int i = 0;m_SortedFriendList != null && i < m_SortedFriendList.Count;++i)
        {
            CardInfo info = StaticData.Instance.FindCardInfo((m_SortedFriendList[i] as CContactInfo).ContactCardInfo.InfoID);
            contactHeads.Add((info.m_DisplayData.m_HeadID+1).ToString());
        }
    }

    /// <summary>
    /// Shows the delete outcome, then asks for a fresh contact list. It does nothing when the UI is
    /// absent.
    /// </summary>
    protected virtual void _OnDeleteFriendResult(CContactSystem.OnEventDeleteFriendResult _EventPack)
    {
        if( _EventPack == null || _EventPack.EventID != CContactSystem.SystemEventPack.SystemEventID.DeleteFriendResult )
            return;

        if( UIContactMainControl.Instance != null )
        {
            CContactInfoList infoList = this.m_StoredContactsPack.GetContactInfoList(CContactSystem.EContactType.Friend);
            if( infoList == null )
                return;
            // Lookup uses the stored pack, which still holds the friend because the resync has not
            // run yet. If the friend is not found, no result is shown and no resync is sent.
            CContactInfo _Info = infoList.GetContactInfo(_EventPack.FriendID);
            if( _Info == null )
                return;
            UIContactMainControl.Instance.ShowDeleteResult(_Info, _EventPack.Success);
            // Resyncs whether or not the delete succeeded. The resync is not queued, so it is not
            // retried on timeout.
            if( this.AttachedSystem != null )
                this.AttachedSystem.SyncContactList();
        }
    }

    protected virtual void _OnReplyInviterResult(CContactSystem.OnEventReplyInviterResult _EventPack)
    {
        if( _EventPack == null || _EventPack.EventID != CContactSystem.SystemEventPack.SystemEventID.ReplyInviterResult )
            return;

        if( UIContactMainControl.Instance != null )
        {
            CContactInfoList infoList = this.m_StoredContactsPack.GetContactInfoList(CContactSystem.EContactType.Inviter);
            if( infoList == null )
                return;
            CContactInfo _Info = infoList.GetContactInfo(_EventPack.InviterID);
            if( _Info == null )
                return;

            UIContactMainControl.Instance.ShowReplyResult(_Info, _EventPack.Result, _EventPack.Accept);
            // Resyncs only when the reply succeeded, since only then can the friend and inviter
            // lists have changed.
            if( _EventPack.Result == CContactSystem.EReplyInviterResult.Success && this.AttachedSystem != null)
                this.AttachedSystem.SyncContactList();
        }
    }

    protected virtual void _OnSearchContactResult(CContactSystem.OnEventSearchContactResult _EventPack)
    {
        if( _EventPack == null || _EventPack.EventID != CContactSystem.SystemEventPack.SystemEventID.SearchContactResult )
            return;

        if( UIContactMainControl.Instance != null )
        {
            // The result is kept only when the UI exists. Otherwise InviteFriend(bool) still sees
            // the previous result or null.
            this.m_StoredSearchedInfo = _EventPack.ContactInfo;
            UIContactMainControl.Instance.ShowSearchResult(_EventPack.ContactInfo, _EventPack.IsFound);
        }
    }

    protected virtual void _OnGetHelperLists(CContactSystem.OnEventGetHelperListResult _EventPack)
    {
        if( _EventPack == null || _EventPack.EventID != CContactSystem.SystemEventPack.SystemEventID.GetHelperListResult )
            return;
        CContactInfoListPack _Pack = _EventPack.Helpers;
        // Subscribers get the event's pack before the stored helper pack is replaced and saved.
        if(this.OnHelpersGot != null)
            this.OnHelpersGot(_Pack);
        // Clear runs before ReplaceBy, so helpers absent from the new pack do not remain.
        this.m_StoredHelperPack.Clear();
        this.m_StoredHelperPack.ReplaceBy(_Pack);
        this._StoredContactData();
    }

    #endregion

    /// <summary>
    /// Sorts in place with _SortComparsion. A null or empty list is left as is.
    /// </summary>
    private void _SortList(ref List<CContactInfo> _List)
    {
        if( _List == null || _List.Count == 0 )
            return;
        _List.Sort(_SortComparsion);
    }

    /// <summary>
    /// Ascending comparison on a chain of keys. It uses CContactInfo's standard comparison first,
    /// then the stat chosen by SortingRule, then element types, rank, InfoID and level. The first
    /// non-zero result decides.
    /// </summary>
    private int _SortComparsion(CContactInfo infoL, CContactInfo infoR)
    {
        int result = CContactInfo.ComparsionByStandard(infoL, infoR);
        if( result != 0 )
            return result;

        Card CardR = infoL.ContactCardInfo.ToGameCard();
        Card CardS = infoR.ContactCardInfo.ToGameCard();
        // If either card cannot be built, the pair counts as equal and an error is logged.
        if( CardR == null || CardS == null )
        {
            GLib.GUtDebug.Print("UIContactMainControl::_SortComparsion:\n  failed to find CardInfo", GLib.DebugLevel.Error);
            return 0;
        }

        // Comparing under undefined permanently switches the rule to ByElement as a side effect.
        if( this.SortingRule == SortRule.undefined )
            this.SortingRule = SortRule.ByElement;

        // ByElement has no branch here, so it goes straight to the element comparison below.
        if( this.SortingRule == SortRule.ByHP )
        {
            int iR = CardR.GetHealthPoint();
            int iS = CardS.GetHealthPoint();
            result = iR.CompareTo(iS);
        }
        else if( this.SortingRule == SortRule.ByAttack )
        {
            int iR = CardR.GetAttackValue();
            int iS = CardS.GetAttackValue();
            result = iR.CompareTo(iS);
        }
        else if( this.SortingRule == SortRule.ByRecovery )
        {
            int iR = CardR.GetHPRecovery();
            int iS = CardS.GetHPRecovery();
            result = iR.CompareTo(iS);
        }
        else if(this.SortingRule == SortRule.ByImportance)
        {
            // bool.CompareTo orders false before true, so cards that are not Valuable come first.
            bool iR = CardR.Valuable;
            bool iS = CardS.Valuable;
            result = iR.CompareTo(iS);
        }
        if( result != 0 )
            return result;

        result = 0;
        // Compares element type lists entry by entry as ints. A card whose list matches the
        // other's start but is longer sorts after it. For example, [1,2] against [1] returns 1,
        // and [1] against [1,2] returns -1.
        int elementCountR = CardR.Info.m_ElementTypes.Count;
        for(int i = 0; i < elementCountR; i++)
        {
            if( i > CardS.Info.m_ElementTypes.Count - 1 )
                return 1;

            int iES = (int)CardR.Info.m_ElementTypes[i];
            int iED = (int)CardS.Info.m_ElementTypes[i];
            result = iES.CompareTo(iED);
            if( result != 0 )
                return result;
        }
        if( elementCountR < CardS.Info.m_ElementTypes.Count )
            return -1;

        result = 0;
        // Remaining ties are broken by rank, then InfoID, then level, each ascending. Only full
        // equality on all of them returns 0.
        int RankR = CardR.Info.m_Rank;
        int RankS = CardS.Info.m_Rank;
        result = RankR.CompareTo(RankS);
        if( result != 0 )
            return result;

        result = 0;
        int InfoIDR = CardR.InfoID;
        int InfoIDS = CardS.InfoID;
        result = InfoIDR.CompareTo(InfoIDS);
        if( result != 0 )
            return result;

        result = 0;
        int LevelR = CardR.Level;
        int LevelS = CardS.Level;
        result = LevelR.CompareTo(LevelS);
        if( result != 0 )
            return result;

        return 0;
    }

    protected virtual void _UISynchronize()
    {
        if( UIContactMainControl.Instance != null )
            UIContactMainControl.Instance.Synchronize();
    }

    /// <summary>
    /// Writes both packs to PlayerPrefs as JSON. A null pack, as after OnDestroy clears them, is
    /// skipped.
    /// </summary>
    protected void _StoredContactData()
    {
        if( this.m_StoredContactsPack != null )
        {
            JSONObject json = new JSONObject();
            // a copy: the sorted lists share the stored contacts and keep their new flags for the counts
            CContactInfoListPack stored = new CContactInfoListPack(this.m_StoredContactsPack);
            stored.FlagAll(false);
            stored.SerializeToJSON(ref json);
            string s = json.ToString();
            PlayerPrefs.SetString(this.m_sStoredContactsKey, s);
        }

        // Helper pack is saved as it stands, with no copy and no flag clearing.
        if( this.m_StoredHelperPack != null )
        {
            JSONObject json = new JSONObject();
            this.m_StoredHelperPack.SerializeToJSON(ref json);
            string s = json.ToString();
            PlayerPrefs.SetString(this.m_sStoredHelpersKey, s);
        }
    }

    #region time out handling

    // if in queueing, return true when time is out,
    // if not in queueing, return false 
    private bool _TimeOut
    {
        // True only while a message is pending and its deadline is strictly earlier than
        // Time.time.
        get {
            if(m_eQueuedState == SystemQueueMsgState.None)
                return false;
            if(this.m_fTimeOutTime < Time.time)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Handles an expired wait. A lost system resets the queue. A fresh disconnect switches to
    /// Reconnecting. A restored connection either ends reconnecting or resends the pending message.
    /// </summary>
    private void _OnMsgTimeOut()
    {
        if(this.m_eQueuedState == SystemQueueMsgState.None)
            return;
        if(this.m_eCurrentQueuedMsg == SystemQueueMsgID.Msg_None)
            return;

        if(this.AttachedSystem == null)
        {
            Debug.LogError("CGameContactManager\n"+
                "_OnMsgTimeOut()\n"+
                "system lost");
            this.m_eQueuedState = SystemQueueMsgState.None;
            this.m_eCurrentQueuedMsg = SystemQueueMsgID.Msg_None;
            return;
        }

        // lost connection
        if(ServerMsgReciver.Instance.ConnectState == false && m_eQueuedState != SystemQueueMsgState.Reconnecting)
        {
			string s = "CGameContactManager\n"+
				"_OnMsgTimeOut()\n"+
					"connection lost";
            Debug.LogError(s);
            this.m_eQueuedState = SystemQueueMsgState.Reconnecting;
            this.m_eCurrentQueuedMsg = SystemQueueMsgID.Msg_SyncRequest;
            this.m_fTimeOutTime = Time.time + m_fTimeOutGap;
            return;
        }
        else if(ServerMsgReciver.Instance.ConnectState == false)
        {
            return;
        }
        else
        {
            // The connection is back after reconnecting, so the queue is reset without resending
            // anything.
            if(this.m_eQueuedState == SystemQueueMsgState.Reconnecting)
            {
                this.m_eCurrentQueuedMsg = SystemQueueMsgID.Msg_None;
                this.m_eQueuedState = SystemQueueMsgState.None;
                this.m_fTimeOutTime = Time.time;
            }
            else if(this.m_eQueuedState == SystemQueueMsgState.WaitingResponse)
            {
                string s = "CGameContactManage\n"+
                    "_OnMsgTimeOut()\n"+
                        "resend message:\n"+this.SystemQueueMsgName[(int)m_eCurrentQueuedMsg];
                Debug.LogWarning(s);
				this.AttachedSystem.ReSendMsg();
            }
            this.m_fTimeOutTime = Time.time + m_fTimeOutGap;
        }
    }

    /// <summary>
    /// Only one message is tracked. Queuing a new one overwrites the previous id, so the older
    /// reply no longer clears anything.
    /// </summary>
    private void _AddQueue(SystemQueueMsgID msgID)
    {
        this.m_eQueuedState = SystemQueueMsgState.WaitingResponse;
        this.m_eCurrentQueuedMsg = msgID;
        this.m_fTimeOutTime = Time.time + m_fTimeOutGap;
    }

    /// <summary>
    /// A reply for a different message returns false and leaves the wait and its timeout running. A
    /// match hides the waiting page and resets the queue.
    /// </summary>
    private bool _ClearQueue(SystemQueueMsgID msgID)
    {
        if(this.m_eCurrentQueuedMsg != msgID)
            return false;

        if(ServerMsgReciver.Instance != null)
            ServerMsgReciver.Instance.HideWaitingPage();
        this.m_eCurrentQueuedMsg = SystemQueueMsgID.Msg_None;
        this.m_eQueuedState = SystemQueueMsgState.None;
        this.m_fTimeOutTime = Time.time;
        return true;
    }

    private void _Debug_ShowWaitingPageText(string context)
    {
    }

    #endregion

    #endregion

    #region property

    /// <summary>
    /// Setting the rule does not re-sort. ChangeSortRule does that, and the value is saved in
    /// OnDestroy.
    /// </summary>
    public SortRule SortingRule
    {
        get {
            return this.m_SortingRule;
        }
        set {
            this.m_SortingRule = value;
        }
    }

    /// <summary>
    /// undefined shows the ByElement name (entry 0). Other rules index the id table by their enum
    /// value.
    /// </summary>
    public string SortingRuleName
    {
        get {
            if( this.m_SortingRule == SortRule.undefined )
                return Game.StaticData.Instance.FindString(SortRuleUIContentID[0]);
            else
                return Game.StaticData.Instance.FindString(SortRuleUIContentID[(int)this.m_SortingRule]);
        }
    }

    // return new connnection count to be watched
    public int NewFriendCount {
        // Counts are cached until the list is marked dirty. For example, after a sync with 3 new
        // friends, the first read scans and returns 3, and later reads return 3 without scanning.
        // A count of 0 is rescanned on every read.
        get {
            if(this.m_SortedFriendList == null)
                return 0;

            // recalculate if friend list changed
            if(this.m_bFriendListDirty)
            {
                this.m_bFriendListDirty = false;
                this.m_iNewFriendCount = 0;
            }

            if(this.m_iNewFriendCount != 0)
                return this.m_iNewFriendCount;

            foreach(CContactInfo info in this.m_SortedFriendList)
            {
                if(info != null && info.IsNew == true)
                    this.m_iNewFriendCount++;
            }
            return this.m_iNewFriendCount;
        }
    }

    // return new inviter count
    public int NewInviterCount {
        get {
            if(this.m_SortedInviterList == null)
                return 0;

            // recalculate if inviter list changed
            if(this.m_bInviterListDirty)
            {
                this.m_bInviterListDirty = false;
                this.m_iNewInviterCount = 0;
            }

            if(this.m_iNewInviterCount != 0)
                return this.m_iNewInviterCount;

            foreach(CContactInfo info in this.m_SortedInviterList)
            {
                if(info != null && info.IsNew == true)
                    this.m_iNewInviterCount++;
            }
            return this.m_iNewInviterCount;
        }
    }

    /// <summary>
    /// Read from the player's own data, not from the contact lists.
    /// </summary>
    public int MaximumFriendNum {
        get {
            return UIPlayerManager.Instance.SelfData.MaxFriendNum;
        }
    }

    /// <summary>
    /// Returns the live sorted list, not a copy. Index order changes when ChangeSortRule or a sync
    /// re-sorts it.
    /// </summary>
    public List<CContactInfo> SortedFriendList {
        get {
            return this.m_SortedFriendList;
        }
    }

    public List<CContactInfo> SortedInviterList {
        get {
            return this.m_SortedInviterList;
        }
    }

    public CContactInfoListPack StoredPack {
        get {
            return this.m_StoredContactsPack;
        }
    }

    #endregion
    #region enhancement

    private static CGameContactManager m_Inst = null;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before Awake and after destruction.
    /// </summary>
    public static CGameContactManager Instance {
        get {
            return m_Inst;
        }
    }

    /// <summary>
    /// Loads saved packs from PlayerPrefs. When a key is absent or empty, the pack stays new and
    /// empty.
    /// </summary>
    private void Awake()
    {
        m_Inst = this;

        m_StoredContactsPack = new CContactInfoListPack();
        string s = PlayerPrefs.GetString(m_sStoredContactsKey, string.Empty);
        if(!string.IsNullOrEmpty(s))
        {
            JSONObject json = new JSONObject(s);
            m_StoredContactsPack.SerializeFromJSON(json);
        }

        m_StoredHelperPack = new CContactInfoListPack();
        s = PlayerPrefs.GetString(m_sStoredHelpersKey, string.Empty);
        if(!string.IsNullOrEmpty(s))
        {
            JSONObject json = new JSONObject(s);
            m_StoredHelperPack.SerializeFromJSON(json);
        }

        // With no saved value, the default -1 becomes SortRule.undefined.
        int isort = PlayerPrefs.GetInt(m_sStoredSortingRuleKey, -1);
        this.m_SortingRule = (SortRule)isort;
    }

    /// <summary>
    /// Saves the sort rule and packs before nulling the packs, because _StoredContactData skips
    /// null packs. It then unregisters from the contact system.
    /// </summary>
    private void OnDestroy()
    {
        PlayerPrefs.SetInt(m_sStoredSortingRuleKey, (int)this.m_SortingRule);
        this._StoredContactData();

        m_StoredContactsPack = null;
        m_StoredHelperPack = null;

        if(AttachedSystem != null)
        {
            AttachedSystem.UnRegisterInterface(this);
        }

        m_Inst = null;
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Registers with the contact system on the first frame its instance exists. Then, each frame,
    /// it checks whether the pending message has timed out.
    /// </summary>
    void LateUpdate()
    {
        if(!this.m_bRegistered)
        {
            if(Game.Contact.CContactSystem.Instance != null)
            {
                Game.Contact.CContactSystem.Instance.RegisterInterface(this);
                this.m_bRegistered = true;
            }
        }
        if(this.m_eQueuedState != SystemQueueMsgState.None)
        {
            if(_TimeOut)
                this._OnMsgTimeOut();
        }
    }

    /// <summary>
    /// OnReceiveEvent ignores events whose system is not this one. Most requests return false while
    /// it is null.
    /// </summary>
    public virtual CContactSystem AttachedSystem {
        get {
            return this.m_ContactSystem;
        }
        set {
            this.m_ContactSystem = value;
        }
    }

    #endregion
}
