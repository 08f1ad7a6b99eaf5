/*
 * Front end for the player's mailbox. It sends sync, read, attachment and delete requests through
 * a MailSystem, and reads mails from the inbox dictionary in the server adaptor's SelfData, keyed
 * by an int index. Replies come back through OnSyncMailList and OnGotAttachmentResult, which
 * forward them to UIMailBoxMainControl. Request methods return -1 when the inbox or mail is
 * missing, 0 when nothing was sent, and 1 when a request went out.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class CGameMailBox : MonoBehaviour
{
    #region field

    private static CGameMailBox m_Inst;

    // system to communicate with server
    private MailSystem m_MailSystem;

    // Debug
    public bool Debug_SyncData = false;

	#endregion

	#region interface

    // request to synchronize with server
    public void SendSyncRequest()
    {
        // Replies arrive later through OnSyncMailList.
        this.m_MailSystem.SendGetInbox();
    }

    // request to receive all attachment in mails in mailbox, if no inbox return -1, otherwise return 0
    public int ReceiveAllAttachmentRequest()
    {
        if(this.MailInbox == null)
            return -1;
        if(_IsBAGFull)
            return 0;

        return 0;
    }

    /// <summary>
    /// The attachment is set as soon as the mail is found, so callers receive it even when the
    /// result is 0. A result of 1 means the request was sent, and the outcome arrives in
    /// OnGotAttachmentResult.
    /// </summary>
    public int ReceiveAttachmentRequest(int iIndex, out Mail.Attachment _Attachment)
    {
        if(this.MailInbox == null)
        {
            _Attachment = null;
            return -1;
        }
        Mail _Mail = null;
        if(!this.MailInbox.TryGetValue(iIndex, out _Mail))
        {
            _Attachment = null;
            return -1;
        }
        if(_Mail == null)
        {
            _Attachment = null;
            return -1;
        }
        _Attachment = _Mail.m_Attachment;

        if(this._IsBAGFull)
            return 0;
        // send request here
        this.m_MailSystem.SendGetAttachment(iIndex);
        return 1;
    }

    // request to readd a mail item, return 1 if OK
    public int ReadMailRequest(int iIndex, out Mail _MailItem)
    {
        // When the index is found, the out mail is filled before the read request is sent.
        _MailItem = null;
        if(this.MailInbox == null || !this.MailInbox.TryGetValue(iIndex, out _MailItem))
            return -1;

        this.m_MailSystem.SendReadRequest(iIndex);
        return 1;
    }

    // clean up empty mailItems
    public void CleanUP()
    {
        // Only sends delete requests for mails whose attachment was taken. The dictionary itself
        // is not changed here.
        Dictionary<int, Mail> _MailInbox = this.MailInbox;
        if(_MailInbox == null)
            return;
        foreach(KeyValuePair<int, Mail> pair in _MailInbox)
        {
            if(pair.Value != null && pair.Value.AttachmentGot == true)
                this.m_MailSystem.SendDelete(pair.Value.MailIndex);
        }
    }

    #endregion

    #region event handling

    /// <summary>
    /// Forwards the sync to the mailbox UI only when it is active in the hierarchy. Stater badges
    /// are refreshed either way, unless the UI instance is absent.
    /// </summary>
    public void OnSyncMailList()
    {
        if(UIMailBoxMainControl.Instance == null)
            return;
        if(UIMailBoxMainControl.Instance.gameObject.activeInHierarchy)
            UIMailBoxMainControl.Instance.OnSyncMailList();
        UIStaterUnit.RefreshAll();
    }

    public void OnGotAttachmentResult(bool bResult, int iMailIndex, Game.Card GotCard)
    {
        if( UIMailBoxMainControl.Instance == null )
            return;
        // If the mail is gone, the UI still receives the result, with a null attachment.
        Mail _Mail = null;
        Mail.Attachment _Attachment = null;
        if( this.MailInbox != null )
        {
            this.MailInbox.TryGetValue(iMailIndex, out _Mail);
        }
        if( _Mail != null )
        {
            _Attachment = _Mail.m_Attachment;
        }
        UIMailBoxMainControl.Instance.OnAttachmentGot(bResult, _Attachment, GotCard);
    }

    #endregion

    #region helper function

    // return true if BAG has no entrace to any type of item
    private bool _IsBAGFull
    {
        get {
            print("to implement: check bag full");
            return false;
        }
    }

    #endregion
	
	#region propertys

    public int NewMailCount
    {
        get {
            // Recounted on every read as the number of non-null mails whose IsReaded is false.
            int iCount = 0;
            Dictionary<int, Mail> _MailInbox = this.MailInbox;
            if(_MailInbox != null)
            {
                foreach(KeyValuePair<int, Mail> pair in _MailInbox)
                {
                    // not read yet
                    if(pair.Value != null && pair.Value.IsReaded == false)
                        iCount ++;
                }
            }
            return iCount;
        }
    }

    public Dictionary<int, Mail> MailInbox
    {
        get {
            // Null while the server adaptor does not exist. Callers treat that as having no inbox.
            if(ServerAssist.Instance.GameAdaptor == null)
                return null;
            return ServerAssist.Instance.GameAdaptor.SelfData.Inbox;
        }
    }

    private MailSystem _MailSystem
    {
        get {
            // Fetches the mail system from the game stage when the field is null, and sends a sync
            // request once it obtains one.
            if(m_MailSystem == null)
            {
                if(_Stage != null)
                {
                    m_MailSystem = _Stage.GetMailSystem();
                    if(m_MailSystem != null)
                    {
                        SendSyncRequest();
                    }
                }
            }
            return m_MailSystem;
        }
    }

    CCtGameStage _Stage
    {
        get {
            if(CCtClientApp.Inst() != null)
                return CCtClientApp.Inst().GetGameStage();
            return null;
        }
    }
    
	#endregion

    #region enhancement

    public static CGameMailBox Instance {
        get {
            return m_Inst;
        }
    }

    void Awake()
    {
        m_Inst = this;
        
        m_MailSystem = new MailSystem();
    }

    void OnDestroy()
    {
        m_Inst = null;
        m_MailSystem = null;
        MRelease.ClearAllObjectPoint(this);
    }

    void Update()
    {
        // Reading _MailSystem triggers the getter's fetch-and-sync when the field is null.
        if( this._MailSystem == null )
        {
        }

        // debug
        if( Debug_SyncData )
        {
            // Debug_SyncData works as a one-shot inspector toggle: setting it sends a sync
            // request, and it is reset straight away.
            Debug_SyncData = false;
            this.SendSyncRequest();
        }
    }

    #endregion
}
