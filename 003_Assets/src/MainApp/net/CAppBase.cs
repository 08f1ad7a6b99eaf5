/*
 * Base GDsApp for the process tree: it sets the loop rate, links to a parent app and handles echo,
 * text and disconnect-request messages for every subclass. SetStubID gives a stub an ID while
 * settling clashes with a running stub of the same type, and DisconnectAll drops every stub of
 * every stub manager.
 */
using GLib;
using GLib.Network;

namespace Zalrivio.Server
{
    public class CAppBase : GDsApp
    {
        /// <summary>
        /// Run Loop速度，因為主機需要較快的速度來執行Sleep以外的工作，故設定較高值，特別是要對外互動時。
        /// Note:主迴圈之設定。
        /// </summary>
        public const float FPS_RUNLOOP = 120.0f;

        /// <summary>
        /// App速度，當要輸出狀態或執行Console時可酌量設定。
        /// </summary>
        public const float FPS_APP_RUNONCE = 60.0f;

        private int m_iProcessID = 0;
        /// <summary>
        /// 建構，並設定速度參數。
        /// </summary>
        /// <param name="pParentApp">繼承。</param>
        /// <param name="fAppSysLoopRPS">速度值。</param>
        public CAppBase(CAppBase pParentApp, float fAppSysLoopRPS)
        {
            SetSysLoopRPS(fAppSysLoopRPS);
            _SetParentApp(pParentApp);
            RegisterMsg(new CMsgEcho(), OnRecvEcho);
            RegisterMsg(new CMsgString(), OnRecvMsgString);
            RegisterMsg(new CMsgDisconnectReq(), OnRecvDisconnectReq);
        }

        ~CAppBase()
        {
        }

        public CAppBase GetParentAppBase()
        {
            return (CAppBase)GetParentApp();
        }

        public virtual int ProcessType()
        {
            return 0;
        }

        private void OnRecvMsgString(GDsMsg pMsg, GDsStub pStub)
        {
            CMsgString msg = (CMsgString)pMsg;
            // Only the first string is printed; an empty list prints nothing.
            if (msg.m_vString.Count > 0)
                GUtDebug.Print(string.Format("{0}", msg.m_vString[0]));
        }

        /// <summary>
        /// 收到斷線要求回呼。
        /// </summary>
        /// <param name="pMsg">pMsg。</param>
        /// <param name="pStub">pStub。</param>
        private void OnRecvDisconnectReq(GDsMsg pMsg, GDsStub pStub)
        {
            CMsgDisconnectReq msg = (CMsgDisconnectReq)pMsg;
            // The stub that sent the request is disconnected at once, with the reason the message
            // carries.
            pStub.Disconnect((int)msg.m_iReason, 0.0f, true);
        }

        private void OnRecvEcho(GDsMsg pMsg, GDsStub pStub)
        {
            CMsgEcho msg = (CMsgEcho)pMsg;
            // An echo count of 0 ends the exchange with a log line; any other value sends the same
            // message straight back on the same stub.
            if (msg.m_iEchoTimes == 0)
            {
                string sAddr = string.Empty;
                // The peer IP is read only when ClsType() is 1, where the stub is cast to
                // GDsStdStub; other stubs log an empty address.
                if (1 == pStub.ClsType())
                {
                    GDsStdStub pStdStub = (GDsStdStub)pStub;
                    sAddr = pStdStub.GetPeerAddr().IP();
                }
                GUtDebug.Print(string.Format("echo {0} Echo Time {1} from {2}#{3} -- {4}", msg.m_sMessage, msg.GetEchoTime(), pStub.StubName(), pStub.StubID(), sAddr));
                return;
            }
            pStub.SendMsg(pMsg);
        }

        public bool SetStubID(int iID, GDsStub pStub, bool bDisconnectOld, GDsApp pRegApp)
        {
            bool bSetOld = true;

            // ID 0 is refused before any lookup.
            if (0 == iID)
                return false;
            // Looks in pRegApp when it is given, otherwise in this app, for a running stub of the
            // same type already using iID.
            GDsStub tempstub = pRegApp != null ? pRegApp.FindRunningStub(pStub.StubType(), iID) : FindRunningStub(pStub.StubType(), iID);
            if (tempstub != null && tempstub != pStub)
            {
                // Example: stub B asks for ID 7, which running stub A holds. With bDisconnectOld,
                // A is sent a duplicate disconnect and B takes 7; without it, B is sent the
                // disconnect and the method returns false.
                if (bDisconnectOld)
                {
                    // new one replace old one, disconnect old
                    SendDisconnectReq(tempstub, ESvCommon.ESV_DISCONNECT_DUPLICATE, 0.0f);
                }
                else
                {
                    // new one refused, disconnect new one
                    SendDisconnectReq(pStub, ESvCommon.ESV_DISCONNECT_DUPLICATE, 0.0f);
                    bSetOld = false;
                }
            }

            if (bSetOld)
            {
                pStub.StubID(iID, true);
            }

            return bSetOld;
        }

        public void SendDisconnectReq(GDsStub stub, int iReason, float fDisconnectTime)
        {

        }

        public void DisconnectAll()
        {
            foreach (var stub_manager in GetStubManagerMap().Values)
            {
                stub_manager.DisconnectAllStubs(false);
            }
        }
    }
}
