// Stand-in for the game's master and slave login servers and the server manager (see TcpGameServer): the
// master hands the client on to the slave, the slave runs the login service (RSA handshake, login, server
// list, enter a gamebase), the server manager carries the client's virtual links to the gamebase.
using System;
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Game;
using Zalrivio.Server;

namespace GameServer
{
    internal class TcpLoginServer : GDsApp
    {
        // connection types carried by CMsgServerAddr (as CCtClient reads them)
        const int CONNECTION_TYPE_SERVER_MANAGER = 221;
        const int CONNECTION_TYPE_SLAVE_LOGIN = 227;

        // server side of the client's connections: the client's connection types; one accepted stub type a connection
        static readonly GDsConnectionDefine s_MasterLogin = new GDsConnectionDefine("MasterLoginServerToClient", Connections.TYPE_OF_CMasterLoginFromClientConnection, "ClientStub", Connections.TYPE_OF_CClientStub, "MasterLoginServerStub", Connections.TYPE_OF_CMasterLoginServerStub);
        static readonly GDsConnectionDefine s_SlaveLogin = new GDsConnectionDefine("SlaveLoginServerToClient", Connections.TYPE_OF_CSlaveLoginFromClientConnection, "ClientStub", 238, "SlaveLoginServerStub", Connections.TYPE_OF_CSlaveLoginServerStub);
        static readonly GDsConnectionDefine s_ServerManager = new GDsConnectionDefine("ServerManagerToClient", Connections.TYPE_OF_CServerManagerFromClientConnection, "ClientStub", 239, "ServerManagerStub", Connections.TYPE_OF_CServerManagerStub, 12288, 120, 300);
        // the server manager's link to the gamebase: the client routes to its gamebase as (CGamebaseServerStub, gamebase id)
        internal static readonly GDsConnectionDefine s_GamebaseLink = new GDsConnectionDefine("GamebaseFromServerManager", 222, "CGamebaseServerStub", Connections.TYPE_OF_CGamebaseServerStub, "ServerManagerStub", Connections.TYPE_OF_CServerManagerStub);

        TcpGameServer m_Server;
        int m_iSlavePort;
        int m_iManagerPort;
        GDsStdConnection m_MasterLogin;
        GDsStdConnection m_SlaveLogin;
        GDsStdConnection m_ServerManager;
        GDsStdConnection m_GamebaseLink;
        GDsRouterSystem m_RouterSystem = new GDsRouterSystem();
        Dictionary<GDsStub, TcpGameServer.CSession> m_StubSessions = new Dictionary<GDsStub, TcpGameServer.CSession>();
        int m_iNextAccountID = 1;
        int m_iNextLoginCode = 100;

        public TcpLoginServer(TcpGameServer server, int iMasterPort, int iSlavePort, int iManagerPort, int iGamebaseLinkPort)
        {
            m_Server = server;
            m_iSlavePort = iSlavePort;
            m_iManagerPort = iManagerPort;
            RegisterSystem(m_RouterSystem);
            m_RouterSystem.Enable(true);
            RegisterMsg(new CMsgIdentityInfo(), _OnIdentityInfo);
            TcpService login = new TcpService(Game.SystemID.Login);
            login.Add(new TcpLoginRequest(), _OnLoginRequest);
            login.Add(new CLgMsgAskGamebaseListRequest(), _OnGamebaseListRequest);
            login.Add(new CLgMsgEnterGamebaseRequest(), _OnEnterGamebaseRequest);
            RegisterSystem(login);

            m_MasterLogin = _Accept(s_MasterLogin, iMasterPort);
            m_SlaveLogin = _Accept(s_SlaveLogin, iSlavePort);
            m_ServerManager = _Accept(s_ServerManager, iManagerPort);
            m_GamebaseLink = _Accept(s_GamebaseLink, iGamebaseLinkPort);
            Initialize();
            m_MasterLogin.Go(false, false, false, false);
            m_SlaveLogin.Go(false, false, false, false);
            m_ServerManager.Go(false, false, false, false);
            m_GamebaseLink.Go(false, false, false, false);
        }

        GDsStdConnection _Accept(GDsConnectionDefine define, int iPort)
        {
            GDsStdConnection connection = new GDsStdConnection(define);
            connection.Initialize(GDsConnection.GDS_CON_ACCEPTOR, this);
            connection.InsertAcceptInfo(new GDsAddress(TcpGameServer.IP, (uint)iPort));
            return connection;
        }

        public void Close()
        {
            foreach (GDsStdConnection connection in new GDsStdConnection[] { m_MasterLogin, m_SlaveLogin, m_ServerManager, m_GamebaseLink })
            {
                GDsStubManager pAcceptor = connection.GetAcceptor(false);
                pAcceptor.DisconnectAllStubs(false);
                pAcceptor.Enable(false);
                // GLib keeps the listening socket until the manager is collected: close it so that the port is free
                System.Reflection.FieldInfo listener = typeof(GDsAcceptorStdStubManager).GetField("m_pListenerLink", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                GDsTransportLayerLink pLink = (GDsTransportLayerLink)listener.GetValue(pAcceptor);
                if (pLink != null)
                {
                    pLink.Disconnect();
                    GDsTransportLayer.Instance.RecycleLink(pLink);
                    listener.SetValue(pAcceptor, null);
                }
            }
        }

        public override void OnConnected(GDsMsg pMsg, GDsStub pStub)
        {
            base.OnConnected(pMsg, pStub);
            GDsStubManager pManager = pStub.GetStubManager();
            if (pManager == m_MasterLogin.GetAcceptor(false))
            {
                // the master login hands the client on to the slave login, which runs the login service
                pStub.StubID(pStub.StubRegID(), true);
                CMsgServerAddr addr = new CMsgServerAddr();
                addr.SetAddress(CONNECTION_TYPE_SLAVE_LOGIN, new GDsAddress(TcpGameServer.IP, (uint)m_iSlavePort));
                pStub.SendMsg(addr);
            }
            else if (pManager == m_SlaveLogin.GetAcceptor(false))
            {
                pStub.StubID(pStub.StubRegID(), true);
                CMsgString rsa = new CMsgString();
                rsa.m_vString.Add("RSA");
                rsa.m_vString.Add("10001");
                rsa.m_vString.Add("0");
                pStub.SendMsg(rsa);
            }
            else if (pManager == m_GamebaseLink.GetAcceptor(false))
            {
                pStub.StubID(TcpGameServer.GAMEBASE_ID, true);
            }
            // a server manager stub is named when the client says who it is
        }

        public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
            base.OnDisconnected(pMsg, pStub);
            TcpGameServer.CSession session;
            if (m_StubSessions.TryGetValue(pStub, out session))
            {
                m_StubSessions.Remove(pStub);
                if (pStub.GetStubManager() == m_ServerManager.GetAcceptor(false))
                {
                    // the client has left the game world
                    m_Server.Log("logout " + session.m_Account.m_sName);
                    m_Server.m_Sessions.Remove(session.m_iLoginCode);
                }
            }
        }

        void _OnLoginRequest(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgLoginRequest req = (CLgMsgLoginRequest)pMsg;
            CLgMsgLoginResult result = new CLgMsgLoginResult();
            TcpGameServer.CAccount account;
            if (!m_Server.m_Accounts.TryGetValue(req.m_Account, out account))
            {
                // a new account name signs up with the password it first logs in with
                account = new TcpGameServer.CAccount();
                account.m_iAccountID = m_iNextAccountID++;
                account.m_sName = req.m_Account;
                account.m_sPasswordMD5 = req.m_PasswordMD5;
                m_Server.m_Accounts.Add(req.m_Account, account);
            }
            if (account.m_sPasswordMD5 != req.m_PasswordMD5)
            {
                result.m_iResult = (int)ELoginResult.eGAME_LOGIN_RESULT_ACCOUNT_ERROR;
                result.m_configExtraDate.Set("Msg", "wrong password");
                m_Server.Log("login " + req.m_Account + " refused");
            }
            else
            {
                TcpGameServer.CSession session = new TcpGameServer.CSession();
                session.m_Account = account;
                m_StubSessions[pStub] = session;
                result.m_iResult = (int)ELoginResult.eGAME_LOGIN_RESULT_OK;
                result.m_iAccountID = account.m_iAccountID;
                result.m_iLoginSerial = account.m_iAccountID;
                m_Server.Log("login " + req.m_Account + " ok");
            }
            pStub.SendMsg(result);
        }

        void _OnGamebaseListRequest(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgAskGamebaseListResult result = new CLgMsgAskGamebaseListResult();
            CCtGamebaseInfo info = new CCtGamebaseInfo();
            info.iGamebaseIndex = 0;
            info.iGamebaseID = TcpGameServer.GAMEBASE_ID;
            info.sGamebaseName = "Kitty";
            info.iGamebaseState = CLgMsgAskGamebaseListResult.STATE_FLUENT;
            info.iPlayerNum = m_Server.m_Sessions.Count;
            result.m_vGamebaseInfo.Add(info);
            result.m_iGamebaseNum = result.m_vGamebaseInfo.Count;
            m_Server.Log("listserver");
            pStub.SendMsg(result);
        }

        void _OnEnterGamebaseRequest(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgEnterGamebaseRequest req = (CLgMsgEnterGamebaseRequest)pMsg;
            TcpGameServer.CSession session;
            if (!m_StubSessions.TryGetValue(pStub, out session))
            {
                return;
            }
            if (req.m_iGamebaseID != TcpGameServer.GAMEBASE_ID)
            {
                m_Server.Log("selectserver " + req.m_iGamebaseID + " unknown");
                return;
            }
            m_Server.Log("selectserver " + req.m_iGamebaseID);
            session.m_iGamebaseID = req.m_iGamebaseID;
            session.m_iLoginCode = m_iNextLoginCode++;
            m_Server.m_Sessions[session.m_iLoginCode] = session;
            // the server manager that carries the gamebase and the region
            CMsgServerAddr addr = new CMsgServerAddr();
            addr.SetAddress(CONNECTION_TYPE_SERVER_MANAGER, new GDsAddress(TcpGameServer.IP, (uint)m_iManagerPort));
            addr.Setup(session.m_Account.m_iAccountID, session.m_iLoginCode);
            pStub.SendMsg(addr);
        }

        // the client tells the server manager who it is; the answer names the gamebase to route to
        void _OnIdentityInfo(GDsMsg pMsg, GDsStub pStub)
        {
            CMsgIdentityInfo id = (CMsgIdentityInfo)pMsg;
            TcpGameServer.CSession session;
            if (pStub.GetStubManager() != m_ServerManager.GetAcceptor(false))
            {
                return;
            }
            if (!m_Server.m_Sessions.TryGetValue((int)id.m_iLoginCode, out session))
            {
                pStub.Disconnect(GDsBase.DISCR_DISCONNECT_MANUALLY, 0, true);
                return;
            }
            m_StubSessions[pStub] = session;
            pStub.StubID(session.m_iLoginCode, true);
            CMsgIdentityInfo reply = new CMsgIdentityInfo();
            reply.m_iID = 1;
            reply.m_iBelongServerID = (uint)session.m_iGamebaseID;
            pStub.SendMsg(reply);
        }
    }
}
