/*
 * Drives the client-side login flow: it tracks which login and gamebase connections are up, holds
 * the credentials, and turns server replies into stage messages. A stage stores credentials and
 * opens a connection, and OnConnected marks that connection. When the RSA key string arrives,
 * OnRecvMsgString sends the login request. OnRecvLoginResult then records the account ID and login
 * serial on the game client and forwards the result to the current stage. Afterwards
 * QueryGamebaseList, EnterGamebase, CreatePlayer and IntoGameWorld send further requests, and
 * their replies are forwarded through HandleMsg. _InitForStage resets connection flags on each
 * stage change.
 */
using System;
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Zalrivio.Server;
namespace Game
{
    public class CCtLoginSystem : GDsSystem
    {
        /// <summary>
        /// Holds the connection and login flags for the master and slave login servers and the
        /// gamebase, plus the current and previous stage IDs. These are written by OnConnected,
        /// OnDisconnected, OnRecvLoginResult and _InitForStage.
        /// </summary>
        public class CCtLoginInfo
        {
            internal bool m_bConnectMasterLoginServer;
            internal bool m_bSuccessLoginMLServer;
            internal bool m_bConnectGamebaseServer;

            internal bool m_bConnectSlaveLoginServer;
            internal bool m_bSuccessLoginSLServer;
            internal int m_iPreStage;
            internal int m_iCurStage;

            internal CCtLoginInfo()
            {
                m_bConnectMasterLoginServer = false;
                m_bSuccessLoginMLServer = false;

                m_bConnectSlaveLoginServer = false;
                m_bSuccessLoginSLServer = false;

                m_bConnectGamebaseServer = false;

                m_iPreStage = (int)EGameStage.stNone;
                m_iCurStage = (int)EGameStage.stNone;
            }
        }

        public const int eRSA_ENCRYPT_NONE = 0;
        public const int eRSA_ENCRYPT_PASSWORD = 1;
        public const int eRSA_ENCRYPT_ACCOUNT = 2;

        /// <summary>
        /// Builds empty credentials, an empty server list and cleared flags. It then applies
        /// _InitForStage, so the given stage becomes the current one and stNone the previous one.
        /// </summary>
        public CCtLoginSystem(int iStage)
        {
            m_LoginInfo = new CCtLoginInfo();
            m_AccountPassword = new CAccountPassword(string.Empty, string.Empty);
            m_vGamebaseList = new SortedList<int, CCtGamebaseInfo>();
            // The RSA key and modulus stay empty strings until OnRecvMsgString stores the server's
            // values.
            m_sRSAPublicKey = new string(new char[] { });
            m_sRSAPublicMod = new string(new char[] { });
            m_pPlayerList = null;
            // -1 means no login result is held. OnConnected sets it back to -1 when the login
            // service is on the server that has just connected.
            m_iLastLoginResult = -1;
            m_bWaitingQueue = false;
            m_iIgnoreWaitingQueueMsg = false;//default is false(need handle msg)
            m_bChecking = false;
            m_iLoginRequest = 0;
            m_bRecvRSAKey = false;
            m_iEncryptItem = 0;
            m_iAccountID = -1;
            _InitForStage(iStage);
        }

        //------------------------------------------------------------------
        public override string SystemName()
        {
            return "LoginSystem";
        }

        //------------------------------------------------------------------
        public override int SystemType()
        {
            return 0;
        }

        //------------------------------------------------------------------
        public override int SystemID()
        {
            return (int)EGameSystem.System_LoginSystem;
        }

        //------------------------------------------------------------------
        public override void OnConnected(GDsMsg pMsg, GDsStub pStub)
        {
            // Base handling runs before the flags here are updated.
            base.OnConnected(pMsg, pStub);
            //connect success
            switch (pStub.StubType())
            {
                case Zalrivio.Server.GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER:
                    GLib.GUtDebug.Print("Login Flow Prompt", " Have Connected MasterLoginServer ");
                    //Change State
                    m_LoginInfo.m_bConnectMasterLoginServer = true;
                    // The previous login result is discarded only when the login service is on the
                    // master server; a master connection without the login service keeps it.
                    if (_GetGameClient().LoginServiceInMaster() == true)
                    {
                        m_iLastLoginResult = -1;
                    }
                    break;

                case Zalrivio.Server.GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER:
                    //Change State
                    GLib.GUtDebug.Print("Login Flow Prompt", " Have Connected SlaveLoginServer");
                    m_LoginInfo.m_bConnectSlaveLoginServer = true;
                    if (_GetGameClient().LoginServiceInSlave() == true)
                    {
                        m_iLastLoginResult = -1;
                    }
                    break;

                case Zalrivio.Server.GDsStdStubTypes._TYPE_GAMEBASE:
                    // Unlike the login server flags, the gamebase flag is not cleared by
                    // OnDisconnected; only _InitForStage resets it.
                    m_LoginInfo.m_bConnectGamebaseServer = true;
                    break;

                default:
                    break;
            }
        }

        public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
            // Losing a login server clears both its connected flag and its logged-in flag, so a
            // reconnect must log in again. Other stub types, including the gamebase, leave the
            // flags unchanged.
            switch (pStub.StubType())
            {
                case Zalrivio.Server.GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER:
                    m_LoginInfo.m_bConnectMasterLoginServer = false;
                    m_LoginInfo.m_bSuccessLoginMLServer = false;
                    break;

                case Zalrivio.Server.GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER:
                    m_LoginInfo.m_bConnectSlaveLoginServer = false;
                    m_LoginInfo.m_bSuccessLoginSLServer = false;
                    break;

                default:
                    break;
            }
        }

        //------------------------------------------------------------------
        public void CurrentStage(int iStage)
        {
            // Called on a stage change; _InitForStage decides which flags are reset for the new
            // stage.
            _InitForStage(iStage);
        }

        //------------------------------------------------------------------
        public void GetAccountByConfig()
        {
        }

        //------------------------------------------------------------------
        public EAccountKind AccountKind
        {
            get
            {
                return m_AccountKind;
            }
            set
            {
                m_AccountKind = value;
            }
        }

        //------------------------------------------------------------------
        public void SetAccountAndPassword(
            string account, string password, EAccountKind kind)
        {
            // Only stores the credentials. Nothing is sent until the RSA key message arrives and
            // OnRecvMsgString calls _SendLoginRequest.
            m_AccountPassword.SetAccount(account);
            m_AccountPassword.SetPassword(password);
            m_AccountKind = kind;
        }

        //------------------------------------------------------------------
        public void SetAccount(string account, EAccountKind kind)
        {
            m_AccountPassword.SetAccount(account);
            m_AccountKind = kind;
        }

        //------------------------------------------------------------------
        public void SetPassword(string password)
        {
            m_AccountPassword.SetPassword(password);
        }

        //------------------------------------------------------------------
        private void ClearPassword()
        {
            m_AccountPassword.SetPassword(string.Empty);
        }

        //------------------------------------------------------------------
        private bool _SendLoginRequest()
        {
            // The request goes to whichever stub the game client names as the login service. If
            // there is no such stub, nothing is sent and false is returned.
            GDsStub pStdStub = _GetGameClient().GetLoginServiceServerStub();

            if (pStdStub != null)
            {
                // Starting a login clears the pending-check flag, so a security-code or profile
                // request that was still waiting can be sent again.
                m_bChecking = false;
                CLgMsgLoginRequest pMsg = new CLgMsgLoginRequest();

                pMsg.m_AccountType = (int)AccountKind;
                pMsg.m_Account = m_AccountPassword.GetAccount();
                // The password itself is not placed in the message, only the MD5 and SHA1 strings
                // produced by CAccountPassword.
                pMsg.m_PasswordMD5 = m_AccountPassword.GetPasswordMD5();
                pMsg.m_PasswordSHA1 = m_AccountPassword.GetPasswordSHA1();
                
                
                _RSAEncrypt(pMsg);
                // Looks up the physical address for this connection's local IP. If the lookup
                // returns an empty string, a random non-negative integer rendered as text is sent
                // instead.
                string s = GLib.Utility.GetNetworkPhysicAddress(((GDsStdStub)pStdStub).GetLocalAddr().IP());
                pMsg.m_MACAddress = (s == string.Empty) ? Convert.ToString((new System.Random()).Next()) : s;//for Testing in net-cafe
                // Counts each login request sent; it starts at 0 in the constructor and only
                // increases.
                m_iLoginRequest++;
                return (pStdStub.SendMsg(pMsg));
            }

            return (false);
        }

        //------------------------------------------------------------------
        private void OnRecvLoginResult(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgLoginResult pRecv = (CLgMsgLoginResult)pMsg;


            // A normal success and a success that replaced an existing session are handled alike:
            // both store the account ID and login serial on the game client and set the
            // slave-server login flag. That flag is set whichever server sent the reply.
            if ((pRecv.m_iResult == (int)ELoginResult.eGAME_LOGIN_RESULT_OK) ||
                (pRecv.m_iResult == (int)ELoginResult.eGAME_LOGIN_RESULT_REPLACE_OLD_ONE))
            {
                _GetGameClient().AccountID = pRecv.m_iAccountID;
                _GetGameClient().LoginSerial = pRecv.m_iLoginSerial;
                m_LoginInfo.m_bSuccessLoginSLServer = true;
                if (pRecv.m_iResult == (int)ELoginResult.eGAME_LOGIN_RESULT_REPLACE_OLD_ONE)
                {
                    GLib.GUtDebug.Print("Login Flow Prompt", "Replace the old one connection opened by other computer");
                }
                else
                {
                    GLib.GUtDebug.Print("Success Login...");
                }
            }

            // Every result, successful or not, is recorded and forwarded. The extra-data lookups
            // pass string.Empty and false as their defaults, and CCtLoginStage treats a result of
            // 0 as success.
            m_iLastLoginResult = pRecv.m_iResult;
            CGameMsgLoginResult myMsg = new CGameMsgLoginResult(
                pRecv.m_iResult,
                pRecv.m_configExtraDate.GetExt("Msg", string.Empty),
                pRecv.m_iUseSecurityLock,
                pRecv.m_sSecurityCardID,
                pRecv.m_configExtraDate.GetExt("UpdateProfilePrompt", false));

            // The message goes to whatever stage is current, so that stage needs a handler
            // registered for CGameMsgLoginResult, as CCtLoginStage has.
            _GetStage().HandleMsg(myMsg, pStub, true);
        }

        //------------------------------------------------------------------
        private bool CheckSecurityCodeRequest(
            string strCoordinate1, string strCoordinate2, string strCoordinate3,
            string strInput1, string strInput2, string strInput3)
        {
            // m_bChecking allows one outstanding security-code or profile-update request at a
            // time. A second call returns false without sending until the matching result handler
            // or a new login request clears the flag.
            if (m_bChecking == true) return (false);

            GDsStub pStdStub = _GetGameClient().GetLoginServiceServerStub();

            if (pStdStub != null)
            {
                m_bChecking = true;
                CLgMsgCheckSecurityCodeRequest pMsg = new CLgMsgCheckSecurityCodeRequest();
                // The list is built from the three coordinates followed by the three inputs, each
                // in argument order.
                pMsg.m_vSecurityCode.Add(strCoordinate1);
                pMsg.m_vSecurityCode.Add(strCoordinate2);
                pMsg.m_vSecurityCode.Add(strCoordinate3);
                pMsg.m_vSecurityCode.Add(strInput1);
                pMsg.m_vSecurityCode.Add(strInput2);
                pMsg.m_vSecurityCode.Add(strInput3);

                return (pStdStub.SendMsg(pMsg));
            }

            return (false);
        }

        //------------------------------------------------------------------
        private void OnRecvCheckSecurityCodeResult(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgCheckSecurityCodeResult pRecv = (CLgMsgCheckSecurityCodeResult)pMsg;
            // The pending flag is cleared before forwarding, so the stage's handler can start a
            // new check at once.
            m_bChecking = false;
            CGameMsgCheckSecurityCodeResult myMsg = new CGameMsgCheckSecurityCodeResult(
                pRecv.m_iResult,
                pRecv.m_sMsg);
            _GetStage().HandleMsg(myMsg, pStub, true);
        }

        //------------------------------------------------------------------
        private bool UpdateProfileRequest(List<string> theData)
        {
            // Shares m_bChecking with CheckSecurityCodeRequest, so the two kinds of request cannot
            // be outstanding together.
            if (m_bChecking == true) return (false);

            GDsStub pStdStub = _GetGameClient().GetLoginServiceServerStub();

            if (pStdStub != null)
            {
                m_bChecking = true;
                CLgMsgUpdateProfileRequest pMsg = new CLgMsgUpdateProfileRequest();
                pMsg.m_vData.Capacity = theData.Count;
                for (int iIndex = 0; iIndex < theData.Count; iIndex++)
                {
                    pMsg.m_vData[iIndex] = theData[iIndex];
                }

                return (pStdStub.SendMsg(pMsg));
            }

            return (false);
        }

        //------------------------------------------------------------------
        private void OnRecvUpdateProfileResult(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgUpdateProfileResult pRecv = (CLgMsgUpdateProfileResult)pMsg;
            m_bChecking = false;
            CGameMsgUpdateProfileResult myMsg = new CGameMsgUpdateProfileResult();
            myMsg.m_iResult = pRecv.m_iResult;
            myMsg.m_sMsg = pRecv.m_sMsg;
            _GetStage().HandleMsg(myMsg, pStub, true);
        }

        //------------------------------------------------------------------
        private Zalrivio.Server.CCtClient _GetClientApp()
        {
            // Returns the same parent application as _GetGameClient, cast to the server-side
            // client type instead.
            return (Zalrivio.Server.CCtClient)GetParentApp();
        }

        //------------------------------------------------------------------
        public bool QueryGamebaseList()
        {
            // The reply arrives later in OnRecvGamebaseListResult; the return value only says
            // whether the request was sent.
            Zalrivio.Server.CCtClient pClient = _GetClientApp();
            GDsStub pStdStub = pClient.GetLoginServiceServerStub();

            if (pStdStub != null)
            {
                CLgMsgAskGamebaseListRequest
                    pMsg = new CLgMsgAskGamebaseListRequest();

                return (pStdStub.SendMsg(pMsg));
            }

            return (false);
        }

        //------------------------------------------------------------------
        private void OnRecvGamebaseListResult(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgAskGamebaseListResult pRecv = (CLgMsgAskGamebaseListResult)pMsg;
            // The previous list is dropped before refilling, so servers left out of the new reply
            // disappear. Entries are keyed by iGamebaseID, and SortedList.Add throws
            // ArgumentException if the reply contains the same ID twice.
            m_vGamebaseList.Clear();

            CCtGamebaseInfo pNewGamebase = null;
            foreach (CCtGamebaseInfo pGamebase in pRecv.m_vGamebaseInfo)
            {
                pNewGamebase = new CCtGamebaseInfo();
                pNewGamebase.SetGamebaseInfo(pGamebase);
                m_vGamebaseList.Add(pNewGamebase.iGamebaseID, pNewGamebase);
            }
        }

        //------------------------------------------------------------------
        public SortedList<int, CCtGamebaseInfo> GetGamebaseList()
        {
            // Returns the live list rather than a copy, and every list reply clears and refills
            // it.
            return m_vGamebaseList;
        }

        //------------------------------------------------------------------
        public bool EnterGamebase(int iGamebaseID)
        {
            // Each entry attempt starts with the waiting-queue ignore flag set back to false.
            m_iIgnoreWaitingQueueMsg = false;
            Zalrivio.Server.CCtClient pClient = _GetClientApp();

            GDsStub pStdStub = pClient.GetLoginServiceServerStub();

            if (pStdStub != null)
            {
                // The request carries a new, empty configuration.
                GUtConfiguration config = new GUtConfiguration();

                CLgMsgEnterGamebaseRequest
                    pMsg = new CLgMsgEnterGamebaseRequest();
                pMsg.m_iGamebaseID = iGamebaseID;
                pMsg.m_Config = config;

                return (pStdStub.SendMsg(pMsg));
            }
            GLib.GUtDebug.Print("Login Flow Prompt", "Can't connect to gamebaseserver");
            return (false);
        }

        //------------------------------------------------------------------
        public bool CreatePlayer(string sName, int cardID)
        {
            CLgMsgCreatePlayerRequest pMsg = new CLgMsgCreatePlayerRequest();
            pMsg.m_sCharacterName = sName;
            pMsg.m_CardID = cardID;
            // The send result is not used, and the method always returns true. Only
            // OnRecvCreatePlayerResult reports an outcome, by logging any result other than OK.
            _GetGameClient().SendMsgToGamebase(pMsg);
            return true;
        }

        //------------------------------------------------------------------
        private void OnRecvCreatePlayerResult(GDsMsg msg, GDsStub stub)
        {
            CLgMsgCreatePlayerResult pRecv = (CLgMsgCreatePlayerResult)msg;
            if (pRecv.m_Result != eCreatePlayerResult.OK)
            {
                GLib.GUtDebug.Print("Failed to create player. Result = " + pRecv.m_Result);
            }
        }

        //------------------------------------------------------------------
        //client to application server, 进入游戏 
        //客户发起，向appserver发送的按角色方式进入
        public bool IntoGameWorld(int iCharacterNum , int iServerID)
        {
            CLgMsgIntoGameWorldRequest pMsg = new CLgMsgIntoGameWorldRequest();
            pMsg.m_iAccountID = _GetGameClient().AccountID;
            pMsg.m_iCharacterNum = iCharacterNum;
            pMsg.m_iServerID = iServerID;
            return _GetGameClient().SendMsgToGamebase(pMsg);
        }

        //------------------------------------------------------------------
        private void OnRecvIntoGameWorldResult(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgIntoGameWorldResult pRecv = (CLgMsgIntoGameWorldResult)pMsg;
            GLib.GUtDebug.Print("Login Flow Prompt", string.Format(" CCtLoginSystem::OnRecvIntoGameWorldResult <{0}> ", pRecv.m_iResult));
            // The account ID from the reply is kept in this system's own field, apart from the
            // game client's AccountID that was set at login.
            m_iAccountID = pRecv.m_iAccountID;
            CGameMsgIntoGameWorldResult pAckMsg = new CGameMsgIntoGameWorldResult();

            pAckMsg.m_iResult = pRecv.m_iResult;

            // The result is forwarded only if a stage is active. CCtSelectCharacterStage and
            // CCtSelectServerStage both move to the game world when it equals 1.
            if (_GetStage() != null)
                _GetStage().HandleMsg(pAckMsg, pStub, true);
        }

        //------------------------------------------------------------------
        private void OnRecvPlayerListResult(GDsMsg msg, GDsStub stub)
        {
            CLgMsgAskPlayerListResult pRecv = (CLgMsgAskPlayerListResult)msg;

            GLib.GUtDebug.Print("OnRecvPlayerListResult: == please create player with name ==");
            // A character is created automatically only in batch mode, named after the batch-mode
            // account and with card ID 0; otherwise the reply is only logged.
            if (CCtClientApp.Inst().IsBatchMode())
            {
                CreatePlayer(_GetGameClient().BatchModeAccount, 0);
            }

        }

        //------------------------------------------------------------------
        public void OnRecvMsgString(GDsMsg pMsg)
        {
            CMsgString pRecv = (CMsgString)pMsg;

            // Only string messages whose first element is "RSA" are handled, and such a message
            // needs at least three elements (tag, key and modulus) or the indexing throws. With
            // four elements m_iEncryptItem is parsed from the fourth; with three it becomes 3.
            if (pRecv.m_vString[0] == "RSA")
            {
                m_bRecvRSAKey = true;
                m_sRSAPublicKey = pRecv.m_vString[1];
                m_sRSAPublicMod = pRecv.m_vString[2];

                if (pRecv.m_vString.Count > 3)
                {
                    m_iEncryptItem = Convert.ToInt32(pRecv.m_vString[3]);
                }
                else
                {
                    m_iEncryptItem = 3;
                }
                // Receiving the key is what sends the login request, so the credentials must be
                // stored before the server sends this message.
                _SendLoginRequest();
            }
        }

        //------------------------------------------------------------------------
        public bool IsConnectGamebaseServer()
        {
            return _IsConnectGamebaseServer();
        }

        //------------------------------------------------------------------
        protected override bool _Initialize()
        {
            // Registers the handlers for the login server and gamebase replies; the forwarding
            // handlers among them pass a game message on to the current stage.
            RegisterMsg(new CLgMsgLoginResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvLoginResult));

            RegisterMsg(new CLgMsgCheckSecurityCodeResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvCheckSecurityCodeResult));

            RegisterMsg(new CLgMsgIntoGameWorldResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvIntoGameWorldResult));

            RegisterMsg(new CLgMsgAskPlayerListResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvPlayerListResult));

            RegisterMsg(new CLgMsgAskGamebaseListResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvGamebaseListResult));

            RegisterMsg(new CLgMsgCreatePlayerResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvCreatePlayerResult));

            return true;
            
        }

        //------------------------------------------------------------------
        public CAccountPassword GetAccountPassword()
        {
            return m_AccountPassword;
        }

        //------------------------------------------------------------------
        public string GetAccount()
        {
            return m_AccountPassword.GetAccount();
        }

        //------------------------------------------------------------------
        public string GetPassword()
        {
            return m_AccountPassword.GetPassword(2);
        }

        //------------------------------------------------------------------
        public void ClearAccountAndPasswrod()
        {
            // A new empty object replaces the old one, so any reference previously returned by
            // GetAccountPassword still holds the old account and password.
            m_AccountPassword = null;
            m_AccountPassword = new CAccountPassword(string.Empty, string.Empty);
        }

        //------------------------------------------------------------------
        private void _InitForStage(int iStage)
        {
            // 記錄目前的Stage, 以及進入目前Stage前的前一個Stage
            m_LoginInfo.m_iPreStage = m_LoginInfo.m_iCurStage;
            // The previous stage is saved before it is overwritten, so stSelectServer can tell
            // whether it was reached by going back from stSelectCharacter.
            m_LoginInfo.m_iCurStage = iStage;

            switch ((EGameStage)iStage)
            {
                // Entering the login stage clears every connection and login flag.
                case EGameStage.stLogin:
                    //連線狀態重置!
                    m_LoginInfo.m_bConnectMasterLoginServer = false;
                    m_LoginInfo.m_bSuccessLoginMLServer = false;
                    m_LoginInfo.m_bConnectSlaveLoginServer = false;
                    m_LoginInfo.m_bSuccessLoginSLServer = false;
                    m_LoginInfo.m_bConnectGamebaseServer = false;
                    break;
                case EGameStage.stSelectServer:
                    // Returning from character selection clears the login-server connected flags
                    // but keeps their logged-in flags. The gamebase flag is cleared on every entry
                    // to server selection.
                    if (m_LoginInfo.m_iPreStage == (int)EGameStage.stSelectCharacter)
                    {
                        //連線狀態重置!
                        m_LoginInfo.m_bConnectMasterLoginServer = false;
                        m_LoginInfo.m_bConnectSlaveLoginServer = false;
                    }
                    m_LoginInfo.m_bConnectGamebaseServer = false;
                    break;
                case EGameStage.stSelectCharacter:
                    break;
                default:
                    break;
            }
        }

        //------------------------------------------------------------------
        private bool _IsConnectGamebaseServer()
        {
            // Reads the game client's own state, not m_LoginInfo.m_bConnectGamebaseServer.
            return _GetGameClient().IsConnectedGamebase;
        }

        //------------------------------------------------------------------
        private void _RSAEncrypt(CLgMsgLoginRequest pMsg)
        {
        }

        //------------------------------------------------------------------
        private CCtStage _GetStage()
        {
            return (_GetGameClient().Stage);
        }

        //------------------------------------------------------------------
        private CCtGameClient _GetGameClient()
        {
            return (CCtGameClient)GetParentApp();
        }

        //------------------------------------------------------------------
        private Zalrivio.Server.CAccountPassword m_AccountPassword;
        private CCtLoginInfo m_LoginInfo;
        private int m_iLastLoginResult;
        private int m_iEncryptItem;

        private SortedList<int, CCtGamebaseInfo> m_vGamebaseList;
        private List<CGbPlayerInfo> m_pPlayerList;//not using?

        private bool m_bWaitingQueue;
        private bool m_iIgnoreWaitingQueueMsg;
        private bool m_bChecking;

        private string m_sRSAPublicKey;
        private string m_sRSAPublicMod;
        private bool m_bRecvRSAKey;
        private int m_iLoginRequest;
        private int m_iAccountID;
        /// <summary>
        /// Stays Name until SetAccountAndPassword, SetAccount or the property stores another kind.
        /// Its int value is sent as the account type in the login request.
        /// </summary>
        private EAccountKind m_AccountKind = EAccountKind.Name;



    }
}
