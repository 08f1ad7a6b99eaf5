/*
 * Connects the contact features to the web server and to registered listeners. Request methods
 * such as SearchContact or DeleteFriend build a Contact message and pass it to _SendSystemMsg
 * along with a callback. On success, the callback parses the JSON response through
 * _PreProcessRecvMsg and hands it to the matching _OnReceive handler. That handler copies the data
 * into a SystemEventPack subclass and broadcasts it through m_SystemEventHandler to every attached
 * IInterface. The same handlers are also registered with RegisterMsg, and a static instance is
 * shared, with _Initialize moving listeners to the newest initialized instance.
 */
using System;
using System.Collections.Generic;
using GLib.Network;
using GLib;
using Game.Contact;

namespace Game.Contact
{
public class CContactSystem : GDsSystem
{
    /// <summary>
    /// Events
    /// </summary>
    #region Events

    protected delegate void SystemEventHandler(SystemEventPack EventPack, CContactSystem ContactSystem);

    /// <summary>
    /// Base class of every event passed to interfaces. EventID tells a receiver which subclass to
    /// cast to, and the parameterless constructor leaves it undefined.
    /// </summary>
    public class SystemEventPack
    {
        public enum SystemEventID
        {
            undefined = -1,
            Synchronize,
            SearchContactResult,
            ReplyInviterResult,
            DeleteFriendResult,
            GetHelperListResult,
        }

        public SystemEventPack()
        {
            m_EventID = SystemEventID.undefined;
        }

        public SystemEventPack(SystemEventID eventID)
        {
            m_EventID = eventID;
        }

        public SystemEventID EventID
        {
            get { return m_EventID; }
        }

        protected SystemEventID m_EventID;
    }

    public class OnEventSynchronize : SystemEventPack
    {
        public OnEventSynchronize()
            : base(SystemEventPack.SystemEventID.Synchronize)
        {
            // Each event builds its own pack, and the receive handler copies into it with
            // ReplaceBy, so listeners do not share the message's pack.
            m_Pack = new CContactInfoListPack();
        }

        public CContactInfoListPack Contacts
        {
            get { return m_Pack; }
        }

        private CContactInfoListPack m_Pack;
    }

    public class OnEventSearchContactResult : SystemEventPack
    {
        public OnEventSearchContactResult()
            : base(SystemEventPack.SystemEventID.SearchContactResult)
        {
            m_Info = new CContactInfo();
        }

        public CContactInfo ContactInfo
        {
            get { return m_Info; }
        }

        public bool IsFound
        {
            get { return m_bIsFound; }
            set { m_bIsFound = value; }
        }

        private bool m_bIsFound;
        private CContactInfo m_Info;
    }

    /// <summary>
    /// Values come from a direct cast of the server's integer result code, so a server value of 2
    /// becomes InviteeTooMany. A code with no named member still casts without error.
    /// </summary>
    public enum EReplyInviterResult
    {
        undefined = -1,
        Failure = 0,
        Success = 1,
        InviteeTooMany = 2,
        InviterTooMany = 3,
    }

    public class OnEventReplyInviterResult : SystemEventPack
    {
        public OnEventReplyInviterResult()
            : base(SystemEventPack.SystemEventID.ReplyInviterResult)
        {
            // InviterID stays null and Result stays undefined until the receive handler fills them
            // in.
            m_wsInviterID = null;
            m_eResult = EReplyInviterResult.undefined;
            m_bAccept = false;
        }

        public string InviterID
        {
            get { return m_wsInviterID; }
            set { m_wsInviterID = value; }
        }
        public EReplyInviterResult Result
        {
            get { return m_eResult; }
            set { m_eResult = value; }
        }
        public bool Accept
        {
            get { return m_bAccept; }
            set { m_bAccept = value; }
        }

        private string m_wsInviterID;
        private EReplyInviterResult m_eResult;
        private bool m_bAccept;
    }

    public class OnEventDeleteFriendResult : SystemEventPack
    {
        public OnEventDeleteFriendResult()
            : base(SystemEventPack.SystemEventID.DeleteFriendResult)
        {
            m_wsFriendID = null;
            m_bSuccess = false;
        }

        public string FriendID
        {
            get { return m_wsFriendID; }
            set { m_wsFriendID = value; }
        }
        public bool Success
        {
            get { return m_bSuccess; }
            set { m_bSuccess = value; }
        }

        private string m_wsFriendID;
        private bool m_bSuccess;
    }

    public class OnEventGetHelperListResult : SystemEventPack
    {
        public OnEventGetHelperListResult()
            : base(SystemEventPack.SystemEventID.GetHelperListResult)
        {
            m_Pack = new CContactInfoListPack();
        }

        public CContactInfoListPack Helpers
        {
            get { return m_Pack; }
        }

        private CContactInfoListPack m_Pack;
    }

    #endregion
 

    /// <summary>
    /// Types
    /// </summary>
    #region Types

    public enum EContactType
    {
        /// <summary>
        /// These integer values serve as the type-id keys of CContactInfoListPack through its
        /// EContactType overload: All is 0, Friend 1, Inviter 2, Invitee 3 and Stranger 4.
        /// </summary>
        undefined = -1,
        All = 0,
        Friend,
        Inviter,    // To You
        Invitee,    // From You
        Stranger,

        // number of types = 5
    };

    #endregion

    
    /// <summary>
    /// The first system constructed claims the static instance; any later one takes it over only in
    /// _Initialize.
    /// </summary>
    public CContactSystem()
    {
        if (m_Inst == null)
            m_Inst = this;
    }

    private static CContactSystem m_Inst = null;
    public static CContactSystem Instance
    {
        get { return m_Inst; }
    }
    public override string SystemName()
    {
        return "CContactSystem";
    }

    public override int SystemID()
    {
        return 10;
    }

    /// <summary>
    /// Registers the "contact" command handler and the five result messages with their receive
    /// handlers, then makes this object the static instance. If another instance already held it,
    /// that instance's attached interfaces are moved here so listeners keep receiving events. If
    /// the constructor already made this object the instance, the else branch simply re-registers
    /// its own interfaces onto itself.
    /// </summary>
    protected override bool _Initialize()
    {
        _Stage.GetCommandHelper().AddCommandHandler("contact", _ProcessCmd);

        RegisterMsg(new Msg_Synchronize(), _OnReceive_Msg_Synchronize);
        RegisterMsg(new Msg_SearchContactResult(), _OnReceive_Msg_SearchContactResult);
        RegisterMsg(new Msg_ReplyInviterResult(), _OnReceive_Msg_ReplyInviterResult);
        RegisterMsg(new Msg_DeleteFriendResult(), _OnReceive_Msg_DeleteFriendResult);
        RegisterMsg(new Msg_GetHelperListResult(), _OnReceive_Msg_GetHelperListResult);

        // delay register interfaces
        // because this system object instance maybe one and _Initialize more than once
        if (m_Inst == null)
        {
            m_Inst = this;
        }
        else
        {
            // A copy is iterated because UnRegisterInterface removes entries from
            // m_AttachedInterface, which would otherwise change while the loop reads it.
            List<IInterface> lstAttached = new List<IInterface>(m_Inst.m_AttachedInterface);
            for (int iAttachedIndex = lstAttached.Count, i = 0; i < iAttachedIndex; i++)
            {
                IInterface _interface = lstAttached[i];
                m_Inst.UnRegisterInterface(_interface);
                RegisterInterface(_interface);
            }
            m_Inst = this;
        }

        return true;
    }

    /// <summary>
    /// Releases the static instance only when this object still holds it, so a newer instance is
    /// not cleared.
    /// </summary>
    ~CContactSystem()
    {
        if (m_Inst == this)
            m_Inst = null;
        m_SystemEventHandler = null;
    }

    /// <summary>
    /// Receives commands routed to "contact"; this base version handles none and returns 0.
    /// </summary>
    protected virtual int _ProcessCmd(string[] sCmd, ref string[] rlst)
    {
        return 0;
    }

    /// <summary>
    /// Subscribes the interface, points its AttachedSystem here and records it. Registering the
    /// same interface twice adds it twice, and it then receives each event twice.
    /// </summary>
    public void RegisterInterface(IInterface _interface)
    {
        m_SystemEventHandler += _interface.OnReceiveEvent;
        _interface.AttachedSystem = this;
        m_AttachedInterface.Add(_interface);
    }

    /// <summary>
    /// Does nothing while no handler is subscribed. Otherwise it removes one subscription and one
    /// list entry and clears AttachedSystem.
    /// </summary>
    public void UnRegisterInterface(IInterface _interface)
    {
        if (m_SystemEventHandler != null)
        {
            m_SystemEventHandler -= _interface.OnReceiveEvent;
            _interface.AttachedSystem = null;
            m_AttachedInterface.Remove(_interface);
        }
    }

    /// <summary>
    /// Called both through RegisterMsg delivery and from the web callbacks, which pass a null
    /// sender. A message of the wrong type is ignored, and the contacts are copied into a fresh
    /// event before broadcasting.
    /// </summary>
    protected virtual void _OnReceive_Msg_Synchronize(GDsMsg msg, GDsStub sender)
    {
        GUtDebug.Print("OnReceive_Msg_Synchronize");

        Msg_Synchronize _msg = msg as Msg_Synchronize;
        if (_msg == null)
            return;

        OnEventSynchronize pack = new OnEventSynchronize();
        pack.Contacts.ReplaceBy(_msg.ContactInfoListPack);

        _OnSystemEvent(pack);
    }

    protected virtual void _OnReceive_Msg_SearchContactResult(GDsMsg msg, GDsStub sender)
    {
        GUtDebug.Print("OnReceive_Msg_SearchContactResult");

        Msg_SearchContactResult _msg = msg as Msg_SearchContactResult;
        if (_msg == null)
            return;

        OnEventSearchContactResult pack = new OnEventSearchContactResult();
        pack.ContactInfo.ReplaceBy(_msg.ContactInfo);
        pack.IsFound = _msg.IsFound;

        _OnSystemEvent(pack);
    }

    protected virtual void _OnReceive_Msg_ReplyInviterResult(GDsMsg msg, GDsStub sender)
    {
        GUtDebug.Print("OnReceive_Msg_ReplyInviterResult");

        Msg_ReplyInviterResult _msg = msg as Msg_ReplyInviterResult;
        if (_msg == null)
            return;

        OnEventReplyInviterResult pack = new OnEventReplyInviterResult();
        pack.InviterID = _msg.InviterID;
        pack.Result = (EReplyInviterResult)_msg.Result;
        pack.Accept = _msg.Accept;

        _OnSystemEvent(pack);
    }

    protected virtual void _OnReceive_Msg_DeleteFriendResult(GDsMsg msg, GDsStub sender)
    {
        GUtDebug.Print("OnReceive_Msg_DeleteFriendResult");

        Msg_DeleteFriendResult _msg = msg as Msg_DeleteFriendResult;
        if (_msg == null)
            return;

        OnEventDeleteFriendResult pack = new OnEventDeleteFriendResult();
        pack.FriendID = _msg.FriendID;
        pack.Success = _msg.Success;

        _OnSystemEvent(pack);
    }

    protected virtual void _OnReceive_Msg_GetHelperListResult(GDsMsg msg, GDsStub sender)
    {
        GUtDebug.Print("OnReceive_Msg_GetHelperListResult");

        Msg_GetHelperListResult _msg = msg as Msg_GetHelperListResult;
        if (_msg == null)
            return;

        OnEventGetHelperListResult pack = new OnEventGetHelperListResult();
        pack.Helpers.ReplaceBy(_msg.ContactInfoListPack);

        _OnSystemEvent(pack);
    }

    /// <summary>
    /// Calls every subscribed interface synchronously, in subscription order, passing this system.
    /// Nothing happens if no interface is subscribed or the pack is null.
    /// </summary>
    private void _OnSystemEvent(SystemEventPack EventPack)
    {
        if (m_SystemEventHandler != null && EventPack != null)
        {
            m_SystemEventHandler(EventPack, this);
        }
    }

    public virtual bool SyncContactList()
    {
        Msg_SyncRequest _msg = new Msg_SyncRequest();

        // Passing null explicitly to the params parameter gives a null array, while omitting it,
        // as InviteFriend and GetHelperList do, gives an empty array.
        return _SendSystemMsg(_msg, _OnGotContactList, null);
    }

    /// <summary>
    /// Fills the message from the response JSON, then reads "errorcode" from the same object and
    /// casts it. The message is filled even when the code reports an error, but the callers then
    /// discard it.
    /// </summary>
    private static ErrorCode _PreProcessRecvMsg(GUtMsg msg, CWebServiceResult rslt)
    {
        GUtJsSerializeRead rd = new GUtJsSerializeRead(rslt.jsonObject);
        msg.Serialize(rd);

        int iErrorCode = 0;
        rd.Serialize("errorcode", ref iErrorCode);

        return (ErrorCode)iErrorCode;
    }

    /// <summary>
    /// Every _OnGot callback except _OnGotInviteFriend follows this pattern: build the result
    /// message and parse it, then either forward it to the matching receive handler on success or
    /// pass the error code to ServerAssist.
    /// </summary>
    private void _OnGotContactList(CWebServiceResult rslt)
    {
        Msg_Synchronize _msg = new Msg_Synchronize();
        ErrorCode eError = _PreProcessRecvMsg(_msg, rslt);

        if (eError == ErrorCode.Success)
        {
            _OnReceive_Msg_Synchronize(_msg, null);
        }
        else
        {
            ServerAssist.Instance.MsgErrorFunction(eError);
        }
    }

    /// <summary>
    /// A null or empty id returns false without sending anything.
    /// </summary>
    public virtual bool SearchContact(string ContactID)
    {
        if (string.IsNullOrEmpty(ContactID))
            return false;

        Msg_SearchContact _msg = new Msg_SearchContact();
        _msg.Parameter = ContactID;

        return _SendSystemMsg(_msg, _OnGotSearchContact, null);
    }

    private void _OnGotSearchContact(CWebServiceResult rslt)
    {
        Msg_SearchContactResult _msg = new Msg_SearchContactResult();
        ErrorCode eError = _PreProcessRecvMsg(_msg, rslt);

        if (eError == ErrorCode.Success)
        {
            _OnReceive_Msg_SearchContactResult(_msg, null);
        }
        else
        {
            ServerAssist.Instance.MsgErrorFunction(eError);
        }
    }

    public virtual bool DeleteFriend(string ContactID)
    {
        if (string.IsNullOrEmpty(ContactID))
            return false;

        Msg_DeleteFriend _msg = new Msg_DeleteFriend();
        _msg.FriendID = ContactID;

        return _SendSystemMsg(_msg, _OnGotDeleteFriend, null);
    }

    private void _OnGotDeleteFriend(CWebServiceResult rslt)
    {
        Msg_DeleteFriendResult _msg = new Msg_DeleteFriendResult();
        ErrorCode eError = _PreProcessRecvMsg(_msg, rslt);

        if (eError == ErrorCode.Success)
        {
            _OnReceive_Msg_DeleteFriendResult(_msg, null);
        }
        else
        {
            ServerAssist.Instance.MsgErrorFunction(eError);
        }
    }

    public virtual bool InviteFriend(string ContactID)
    {
        if (string.IsNullOrEmpty(ContactID))
            return false;

        Msg_InviteFriend _msg = new Msg_InviteFriend();
        _msg.InviteeID = ContactID;

        return _SendSystemMsg(_msg, _OnGotInviteFriend);
    }

    private void _OnGotInviteFriend(CWebServiceResult rslt)
    {

    }

    /// <summary>
    /// Sends the inviter's id together with the accept choice; the answer becomes an
    /// OnEventReplyInviterResult in _OnReplyInviter.
    /// </summary>
    public virtual bool ReplyInviter(string ContactID, bool Accept)
    {
        if (string.IsNullOrEmpty(ContactID))
            return false;

        Msg_ReplyInviter _msg = new Msg_ReplyInviter();
        _msg.InviterID = ContactID;
        _msg.Accept = Accept;

        return _SendSystemMsg(_msg, _OnReplyInviter, null);
    }

    private void _OnReplyInviter(CWebServiceResult rslt)
    {
        Msg_ReplyInviterResult _msg = new Msg_ReplyInviterResult();
        ErrorCode eError = _PreProcessRecvMsg(_msg, rslt);

        if (eError == ErrorCode.Success)
        {
            _OnReceive_Msg_ReplyInviterResult(_msg, null);
        }
        else
        {
            ServerAssist.Instance.MsgErrorFunction(eError);
        }
    }

    public virtual bool GetHelperList()
    {
        Msg_GetHelperList _msg = new Msg_GetHelperList();

        return _SendSystemMsg(_msg, _OnGotHelperList);
    }

    private void _OnGotHelperList(CWebServiceResult rslt)
    {
        Msg_GetHelperListResult _msg = new Msg_GetHelperListResult();
        ErrorCode eError = _PreProcessRecvMsg(_msg, rslt);

        if (eError == ErrorCode.Success)
        {
            _OnReceive_Msg_GetHelperListResult(_msg, null);
        }
        else
        {
            ServerAssist.Instance.MsgErrorFunction(eError);
        }
    }

    public virtual bool ReSendMsg()
    {
        return false;
    }

    /// <summary>
    /// When online, the web server call decides the return value. When offline, any callback runs
    /// synchronously with a network-error result before this method returns false, so callers may
    /// see their callback run inside the request call.
    /// </summary>
    protected virtual bool _SendSystemMsg(GUtMsg msg, Action<CWebServiceResult> fn, params string[] listPraram)
    {
        if (CWebCommon.IsConnectedToInternet)
        {
            return ServerAssist.Instance.SendMsgToWebServer(msg, fn, listPraram);
        }

        if (fn != null)
        {
            fn(new CWebServiceResult(CWebRequest.GetNetowrkErrorString(string.Empty), new object[0]));
        }

        return false;
    }

    /// <summary>
    /// Null when the parent app is not a CCtGameStage, and the two properties below then return
    /// null too.
    /// </summary>
    protected CCtStage _Stage { get { return GetParentApp() as CCtGameStage; } }
    protected CCtClientApp _ClientApp { get { return _Stage == null ? null : _Stage.GetClient(); } }
    protected CCtGameClient _GameClient { get { return _Stage == null ? null : _Stage.GetGameClient(); } }

    /// <summary>
    /// Attach With Other Interface
    /// </summary>
    #region Attached Interface

    public interface IInterface
    {
        /// <summary>
        /// A receiver checks EventPack.EventID and casts to the matching OnEvent class.
        /// </summary>
        void OnReceiveEvent(SystemEventPack EventPack, CContactSystem ContactSystem);

        CContactSystem AttachedSystem { get; set; }
    }

    

    #endregion

    /// <summary>
    /// A multicast delegate built up by RegisterInterface. m_AttachedInterface mirrors its
    /// subscribers so that _Initialize can move them to a new instance.
    /// </summary>
    protected SystemEventHandler m_SystemEventHandler;
    private List<IInterface> m_AttachedInterface = new List<IInterface>();
    private GDsMsg m_QueuedMsg;
}
}
