using System;
using System.Collections.Generic;
using GLib;
using GLib.Network;

namespace Game
{
    // The mail system (GDsSystem of CCtGameStage, also used directly by CGameMailBox):
    // asks the server for the inbox, reads, takes attachments and deletes mails,
    // keeps PlayerData.Inbox up to date and hands the answers on to the game adaptor (ServerMsgReciver)
    public class MailSystem : GDsSystem
    {
        public override string SystemName()
        {
            return "MailSystem";
        }

        public override int SystemID()
        {
            return 9;
        }

        protected override bool _Initialize()
        {
            RegisterMsg(new GetPersonalInboxResultMsg(), _OnReceive_GetPersonalInboxResult);
            RegisterMsg(new ReadMailResultMsg(), _OnReceive_ReadMailResult);
            RegisterMsg(new GetAttachmentResultMsg(), _OnReceive_GetAttachmentResult);
            RegisterMsg(new DeleteMailResultMsg(), _OnReceive_DeleteMailResult);
            return true;
        }

        #region requests

        public bool SendGetInbox()
        {
            return _SendSystemMsg(new GetPersonalInboxMsg(), _OnGotInbox);
        }

        public bool SendReadRequest(int iMailIndex)
        {
            ReadMailMsg _msg = new ReadMailMsg();
            _msg.m_MailIndex = iMailIndex;
            return _SendSystemMsg(_msg, _OnGotReadMail);
        }

        public bool SendGetAttachment(int iMailIndex)
        {
            GetAttachmentMsg _msg = new GetAttachmentMsg();
            _msg.m_MailIndex = iMailIndex;
            return _SendSystemMsg(_msg, _OnGotAttachment);
        }

        public bool SendDelete(int iMailIndex)
        {
            DeleteMailMsg _msg = new DeleteMailMsg();
            _msg.m_MailIndex = iMailIndex;
            return _SendSystemMsg(_msg, _OnGotDeleteMail);
        }

        #endregion

        #region web answers

        private void _OnGotInbox(CWebServiceResult rslt)
        {
            GetPersonalInboxResultMsg _msg = new GetPersonalInboxResultMsg();
            if (_PreProcessRecvMsg(_msg, rslt))
                _OnReceive_GetPersonalInboxResult(_msg, null);
        }

        private void _OnGotReadMail(CWebServiceResult rslt)
        {
            ReadMailResultMsg _msg = new ReadMailResultMsg();
            if (_PreProcessRecvMsg(_msg, rslt))
                _OnReceive_ReadMailResult(_msg, null);
        }

        private void _OnGotAttachment(CWebServiceResult rslt)
        {
            GetAttachmentResultMsg _msg = new GetAttachmentResultMsg();
            if (_PreProcessRecvMsg(_msg, rslt))
                _OnReceive_GetAttachmentResult(_msg, null);
        }

        private void _OnGotDeleteMail(CWebServiceResult rslt)
        {
            DeleteMailResultMsg _msg = new DeleteMailResultMsg();
            if (_PreProcessRecvMsg(_msg, rslt))
                _OnReceive_DeleteMailResult(_msg, null);
        }

        // read the answer into the message; false (and the error shown) when the server answers an error
        private static bool _PreProcessRecvMsg(GUtMsg msg, CWebServiceResult rslt)
        {
            GUtJsSerializeRead rd = new GUtJsSerializeRead(rslt.jsonObject);
            msg.Serialize(rd);

            int iErrorCode = 0;
            rd.Serialize("errorcode", ref iErrorCode);

            ErrorCode eError = (ErrorCode)iErrorCode;
            if (eError == ErrorCode.OK)
                return true;

            ServerAssist.Instance.MsgErrorFunction(eError);
            return false;
        }

        #endregion

        #region received messages

        protected virtual void _OnReceive_GetPersonalInboxResult(GDsMsg msg, GDsStub sender)
        {
            GetPersonalInboxResultMsg _msg = msg as GetPersonalInboxResultMsg;
            if (_msg == null || _Adaptor == null)
                return;

            Dictionary<int, Mail> inbox = _Adaptor.SelfData.Inbox;
            inbox.Clear();
            foreach (Mail mail in _msg.m_Mails)
            {
                inbox[mail.MailIndex] = mail;
            }

            _Adaptor.OnRcvGetPersonalInboxResultMsg(msg, sender);
        }

        protected virtual void _OnReceive_ReadMailResult(GDsMsg msg, GDsStub sender)
        {
            ReadMailResultMsg _msg = msg as ReadMailResultMsg;
            if (_msg == null || _Adaptor == null)
                return;

            Mail mail;
            if (_msg.m_Result == 0 && _Adaptor.SelfData.Inbox.TryGetValue(_msg.m_MailIndex, out mail))
                mail.IsReaded = true;

            _Adaptor.OnRcvReadMailResultMsg(msg, sender);
        }

        protected virtual void _OnReceive_GetAttachmentResult(GDsMsg msg, GDsStub sender)
        {
            GetAttachmentResultMsg _msg = msg as GetAttachmentResultMsg;
            if (_msg == null || _Adaptor == null)
                return;

            Mail mail;
            if (_msg.m_Result == AttachmentResult.OK && _Adaptor.SelfData.Inbox.TryGetValue(_msg.m_MailIndex, out mail))
                mail.AttachmentGot = true;

            _Adaptor.OnRcvGetAttachmentResultMsg(msg, sender);
        }

        protected virtual void _OnReceive_DeleteMailResult(GDsMsg msg, GDsStub sender)
        {
            DeleteMailResultMsg _msg = msg as DeleteMailResultMsg;
            if (_msg == null || _Adaptor == null)
                return;

            if (_msg.m_Result == 0)
                _Adaptor.SelfData.Inbox.Remove(_msg.m_MailIndex);

            _Adaptor.OnRcvDeleteMailResultMsg(msg, sender);
        }

        #endregion

        protected virtual bool _SendSystemMsg(GUtMsg msg, Action<CWebServiceResult> fn)
        {
            if (CWebCommon.IsConnectedToInternet)
            {
                return ServerAssist.Instance.SendMsgToWebServer(msg, fn);
            }

            if (fn != null)
            {
                fn(new CWebServiceResult(CWebRequest.GetNetowrkErrorString(string.Empty), new object[0]));
            }

            return false;
        }

        private IGameAdptor _Adaptor
        {
            get { return ServerAssist.Instance == null ? null : ServerAssist.Instance.GameAdaptor; }
        }
    }
}
