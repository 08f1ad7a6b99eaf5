// Stand-in for the game's gamebase server, which here also runs the region (see TcpGameServer): linked to
// the server manager, it accepts the client's virtual gamebase and region links, creates the account's
// character, puts it into the world (the region map with the player's synced entity, then the player's
// data) and answers the player system's and the activity system's requests.
using System;
using System.Linq;
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Game;
using Zalrivio.Server;

namespace GameServer
{
    internal class TcpGamebaseServer : GDsApp
    {
        const int CONNECTION_TYPE_REGION = 233;
        // the virtual channels the client connects to: gamebase (232 << 16) and region (233 << 16 + region id)
        const int VIR_CHANNEL_GAMEBASE = 232 << 16;
        const int REGION_ID = 1;
        const int VIR_CHANNEL_REGION = (233 << 16) + REGION_ID;
        const int MAP_TYPE = 101;

        static readonly GDsConnectionDefine s_Gamebase = new GDsConnectionDefine("GamebaseToClient", Connections.TYPE_OF_CGamebaseFromClientVirConnection, "ClientStub", Connections.TYPE_OF_CVirClientStub, "GamebaseServerStub", Connections.TYPE_OF_CVirGamebaseServerStub);
        static readonly GDsConnectionDefine s_Region = new GDsConnectionDefine("RegionToClient", Connections.TYPE_OF_CRegionFromClientVirConnection, "ClientStub", 246, "RegionServerStub", Connections.TYPE_OF_CVirRegionStub);

        TcpGameServer m_Server;
        GDsStdConnection m_ManagerLink;
        GDsVirConnection m_Gamebase;
        GDsVirConnection m_Region;
        GDsRouterSystem m_RouterSystem = new GDsRouterSystem();
        CBaseSyncSystem m_SyncSystem = new CBaseSyncSystem(0.05f);
        Dictionary<GDsStub, TcpGameServer.CSession> m_StubSessions = new Dictionary<GDsStub, TcpGameServer.CSession>();
        Dictionary<int, CGameMapEntity> m_Maps = new Dictionary<int, CGameMapEntity>();     // client id -> its region map
        Dictionary<int, TcpPlayerEntity> m_Players = new Dictionary<int, TcpPlayerEntity>();
        List<TcpPlayerEntity> m_vSynced = new List<TcpPlayerEntity>();
        int m_iNextClientID = 1;

        public TcpGamebaseServer(TcpGameServer server, int iManagerLinkPort)
        {
            m_Server = server;
            RegisterSystem(m_RouterSystem);
            m_RouterSystem.Enable(true);
            RegisterSystem(m_SyncSystem);
            RegisterMsg(new CMsgIdentityInfo(), _OnIdentityInfo);
            RegisterMsg(new CMsgStageReady(), _OnStageReady);
            TcpService login = new TcpService(Game.SystemID.Login);
            login.Add(new CLgMsgCreatePlayerRequest(), _OnCreatePlayerRequest);
            login.Add(new CLgMsgIntoGameWorldRequest(), _OnIntoGameWorldRequest);
            RegisterSystem(login);
            TcpService player = new TcpService(Game.SystemID.Player);
            player.Add(new Game.Player.ClientCmdMsg(), _OnClientCmd);
            RegisterSystem(player);
            TcpService activity = new TcpService(Game.SystemID.Activity);
            activity.Add(new ActivityClientCmdMsg(), _OnActivityCmd);
            RegisterSystem(activity);

            m_ManagerLink = new GDsStdConnection(TcpLoginServer.s_GamebaseLink);
            m_ManagerLink.Initialize(GDsConnection.GDS_CON_CONNECTOR, this);
            m_ManagerLink.InsertConnectInfo(new GDsAddress(TcpGameServer.IP, (uint)iManagerLinkPort));
            m_Gamebase = new GDsVirConnection(s_Gamebase);
            m_Gamebase.Initialize(GDsConnection.GDS_CON_ACCEPTOR, this);
            m_Gamebase.InsertAcceptInfo(new GDsVirAddress(0, 0, VIR_CHANNEL_GAMEBASE));
            m_Region = new GDsVirConnection(s_Region);
            m_Region.Initialize(GDsConnection.GDS_CON_ACCEPTOR, this);
            m_Region.InsertAcceptInfo(new GDsVirAddress(0, 0, VIR_CHANNEL_REGION));
            Initialize();
            m_ManagerLink.Go(false, true, false, false);
            m_Gamebase.Go(m_ManagerLink, false, false, false, false);
            m_Region.Go(m_ManagerLink, false, false, false, false);
        }

        public void Close()
        {
            m_Gamebase.GetAcceptor(false).DisconnectAllStubs(false);
            m_Region.GetAcceptor(false).DisconnectAllStubs(false);
            m_ManagerLink.GetConnector(false).DisconnectAllStubs(false);
        }

        public override void RunOnce(int iSkip, float fTimePass)
        {
            m_SyncSystem.Run(iSkip, fTimePass);
            // after the sync system has sent the entities' first states
            foreach (TcpPlayerEntity player in m_vSynced)
            {
                _SendPlayerData(player.m_Session, player.m_Stub);
            }
            m_vSynced.Clear();
        }

        public override void OnConnected(GDsMsg pMsg, GDsStub pStub)
        {
            base.OnConnected(pMsg, pStub);
            GDsStubManager pManager = pStub.GetStubManager();
            if (pManager == m_ManagerLink.GetConnector(false))
            {
                pStub.StubID(1, true);
            }
            else
            {
                pStub.StubID(pStub.StubRegID(), true);
            }
        }

        public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
            base.OnDisconnected(pMsg, pStub);
            TcpGameServer.CSession session;
            if (m_StubSessions.TryGetValue(pStub, out session))
            {
                m_StubSessions.Remove(pStub);
                if (pStub.GetStubManager() == m_Region.GetAcceptor(false))
                {
                    _LeaveWorld(session);
                }
            }
        }

        // the client says who it is on its gamebase link and on its region link
        void _OnIdentityInfo(GDsMsg pMsg, GDsStub pStub)
        {
            CMsgIdentityInfo id = (CMsgIdentityInfo)pMsg;
            TcpGameServer.CSession session;
            GDsStubManager pManager = pStub.GetStubManager();
            if (pManager == m_Gamebase.GetAcceptor(false))
            {
                if (!m_Server.m_Sessions.TryGetValue((int)id.m_iLoginCode, out session))
                {
                    return;
                }
                m_StubSessions[pStub] = session;
                WebGame.Player web = m_Server.m_Web != null && session.m_Account.m_Player == null ? m_Server.m_Web.FindPlayer(session.m_Account.m_sName) : null;
                if (web != null)
                {
                    // the player the account has on the web game server
                    session.m_Account.m_Player = new TcpGameServer.CPlayer();
                    session.m_Account.m_Player.m_sName = web.Name;
                    session.m_Account.m_Player.m_iCardID = web.Cards.Count > 0 ? web.Cards[0].InfoId : 0;
                }
                if (session.m_Account.m_Player != null)
                {
                    // the account's character goes into the world
                    _EnterWorld(session, pStub);
                    return;
                }
                // no character yet: the (empty) list asks the client to create one
                m_Server.Log("playerlist");
                pStub.SendMsg(new CLgMsgAskPlayerListResult());
            }
            else if (pManager == m_Region.GetAcceptor(false))
            {
                session = _FindClient((int)id.m_iID);
                if (session == null || session.m_iLoginCode != (int)id.m_iLoginCode)
                {
                    return;
                }
                m_StubSessions[pStub] = session;
                CMsgIdentityInfo reply = new CMsgIdentityInfo();
                reply.m_iID = (uint)session.m_iClientID;
                reply.m_iBelongServerID = REGION_ID;
                reply.m_Config.Set("Name", "Region");
                reply.m_Config.Set("SceneFile", "Region");
                reply.m_Config.Set("Client", Convert.ToString(session.m_iClientID));
                pStub.SendMsg(reply);
            }
        }

        TcpGameServer.CSession _FindClient(int iClientID)
        {
            foreach (TcpGameServer.CSession session in m_Server.m_Sessions.Values)
            {
                if (session.m_iClientID == iClientID && iClientID != 0)
                {
                    return session;
                }
            }
            return null;
        }

        void _OnCreatePlayerRequest(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgCreatePlayerRequest req = (CLgMsgCreatePlayerRequest)pMsg;
            TcpGameServer.CSession session;
            if (!m_StubSessions.TryGetValue(pStub, out session))
            {
                return;
            }
            CLgMsgCreatePlayerResult result = new CLgMsgCreatePlayerResult();
            if (session.m_Account.m_Player != null)
            {
                result.m_Result = eCreatePlayerResult.ERROR_PLAYER_FULL;
            }
            else if (req.m_sCharacterName == string.Empty)
            {
                result.m_Result = eCreatePlayerResult.ERROR_FILTER_NAME;
            }
            else
            {
                TcpGameServer.CPlayer player = new TcpGameServer.CPlayer();
                player.m_sName = req.m_sCharacterName;
                player.m_iCardID = req.m_CardID;
                session.m_Account.m_Player = player;
                result.m_Result = eCreatePlayerResult.OK;
            }
            m_Server.Log("createplayer " + req.m_sCharacterName + " " + result.m_Result);
            pStub.SendMsg(result);
            if (result.m_Result == eCreatePlayerResult.OK)
            {
                // the new character goes into the world
                _EnterWorld(session, pStub);
            }
        }

        void _OnIntoGameWorldRequest(GDsMsg pMsg, GDsStub pStub)
        {
            CLgMsgIntoGameWorldRequest req = (CLgMsgIntoGameWorldRequest)pMsg;
            TcpGameServer.CSession session;
            if (!m_StubSessions.TryGetValue(pStub, out session))
            {
                return;
            }
            m_Server.Log("intogame " + req.m_iServerID);
            _EnterWorld(session, pStub);
        }

        void _EnterWorld(TcpGameServer.CSession session, GDsStub pStub)
        {
            CLgMsgIntoGameWorldResult result = new CLgMsgIntoGameWorldResult();
            result.m_iAccountID = session.m_Account.m_iAccountID;
            if (session.m_Account.m_Player == null)
            {
                result.m_iResult = CLgMsgIntoGameWorldResult.ERROR_UNKNOW;
                pStub.SendMsg(result);
                return;
            }
            result.m_iResult = CLgMsgIntoGameWorldResult.RESULT_OK;
            m_Server.Log("enterworld " + session.m_Account.m_Player.m_sName);
            pStub.SendMsg(result);

            // the region the player enters, behind the same server manager
            if (session.m_iClientID == 0)
            {
                session.m_iClientID = m_iNextClientID++;
            }
            CMsgServerAddr addr = new CMsgServerAddr();
            addr.SetAddress(CONNECTION_TYPE_REGION, new GDsVirAddress(Connections.TYPE_OF_CGamebaseServerStub, session.m_iGamebaseID, VIR_CHANNEL_REGION));
            addr.Setup(session.m_iClientID, session.m_iLoginCode);
            pStub.SendMsg(addr);
        }

        // the client has loaded the region: it gets the region's map, which holds its player entity
        void _OnStageReady(GDsMsg pMsg, GDsStub pStub)
        {
            TcpGameServer.CSession session;
            if (!m_StubSessions.TryGetValue(pStub, out session))
            {
                return;
            }
            m_Server.Log("stageready " + session.m_Account.m_Player.m_sName);
            TcpPlayerEntity player;
            if (!m_Players.TryGetValue(session.m_iClientID, out player))
            {
                player = new TcpPlayerEntity();
                player.m_Server = this;
                player.m_Session = session;
                player.m_Stub = pStub;
                player.EntityType((int)EntityType.Player);
                player.SetSyncSystem(m_SyncSystem);
                player.RegisterEntityID(session.m_iClientID);
                m_Players.Add(session.m_iClientID, player);
            }
            CGameMapEntity map;
            if (!m_Maps.TryGetValue(session.m_iClientID, out map))
            {
                map = new CGameMapEntity();
                map.EntityType(MAP_TYPE);
                map.SetSyncSystem(m_SyncSystem);
                map.RegisterEntityID(session.m_iClientID);
                map.Insert(GScBase.GetSyncTypeID((int)EntityType.Player, session.m_iClientID), map.NewContainer());
                m_Maps.Add(session.m_iClientID, map);
            }
            CScMsgCreateMap create = new CScMsgCreateMap();
            create.m_iMapType = MAP_TYPE;
            create.m_iMapID = session.m_iClientID;
            pStub.SendMsg(create);
        }

        internal void OnPlayerSynced(TcpPlayerEntity player)
        {
            m_vSynced.Add(player);
        }

        // the client's player entity has connected: the player's data follows (its card group)
        void _SendPlayerData(TcpGameServer.CSession session, GDsStub pStub)
        {
            TcpGameServer.CPlayer player = session.m_Account.m_Player;
            Game.Player.GetCardGroupResultMsg group = new Game.Player.GetCardGroupResultMsg();
            // an account's web player is its character: its team holds the ids of the web player's cards, in its five
            // places as the web answer gives them
            WebGame.Player web = m_Server.m_Web != null ? m_Server.m_Web.FindPlayer(session.m_Account.m_sName) : null;
            if (web != null)
                group.m_CardIDs.AddRange(web.CardGroup.Concat(Enumerable.Repeat("", 5)).Take(5));
            else if (player.m_iCardID != 0)
            {
                group.m_CardIDs.Add(Convert.ToString(player.m_iCardID));
            }
            m_Server.Log("playersynced " + player.m_sName);
            pStub.SendMsg(group);
        }

        void _LeaveWorld(TcpGameServer.CSession session)
        {
            CGameMapEntity map;
            if (m_Maps.TryGetValue(session.m_iClientID, out map))
            {
                map.UnRegisterEntityID();
                m_Maps.Remove(session.m_iClientID);
            }
            TcpPlayerEntity player;
            if (m_Players.TryGetValue(session.m_iClientID, out player))
            {
                player.UnRegisterEntityID();
                m_Players.Remove(session.m_iClientID);
            }
        }

        // player lvrecord [level id...]: records the levels as cleared; answers all the cleared levels
        void _OnClientCmd(GDsMsg pMsg, GDsStub pStub)
        {
            Game.Player.ClientCmdMsg req = (Game.Player.ClientCmdMsg)pMsg;
            TcpGameServer.CSession session;
            TcpClientCmdResultMsg result = new TcpClientCmdResultMsg();
            result.m_Cmd = req.m_Cmd.Length > 0 ? req.m_Cmd[0] : string.Empty;
            result.m_Paramters = new string[0];
            if (m_StubSessions.TryGetValue(pStub, out session) && result.m_Cmd == "lvrecord")
            {
                TcpGameServer.CPlayer player = session.m_Account.m_Player;
                for (int i = 1; i < req.m_Cmd.Length; ++i)
                {
                    if (!player.m_vLevelRecords.Contains(req.m_Cmd[i]))
                    {
                        player.m_vLevelRecords.Add(req.m_Cmd[i]);
                    }
                }
                result.m_Paramters = player.m_vLevelRecords.ToArray();
                result.m_Result = Game.Player.ClientCmdResultMsg.eResult.OK;
            }
            m_Server.Log("player " + string.Join(" ", req.m_Cmd) + " " + result.m_Result);
            pStub.SendMsg(result);
        }

        // activity activate [id...]: switches the activities on for this player; answers the ones switched on
        void _OnActivityCmd(GDsMsg pMsg, GDsStub pStub)
        {
            ActivityClientCmdMsg req = (ActivityClientCmdMsg)pMsg;
            TcpGameServer.CSession session;
            if (!m_StubSessions.TryGetValue(pStub, out session))
            {
                return;
            }
            m_Server.Log(string.Join(" ", req.m_Cmd));
            if (req.m_Cmd.Length > 1 && req.m_Cmd[1] == "activate")
            {
                TcpGameServer.CPlayer player = session.m_Account.m_Player;
                TcpActivateActivitiesMsg result = new TcpActivateActivitiesMsg();
                for (int i = 2; i < req.m_Cmd.Length; ++i)
                {
                    int iID;
                    if (Int32.TryParse(req.m_Cmd[i], out iID) && !player.m_vActivities.Contains(iID))
                    {
                        player.m_vActivities.Add(iID);
                        result.m_Activities.Add(iID);
                    }
                }
                pStub.SendMsg(result);
            }
        }
    }
}
