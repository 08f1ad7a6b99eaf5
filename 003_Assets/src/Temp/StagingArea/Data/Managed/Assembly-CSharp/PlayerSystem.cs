/*
 * Client-side system that tracks players by OID and routes player-related server messages.
 * OnPlayerEnter marks the player whose sync entity id equals the game client's ClientID as Self.
 * InsertPlayer and RemovePlayer maintain the map, and Run updates each player once per call.
 * _Initialize registers a "player" console command that forwards its arguments to the region, and
 * binds each result message type to a handler. Handlers usually update the game adaptor's SelfData
 * when the result is OK or Self exists, then always pass the message on to the adaptor. Stage,
 * client app and game client are all reached through the parent app cast to CCtStage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GLib;
using GLib.GGUI;
using GLib.Network;

namespace Game
{
    public class PlayerSystem : GDsSystem
    {
        //-----------------------------------
        //    public function of myself
        //-----------------------------------
        public PlayerSystem()
        {
            // Self stays null until OnPlayerEnter finds the local player or the setter assigns
            // one.
            m_Players = new Dictionary<int, ClientPlayer>();
        }

        public ClientPlayer Self
        {
            get { return m_Self; }
            set { m_Self = value; }
        }

        ~PlayerSystem()
        {
        }

        //-----------------------------------
        // implement the interface of GDsSystem
        //-----------------------------------
        public override string SystemName()
        {
            return "PlayerSystem";
        }
        public override Int32 SystemType()
        {
            return (Int32)GLib.eSystemType.eST_Player;
        }
        public override Int32 SystemID()
        {
            return Game.SystemID.Player;
        }

        // Handle when new player enter
        public void OnPlayerEnter(ClientPlayer player)
        {
            if (player == null)
            {
                return;
            }

            // GetSyncEntity must be non-null here. A matching player replaces any previous Self.
            // OnPlayerEnter does not put the player into m_Players, so InsertPlayer has to be
            // called separately.
            if (player.GetSyncEntity().EntityID() == _GetGameClient().ClientID)
            {
                Self = player;
                player.SetAsSelf(true);
            }
            else
            {
                player.SetAsSelf(false);
            }
        }

        // insert player in to player manager
        public void InsertPlayer(ClientPlayer player)
        {
            if (player != null)
            {
                // Dictionary.Add throws ArgumentException when the OID is already present, so each
                // OID must be inserted once or removed first.
                m_Players.Add(player.GetOID(), player);
            }

        }

        // remove player from player manager
        public void RemovePlayer(ClientPlayer player)
        {
            if (player != null)
            {
                // Removing an OID that is not present does nothing.
                m_Players.Remove(player.GetOID());
            }
        }

        // get player by player's OID
        public ClientPlayer GetPlayerByOID(int iOID, bool bNeedInitialized)
        {
            ClientPlayer ret = null;

            // On a miss TryGetValue leaves ret null.
            m_Players.TryGetValue(iOID, out ret);

            if (bNeedInitialized)
            {
                // A player that exists but has Initialized false is reported as null when
                // bNeedInitialized is true, and returned as is when it is false.
                return (ret != null && ret.Initialized) ? ret : null;
            }
            else
            {
                return ret;
            }
        }

        // main logic loop here
        public void Run(float fTimepass)
        {
            // Calls Update on every player in turn. Inserting or removing players from inside
            // Update would change the dictionary during enumeration, which throws.
            foreach (KeyValuePair<int, ClientPlayer> kvp in m_Players)
            {
                kvp.Value.Update();
            }
        }

        public void RemoveSelf()
        {
            if (Self == null)
            {
                return;
            }

            // RemovePlayer must run while Self is still set, since it needs Self's OID. Once Self
            // is null, handlers that test Self != null stop writing to SelfData.
            RemovePlayer(Self);

            // release the entity
            if (Self.GetSyncEntity() != null)
            {
                Self.GetSyncEntity().UnRegisterEntityID();
            }

            // finally release the object.
            Self = null;
        }

        // remove all players except self
        public void RemoveOthers()
        {
            // Each player other than Self has its entity removed from the entity system and its
            // entity id unregistered. The map is cleared only after the loop because changing it
            // during enumeration would throw.
            foreach (ClientPlayer player in m_Players.Values)
            {
                if (player != Self)
                {
                    _GetGameClient().GetEntitySystem().RemoveEntity(player.GetOID());
                    player.GetSyncEntity().UnRegisterEntityID();
                }
            }
            m_Players.Clear();

            // Self is reinserted, so afterwards it is the only entry, or the map is empty if there
            // is no Self.
            if (Self != null)
            {
                InsertPlayer(Self);
            }
        }


        //-----------------------------------
        // implement the interface of GDsSystem
        //-----------------------------------
        protected override bool _Initialize()
        {
            // The "player" console command is routed to _ProcessCmd.
            _Stage.GetCommandHelper().AddCommandHandler("player", _ProcessCmd);

            // Each RegisterMsg pairs a prototype message instance with the handler that receives
            // incoming messages of that type.
            RegisterMsg(new Game.Player.GetLevelInstanceResultMsg(), OnRcvGetLevelInstanceResultMsg);
            RegisterMsg(new Game.Player.EnterLevelResultMsg(), OnRcvEnterLevelResultMsg);
            RegisterMsg(new Game.Player.LeaveLevelResultMsg(), OnRcvLeaveLevelResultMsg);
            RegisterMsg(new Game.Player.GetCardAlbumResultMsg(), OnRcvGetCardAlbumResultMsg);
            RegisterMsg(new Game.Player.FormCardGroupResultMsg(), OnRcvFormCardGroupResultMsg);
            RegisterMsg(new Game.Player.SaleCardsResultMsg(), OnRcvSaleCardsResultMsg);
            RegisterMsg(new Game.Player.GetCardGroupResultMsg(), OnRcvGetCardGroupResultMsg);
            RegisterMsg(new Game.Player.CardRankupResultMsg(), OnRcvCardRankupResultMsg);
            RegisterMsg(new Game.Player.FeedCardResultMsg(), OnRcvFeedCardResultMsg);
            RegisterMsg(new Game.Player.BuyGachaResultMsg(), OnRcvBuyGachaResultMsg);
            RegisterMsg(new Game.Player.GetLevelRecordsResultMsg(), OnRcvGetLevelRecordsResultMsg);

            RegisterMsg(new Game.Player.CardListMsg(), OnAddCards);
            RegisterMsg(new Game.Player.PurchaseProductResultMsg(), OnRcvPurchaseProductResultMsg);
            RegisterMsg(new Game.Player.GetCardRecordsResultMsg(), OnRcvGetCardRecordsResultMsg);

            RegisterMsg(new Game.Player.ClientCmdResultMsg(), OnRcvClientCmdResultMsg);

            RegisterMsg(new Game.Player.GetOnlineGiftResultMsg(), OnRcvGetOnlineGiftResultMsg);

            return true;
        }

        /// <summary>
        /// Drops the first word and sends the rest to the region as a ClientCmdMsg. For example
        /// {"a","b","c"} sends {"b","c"}, while input with fewer than two words sends nothing.
        /// Returns 0 in every case and never writes rlst.
        /// </summary>
        int _ProcessCmd(string[] sCmd, ref string[] rlst)
        {
            if (sCmd.Length < 2)
            {
                return 0;
            }

            Game.Player.ClientCmdMsg cmdmsg = new Game.Player.ClientCmdMsg();

            cmdmsg.m_Cmd = new string[sCmd.Length - 1];
            for (int i = 0; i < cmdmsg.m_Cmd.Length; ++i)
            {
                cmdmsg.m_Cmd[i] = sCmd[i + 1];
            }

            _Stage.SendMsgToRegion(cmdmsg);

            return 0;
        }

        /// <summary>
        /// The cast requires this system's parent app to be a CCtStage; any other parent throws
        /// InvalidCastException on every use of these helpers.
        /// </summary>
        CCtStage _Stage
        {
            get
            {
                return (CCtStage)GetParentApp();
            }
        }
        CCtClientApp _ClientApp
        {
            get
            {
                return _Stage.GetClient();
            }
        }
        CCtGameClient _GetGameClient()
        {
            return _Stage.GetGameClient();
        }
        IGameAdptor _GameAdaptor
        {
            get
            {
                return _ClientApp.GameAdaptor;
            }
        }

        void OnRcvGetLevelInstanceResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.GetLevelInstanceResultMsg rcv = (Game.Player.GetLevelInstanceResultMsg)msg;
            // The stored level instance is replaced only when the message carries one, but the
            // adaptor is notified either way.
            if (rcv.m_Level != null)
            {
                _GameAdaptor.SelfData.LevelInstance = rcv.m_Level;
            }

            _ClientApp.GameAdaptor.OnRcvLevelInstanceResult(msg, stub);
        }

        void OnRcvEnterLevelResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.EnterLevelResultMsg rcv = (Game.Player.EnterLevelResultMsg)msg;
            if (rcv.m_Result == eEnterLevelResult.OK)
            {
                _GameAdaptor.SelfData.LevelInstance = rcv.m_Level;
            }

            _ClientApp.GameAdaptor.OnRcvEnterLevelResultMsg(msg, stub);
        }

        void OnRcvLeaveLevelResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.LeaveLevelResultMsg rcv = (Game.Player.LeaveLevelResultMsg)msg;
            // On a successful leave, the returned cards are added, the level's rank is recorded
            // and the current level instance is cleared, before the adaptor is told.
            if (rcv.m_Result == eLeaveLevelResult.OK)
            {
                _GameAdaptor.SelfData.AddCards(rcv.m_CardList);
                _GameAdaptor.SelfData.SetLevelRank(rcv.m_LevelID, rcv.m_Rank);
                _GameAdaptor.SelfData.LevelInstance = null;
            }

            _ClientApp.GameAdaptor.OnRcvLeaveLevelResultMsg(msg, stub);
        }

        void OnRcvGetCardAlbumResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.GetCardAlbumResultMsg rcv = (Game.Player.GetCardAlbumResultMsg)msg;
            // Card data is stored only once a local player exists.
            if (Self != null)
            {
                _GameAdaptor.SelfData.AddCards(rcv.m_CardList);
            }

            _ClientApp.GameAdaptor.OnRcvGetCardAlbumResultMsg(msg, stub);
        }

        void OnRcvFormCardGroupResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.FormCardGroupResultMsg rcv = (Game.Player.FormCardGroupResultMsg)msg;

            _ClientApp.GameAdaptor.OnRcvFormCardGroupResultMsg(rcv, stub);
        }

        void OnRcvSaleCardsResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.SaleCardsResultMsg rcv = (Game.Player.SaleCardsResultMsg)msg;
            if (rcv.m_Result == eSaleCardResult.OK)
            {
                _GameAdaptor.SelfData.RemoveCards(rcv.m_CardIDs);
            }
            _ClientApp.GameAdaptor.OnRcvSaleCardsResultMsg(msg, stub);
        }

        void OnRcvGetCardGroupResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.GetCardGroupResultMsg rcv = (Game.Player.GetCardGroupResultMsg)msg;

            if (Self != null)
            {
                _GameAdaptor.SelfData.CardGroup = rcv.m_CardIDs;
            }

            _ClientApp.GameAdaptor.OnRcvGetCardGroupResultMsg(rcv, stub);
        }

        void OnRcvCardRankupResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.CardRankupResultMsg rcv = (Game.Player.CardRankupResultMsg)msg;

            // The old entry for the ranked-up card is removed by ID and the server's version added
            // back, so SelfData holds the updated card. The material cards are removed as well.
            if (rcv.m_Result == eCardRankupResult.OK)
            {
                _GameAdaptor.SelfData.RemoveCard(rcv.m_RanupkCard.ID);
                _GameAdaptor.SelfData.RemoveCards(rcv.m_MaterialIDs);
                _GameAdaptor.SelfData.AddCard(rcv.m_RanupkCard);
            }

            _ClientApp.GameAdaptor.OnRcvCardRankupResultMsg(rcv, stub);
        }

        void OnRcvFeedCardResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.FeedCardResultMsg rcv = (Game.Player.FeedCardResultMsg)msg;

            // Mirrors rank-up: the consumed feed cards are removed and the fed card's entry is
            // swapped for the returned one.
            if (rcv.m_Result == eFeedCardResult.OK)
            {
                _GameAdaptor.SelfData.RemoveCards(rcv.m_FeedList);
                _GameAdaptor.SelfData.RemoveCard(rcv.m_FedCard.ID);
                _GameAdaptor.SelfData.AddCard(rcv.m_FedCard);
            }
            _ClientApp.GameAdaptor.OnRcvFeedCardResultMsg(rcv, stub);
        }

        void OnRcvBuyGachaResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.BuyGachaResultMsg rcv = (Game.Player.BuyGachaResultMsg)msg;

            if (rcv.m_Result == eBuyGachaResult.OK)
            {
                _GameAdaptor.SelfData.AddCards(rcv.m_CardList);
            }
            _ClientApp.GameAdaptor.OnRcvBuyGachaResultMsg(rcv, stub);
        }

        void OnAddCards(GDsMsg msg, GDsStub stub)
        {
            Game.Player.CardListMsg rcv = (Game.Player.CardListMsg)msg;

            if (Self != null)
            {
                _GameAdaptor.SelfData.AddCards(rcv.m_CardList);
            }
            _ClientApp.GameAdaptor.OnAddCards(msg, stub);
        }
        void OnRemoveCards(GDsMsg msg, GDsStub stub)
        {
            _ClientApp.GameAdaptor.OnRemoveCards(msg, stub);
        }

        void OnRcvGetLevelRecordsResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.GetLevelRecordsResultMsg rcv = (Game.Player.GetLevelRecordsResultMsg)msg;
            if (Self != null)
            {
                _GameAdaptor.SelfData.LevelRecords = rcv.m_Data;
            }

            _ClientApp.GameAdaptor.OnRcvGetLevelRecordsResultMsg(rcv, stub);
        }

        void OnRcvPurchaseProductResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.PurchaseProductResultMsg rcv = (Game.Player.PurchaseProductResultMsg)msg;

            _ClientApp.GameAdaptor.OnRcvPurchaseProductResultMsg(rcv, stub);
        }

        void OnRcvGetCardRecordsResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.GetCardRecordsResultMsg rcv = (Game.Player.GetCardRecordsResultMsg)msg;
            if (Self != null)
            {
                _GameAdaptor.SelfData.CardRecords = rcv.m_Records;
            }

            _ClientApp.GameAdaptor.OnRcvGetCardRecordsResultMsg(rcv, stub);
        }

        void OnRcvClientCmdResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.ClientCmdResultMsg rcv = (Game.Player.ClientCmdResultMsg)msg;

            // For a successful "lvrecord" command, each parameter that parses as an integer gets
            // rank 1. For example {"101","x"} sets level 101 to rank 1 and skips "x".
            if (rcv.m_Result == Game.Player.ClientCmdResultMsg.eResult.OK)
            {
                if (rcv.m_Cmd == "lvrecord")
                {
                    foreach (string sLevelID in rcv.m_Paramters)
                    {
                        Int32 iLevelID = 0;
                        if (Int32.TryParse(sLevelID, out iLevelID))
                        {
                            _GameAdaptor.SelfData.SetLevelRank(iLevelID, 1);
                        }
                    }
                }
            }

            _ClientApp.GameAdaptor.OnRcvClientCmdResultMsg(rcv, stub);
        }

        void OnRcvGetOnlineGiftResultMsg(GDsMsg msg, GDsStub stub)
        {
            Game.Player.GetOnlineGiftResultMsg rcv = (Game.Player.GetOnlineGiftResultMsg)msg;

            _ClientApp.GameAdaptor.OnRcvGetOnlineGiftResultMsg(rcv, stub);
        }
        //-----------------------------------
        // data member
        //-----------------------------------
        private Dictionary<int, ClientPlayer> m_Players;
        private ClientPlayer m_Self;
    }
}
