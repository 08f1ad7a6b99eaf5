/*
 * Game stage of a client. Initialize creates and registers the player, activity, contact and mail
 * systems and hooks the client's entity system, so that new Player entities become ClientPlayer
 * objects tracked by PlayerSystem. Connected player entities are initialized and announced, and
 * leaving ones are removed. Leaving the stage or disposing clears the players and all entities. In
 * cell-standalone mode, a connection on stub type 245 builds identity settings for the region
 * connection from fixed values and the command line.
 */
using System;
using GLib;
using GLib.Network;
using Zalrivio;
using Zalrivio.Server;
using UnityEngine;

namespace Game
{
	public partial class CCtGameStage : CCtStage, IDisposable
	{
		//////////////////////////////////////////////////////////////////////////
		//                          外部函数
		//////////////////////////////////////////////////////////////////////////
		//------------------------------------------------------
		public CCtGameStage()
			: base(CCtStage.ESTAGE_GAME)
		{
			
		}
		//------------------------------------------------------
		~CCtGameStage()
		{
            // The finalizer runs Dispose, which m_bDisposed turns into a no-op after the first
            // call.
            Dispose();
		}
		//------------------------------------------------------
		public void Dispose()
		{
			if (m_bDisposed)
			{
				return;
			}
			m_bDisposed = true;
			// Without a parent app the getters below cannot reach the client, so cleanup is
			// skipped, but the stage still counts as disposed.
			if (GetParentApp() == null)
			{
				return;
			}
			GetPlayerSystem().RemoveOthers();
			GetPlayerSystem().RemoveSelf();
			GetGameClient().GetEntitySystem().ClearAll();
		}
		//------------------------------------------------------
		public override void OnLeaveStage()
		{
			base.OnLeaveStage();
			// Same cleanup as Dispose, run whenever the client switches away from this stage.
			GetPlayerSystem().RemoveOthers();
			GetPlayerSystem().RemoveSelf();
			GetGameClient().GetEntitySystem().ClearAll();
		}
		//------------------------------------------------------
		public override bool Initialize()
		{    
			m_PlayerSystem = new PlayerSystem();
			RegisterSystem(m_PlayerSystem);

			m_ActivitySystem = new ActivitySystem();
			RegisterSystem(m_ActivitySystem);

			m_ContactSystem = new Game.Contact.CContactSystem();
			RegisterSystem(m_ContactSystem);

			m_MailSystem = new MailSystem();
			RegisterSystem(m_MailSystem);

			// Initialize entity system event
			GetGameClient().GetEntitySystem().OnEventCreateEntity = _OnEntityCreate;
			// These assignments, like the create hook above, replace any earlier handler instead
			// of adding to it, so the most recently initialized game stage receives the entity
			// events.
			GetGameClient().GetEntitySystem().OnEventBeforeConnect = _OnObjEntityBeforeConnect;
			GetGameClient().GetEntitySystem().OnEventObjEntityConnected = _OnObjEntityConnected;
			GetGameClient().GetEntitySystem().OnEventObjEntityLeave = _OnObjEntityLeave;

			return base.Initialize();
		}
		//------------------------------------------------------
		public override string StageName()
		{
			return "GameStage";
		}
		//------------------------------------------------------
		public PlayerSystem GetPlayerSystem()
		{
			return m_PlayerSystem;
		}
		//------------------------------------------------------
		public ActivitySystem GetActivitySystem()
		{
			return m_ActivitySystem;
		}
		//------------------------------------------------------
		public Game.Contact.CContactSystem GetContactSystem()
		{
			return m_ContactSystem;
		}
		//------------------------------------------------------
		public MailSystem GetMailSystem()
		{
			return m_MailSystem;
		}
		//------------------------------------------------------
		public override void Run(int iSkip, float fTimePass)
		{
			// Only PlayerSystem is ticked here; the other three systems get no Run call from this
			// stage.
			m_PlayerSystem.Run(fTimePass);
		}
		//------------------------------------------------------
		public int LoadWorld(uint iID, string sSceneFile, GUtConfiguration conf)
		{
			// Loads nothing and returns the world id as the result.
			return (int)iID;
		}
		//------------------------------------------------------
		public void PreLoadWorld(int iRegionID)
		{
		}
		//------------------------------------------------------
		public override void OnConnected(GDsMsg pMsg, GDsStub pStub)
		{
			base.OnConnected(pMsg, pStub);

			if (GetGameClient().IsEnableCellStandalone())
			{
				// Only connections whose stub type is 245 get identity settings.
				if (pStub.StubType() == 245)
				{
					// Cell standalone mode need to identify through msg stub
					CMsgIdentityInfo idInfo = new CMsgIdentityInfo();
					idInfo.m_iID = GetGameClient().ClientID;
					idInfo.m_iLoginCode = (uint)GetGameClient().GetClientLoginCode();
					// Character count, server id and account id are fixed values. AccountName
					// comes from the -name switch of the command line, and only when that switch
					// has an argument.
					idInfo.m_Config.Set("CharacterNum", "1");
                    idInfo.m_Config.Set("ServerID", "1001");
					idInfo.m_Config.Set("AccountID", "1");

					GUtCmdLineParser p = new GUtCmdLineParser();
					p.Parse(CCtClientApp.CommandLine, '-');
					GUtCmdLineParser.CCommand cmdName = p.FindCommand("name");
					// real life, maintains by session system
					if (cmdName != null && cmdName.m_arArgs.Count > 0)
					{
						idInfo.m_Config.Set("AccountName", cmdName.m_arArgs[0]);
					}
					idInfo.m_Config.Set("CharNumTH", "1");
					// Only the config is passed on, to the client's region connection settings.
					GetGameClient().SetConnectRegionConfig(idInfo.m_Config);
				}
			}
		}
		//------------------------------------------------------
		public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
		{
			base.OnDisconnected(pMsg, pStub);
		}
		//////////////////////////////////////////////////////////////////////////
		//                          内部函数
		//////////////////////////////////////////////////////////////////////////
		
		//------------------------------------------------------
		CGameObjEntity _OnEntityCreate(int iType, int iID, CCtClient client)
		{
			// Only the Player type produces an entity; any other type gets null.
			EntityType eType = (EntityType)iType;
			switch (eType)
			{
				case EntityType.Player:
					{
						// The player goes into PlayerSystem at creation, so _OnObjEntityConnected
						// can find it by OID later.
						ClientPlayer pPlayer = new ClientPlayer();
						pPlayer.SetSyncSystem(client.GetSyncSystem());
						pPlayer.SetTypeID(iType, iID);
						m_PlayerSystem.InsertPlayer(pPlayer);
						return pPlayer.GetSyncEntity();
					}
			}
			return null;
		}
		//------------------------------------------------------
		void _OnObjEntityBeforeConnect(CGameObjEntity obj, ref bool bConnect)
		{
			// Every entity connects with sync levels 100 and 100, and bConnect is left unchanged.
			obj.ConnectSyncLevel(100, 100);
		}
		//------------------------------------------------------
		void _OnObjEntityConnected(CGameObjEntity entity)
		{
			int iOID = entity.GetOID();
			if (entity.SyncType() == (int)EntityType.Player)
			{
				// A connected player entity with no ClientPlayer in PlayerSystem is removed from
				// the entity system instead of being initialized.
				ClientPlayer pPlayer = m_PlayerSystem.GetPlayerByOID(iOID, false);
				if (pPlayer != null)
				{
					pPlayer.OnInitialize(this);
					m_PlayerSystem.OnPlayerEnter(pPlayer);
				}
				else
				{
					GetGameClient().GetEntitySystem().RemoveEntity(iOID);
					GLib.GUtDebug.Print("CCtGameStage", "initialize player fail..");
				}
			}
		}
		//------------------------------------------------------
		void _OnObjEntityLeave(CGameObjEntity entity)
		{
			int iOID = entity.GetOID();
			if (entity.SyncType() == (int) EntityType.Player)
			{
				// Leaving entities of other types, or players not tracked, are ignored.
				ClientPlayer player = m_PlayerSystem.GetPlayerByOID(iOID, false);
				if (player != null)
				{
					m_PlayerSystem.RemovePlayer(player);
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////
		void _InitializeCommands()
		{
			// Registers newpl, which creates a player named by its first argument.
			GetCommandHelper().AddCommandHandler("newpl", _NewPlayer);
		}
		//------------------------------------------------------
		int _NewPlayer(string[] cmd, ref string[] rslt)
		{
			// Returns 1 when the name argument is missing, otherwise 0 after CreatePlayer.
			if (cmd.Length < 2)
			{
				return 1;
			}
			LoginSystem.CreatePlayer(cmd[1] , 0);
			return 0;
		}

		//////////////////////////////////////////////////////////////////////////
		// private structure 
		private PlayerSystem m_PlayerSystem;
		private ActivitySystem m_ActivitySystem;
		private Game.Contact.CContactSystem m_ContactSystem;
		private MailSystem m_MailSystem;
		private bool m_bDisposed;
		#region RetSys
		public GameObject FindGameObject(int iOID)
		{
			EntityType type = (EntityType)GScBase.GetSyncType(iOID);
			if (type == EntityType.Player)
			{
			}
			return null;
		}
		#endregion

	}
}
