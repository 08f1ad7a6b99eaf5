/*
 * Singleton application that owns the game clients and drives them from a timer. In normal mode
 * Initialize creates one CCtGameClient, and RunUpdate forwards each tick to it. In batch mode
 * CreateStageBatch queues many clients in m_LoginInfo with staggered delays. _ProcessCreateStage
 * then moves each due client into m_RunningStage, keyed by account, and sends it to the login
 * stage, and RunUpdate ticks running clients about once a second. m_GameClient is the client used
 * by the send, stage and login helpers; in batch mode it is the first client started.
 */
using System;
using System.Collections.Generic;
using GLib;
using GLib.Network;
using Zalrivio;


namespace Game
{
	public class CCtClientApp : GDsApp
	{
		/// <summary>
		/// Loop rate given to each batch-mode client; the single normal-mode client is built with
		/// 30 instead.
		/// </summary>
		public const float DEFAULT_GAME_CLIENT_RPS = 5.0f;
		//------------------------------------------------------
		private CCtClientApp()
			: base()
		{
			// The constructor publishes itself as the singleton, so Inst keeps returning this
			// object.
			sm_Inst = this;
			GameAdaptor = new DummyGameAdaptor();
			// Binds RunUpdate to a timer, which is what drives every client update in both modes.
			BindTimer(30.0f, new GUtRunTimer.FnTimerEvent(RunUpdate), -1, false);
		}
		//------------------------------------------------------
		private static string m_Command = null;
		/// <summary>
		/// Raw process command line, shared statically; _NewStage and other classes parse it with
		/// '-' as the switch prefix.
		/// </summary>
		public static string CommandLine
		{
			get 
			{
				return m_Command;
			}
			set
			{
				m_Command = value;
			}
			
		}
		//------------------------------------------------------
		public static CCtClientApp Inst()
		{
			if (sm_Inst == null)
			{
				sm_Inst = new CCtClientApp();
			}
			return sm_Inst;
		}
		//------------------------------------------------------
		public IGameAdptor GameAdaptor
		{
			get
			{
				return m_ServerAdaptor;
			}
			set
			{
				m_ServerAdaptor = value;
			}
		}
		//------------------------------------------------------
		public void ChangeAccount(string sAcc1, string sAcc2, CCtGameClient pGameClient)
		{
		}
		//------------------------------------------------------
		public bool IsBatchMode()
		{
			return m_bBatchMode;
		}
		//------------------------------------------------------
		public bool EnableCellStandalone()
		{
			return m_bEnableStandalone;
		}
		//------------------------------------------------------
		public void EnableCellStandalone(bool b)
		{
			m_bEnableStandalone = b;
		}
		//------------------------------------------------------
		public void SetLoginServer(string sIP, int iPort)
		{
			if (m_bBatchMode)
			{
				// In batch mode the address goes to each client still waiting in m_LoginInfo.
				// Clients already in m_RunningStage are not given it.
				foreach (GUtPair<CCtGameClient, float> pair in m_LoginInfo)
				{
					pair.first.GetMasterLoginFromClientConnection().InsertConnectInfo(new GDsAddress(sIP, (uint)iPort));
				}
			}
			else
			{
				// Before Initialize there is no client, so the address is dropped without notice.
				if (m_GameClient == null)
				{
					return;
				}
				m_GameClient.GetMasterLoginFromClientConnection().InsertConnectInfo(new GDsAddress(sIP, (uint)iPort));

				GUtDebug.Print(">>using console command, login , selectserver, intogame");
				GUtDebug.Print(">>       login [account] {password}");
				GUtDebug.Print(">>       selectserver [gameworldid]");
				GUtDebug.Print(">>       intogame [gameworld] [character]");
			}
		}
		//------------------------------------------------------
		public override bool Initialize()
		{
			// A second call returns false and leaves the existing client untouched.
			if (m_GameClient != null)
			{
				return false;
			}
			// call base initalize() first
			base.Initialize();

			m_GameClient = new CCtGameClient(30f);
			// Standalone mode is switched on before the client is registered and initialized, the
			// same order _CreateClientInfo uses.
			if (EnableCellStandalone())
			{
				m_GameClient.EnableCellStandalone();
			}

			RegisterApp(m_GameClient);

			m_GameClient.Initialize();
			return true;
		}
		//------------------------------------------------------
		public bool Login(string name, string password, EAccountKind kind)
		{
			// With no client or no stage nothing happens and false is returned. From any other
			// stage, the credentials are set, a switch to login is requested and true is returned.
			// Already in the login stage, Login is called directly, yet the method still returns
			// false.
			if ((m_GameClient != null) && (m_GameClient.Stage != null))
			{
				if (m_GameClient.Stage.GetCurrStageType() != CCtStage.ESTAGE_LOGIN)
				{
					m_GameClient.SetAccount(name, kind);
					m_GameClient.SetPassword(password);
					m_GameClient.ToLoginStage();
					return true;
				}
				else
				{
					m_GameClient.SetAccount(name, kind);
					m_GameClient.SetPassword(password);
					((CCtLoginStage)m_GameClient.Stage).Login();
				}
			}
			return false;
		}
		//------------------------------------------------------
		public void ConnectToCellSA(string sIP, int iport)
		{
			if (m_GameClient != null)
			{
				m_GameClient.ConnectToCellSA(sIP, iport);
			}
		}
		//------------------------------------------------------
		public void ConnectToLoginServer()
		{
			if (m_GameClient != null)
			{
				m_GameClient.ConnectToLoginServer();
			}
		}
		//------------------------------------------------------
		public void RunUpdate(int iTimerID, int iSkip, float fTimePass)
		{
			if (m_bBatchMode)
			{
				_ProcessErase();
				_ProcessCreateStage(fTimePass);

				foreach (GLib.GUtPair<CCtGameClient, float> pair in m_RunningStage.Values)
				{
					CCtGameClient pClient = pair.first;
					// Each running client gathers time and runs only once more than 1 s has built
					// up, then receives the whole amount. For example, with 0.4 s ticks it runs on
					// the third tick with 1.2 s and restarts from 0. The counter resets even when
					// the client has no stage.
					pair.second += fTimePass;
					if (pair.second > 1.0f)
					{
						if (pClient.Stage != null)
						{
							pClient.RunUpdate(iSkip, pair.second);
						}

						pair.second = 0;
					}
				}
			}
			else
			{
				if (m_GameClient != null)
				{
					m_GameClient.RunUpdate(iSkip, fTimePass);
				}
			}
			// Web requests are pumped on every tick in both modes.
			CWebRequestManager.Instance.Update();
		}
		//------------------------------------------------------
		public CCtStage GetCurrStage()
		{
			if (m_GameClient == null)
			{
				return null;
			}
			return m_GameClient.Stage;
		}
		//------------------------------------------------------
		public CCtGameClient GetGameClient()
		{
			return m_GameClient;
		}
		//------------------------------------------------------
		public CCtGameStage GetGameStage()
		{
			if (m_GameClient == null)
			{
				return null;
			}
			CCtStage pStage = m_GameClient.Stage;
			if(pStage == null)
			{
				return null;
			}
			// Returns null unless the current stage is the game stage, so the cast is only done
			// when it is valid.
			if (pStage.GetCurrStageType() == CCtStage.ESTAGE_GAME)
			{
				return (CCtGameStage)pStage;
			}
			return null;
		}
		//------------------------------------------------------
		public bool SendMsgToRegion(GDsMsg pMsg)
		{
			if (m_GameClient == null)
			{
				return false;
			}
			// Region, gamebase and community sends share one pattern. They return false when there
			// is no client or no stub, and otherwise the stub's own SendMsg result.
			GDsVirStub pVirRegionStub = m_GameClient.GetVirRegionStub();
			if (pVirRegionStub == null)
			{
				return false;
			}
			return pVirRegionStub.SendMsg(pMsg);
		}
		//------------------------------------------------------
		public bool SendMsgToGamebase(GDsMsg pMsg)
		{
			if (m_GameClient == null)
			{
				return false;
			}
			GDsVirStub pVirRegionStub = m_GameClient.GetVirGamebaseStub();
			if (pVirRegionStub == null)
			{
				return false;
			}
			return pVirRegionStub.SendMsg(pMsg);
		}
		//------------------------------------------------------
		public bool SendMsgToCommunity(GDsMsg pMsg, int iID)
		{
			if (m_GameClient == null)
			{
				return false;
			}
			// iID picks which community server stub receives the message.
			GDsVirStub pVirRegionStub = m_GameClient.GetCommunityServerStub(iID);
			if (pVirRegionStub == null)
			{
				return false;
			}
			return pVirRegionStub.SendMsg(pMsg);
		}
		//------------------------------------------------------
		public void DisconnectAll()
		{
			if (m_GameClient == null)
			{
				return;
			}
			Dictionary<int, GDsStubManager> pMananerMap = m_GameClient.GetStubManagerMap();
			foreach (GDsStubManager pManager in pMananerMap.Values)
			{
				// Only the current m_GameClient's stubs are disconnected; other batch clients keep
				// their connections.
				pManager.DisconnectAllStubs(false);
			}
		}
		//------------------------------------------------------
		
		//------------------------------------------------------
		public void CreateStageBatch(string sAccName, int iStart, int iEnd, float fTimePass)
		{
			// Batch mode is set here and never cleared by this class.
			m_bBatchMode = true;
			
			float fTimeBefore = 0;
			string sPwd = string.Empty;
			string sName = string.Empty;
			for (int i = iStart; i <= iEnd; ++i)
			{
				sName = sAccName;
				// sAccName is a format string with {0} for the index. For example, "bot{0}" with 3
				// to 5 gives bot3, bot4 and bot5, all with an empty password.
				sName = string.Format(sName, System.Convert.ToString(i));
				_CreateClientInfo(sName, sPwd, fTimeBefore);
				// Start delays grow by fTimePass per account: 0, then fTimePass, then 2 ×
				// fTimePass, and so on.
				fTimeBefore += fTimePass;
			}
		}
		#region 内部函数
		//------------------------------------------------------
		void _ProcessCreateStage(float fTimePass)
		{
			// Iterates over a copy so that entries can be removed from m_LoginInfo inside the
			// loop.
			foreach (GUtPair<CCtGameClient, float> info in m_LoginInfo.ToArray())
			{
				// Countdown of the start delay. A client queued with 2.0 s and 0.5 s ticks reaches
				// 0 and starts on the fourth tick.
				info.second -= fTimePass;
				if (info.second <= 0.0f)
				{
					_NewStage(info.first);
					m_LoginInfo.Remove(info);
				}
			}
		}
		//------------------------------------------------------
		void _CreateClientInfo(string sAcc, string sPwd, float fTimeAfter)
		{
			// Each client is registered and initialized at once but only begins its login later,
			// from _NewStage.
			CCtGameClient pStage = new CCtGameClient(DEFAULT_GAME_CLIENT_RPS);

			if (EnableCellStandalone())
			{
				pStage.EnableCellStandalone();
			}

			RegisterApp(pStage);
			pStage.Initialize();
			pStage.SetAccount(sAcc, EAccountKind.Name);
			pStage.BatchModeAccount = sAcc;
			pStage.SetPassword(sPwd);

			m_LoginInfo.Add(new GLib.GUtPair<CCtGameClient, float>(pStage, fTimeAfter));
		}
		//------------------------------------------------------
		void _NewStage(CCtGameClient pGameClient)
		{
			string sCmdLine = CommandLine;
			GUtCmdLineParser cmdParser = new GUtCmdLineParser();
			cmdParser.Parse(sCmdLine, '-');

			GUtCmdLineParser.CCommand cmdLogin = new GUtCmdLineParser.CCommand();
			GUtCmdLineParser.CCommand cmdOriLogin = null;
			cmdLogin.m_sCommand = "login";
			for (int i = 0; i < cmdParser.m_sCmds.Count; ++i)
			{
				// If the command line has several login commands, the last one is used.
				if (cmdParser.m_sCmds[i].m_sCommand == "login")
				{
					cmdOriLogin = cmdParser.m_sCmds[i];
				}
			}
			if (cmdOriLogin == null)
			{
				cmdParser.m_sCmds.Add(cmdLogin);
				cmdOriLogin = cmdParser.m_sCmds[cmdParser.m_sCmds.Count - 1];
			}

			// Pads the login arguments so that indexes 0 and 1 exist before they are overwritten
			// with this client's account and password.
			while (cmdOriLogin.m_arArgs.Count < 2)
			{
				cmdOriLogin.m_arArgs.Add(string.Empty);
			}

			cmdOriLogin.m_arArgs[0] = pGameClient.GetAccount();
			cmdOriLogin.m_arArgs[1] = pGameClient.GetPassword();

			RegisterApp(pGameClient);
			pGameClient.ToLoginStage();

			// The first client started becomes m_GameClient, the target of the single-client
			// helpers.
			if (m_GameClient == null)
			{
				m_GameClient = pGameClient;
			}
			// Keyed by account name; Dictionary.Add throws if two running clients share an account
			// name.
			m_RunningStage.Add(pGameClient.GetAccount(), new GLib.GUtPair<CCtGameClient, float>(pGameClient, 0.0f));
		}
		//------------------------------------------------------
		void _ProcessErase()
		{
			// Drains m_ErasingStage from the front. If an erased client was m_GameClient, that
			// reference is cleared. A client still in m_RunningStage is taken out and requeued in
			// m_LoginInfo with a 15 s delay, so it starts again later.
			while (m_ErasingStage.Count != 0)
			{
				GUtPair<CCtGameClient, float> curr = m_ErasingStage[0];
				CCtGameClient pStage = curr.first;
				if (pStage == m_GameClient)
				{
					m_GameClient = null;
				}
				GLib.GUtPair<CCtGameClient, float> revert = null;
				bool isChangeStage = true;
				if (m_RunningStage.TryGetValue(pStage.GetAccount(), out revert))
				{
					CCtGameClient pRevert = revert.first;
					m_RunningStage.Remove(pStage.GetAccount());

					if (isChangeStage)
					{
						m_LoginInfo.Add(new GLib.GUtPair<CCtGameClient, float>(pRevert, 15.0f));
					}
					else
					{
						pRevert = null;
					}
				}
				else
				{
					pStage = null;
				}
				m_ErasingStage.RemoveAt(0);
			}
		}
		#endregion
		/// <summary>
		/// Clients waiting to start, each paired with its remaining delay in seconds.
		/// </summary>
		private List<GUtPair<CCtGameClient, float>> m_LoginInfo = new List<GUtPair<CCtGameClient, float>>();
		/// <summary>
		/// Started clients by account, each paired with the time gathered since its last update.
		/// </summary>
		private Dictionary<string, GUtPair<CCtGameClient, float>> m_RunningStage = new Dictionary<string, GUtPair<CCtGameClient, float>>();
		/// <summary>
		/// Clients queued for removal by _ProcessErase.
		/// </summary>
		private List<GUtPair<CCtGameClient, float>> m_ErasingStage = new List<GUtPair<CCtGameClient, float>>();
		private CCtGameClient m_GameClient;
		private bool m_bEnableStandalone = false;
		private bool m_bBatchMode = false;
		private IGameAdptor m_ServerAdaptor;
		private static CCtClientApp sm_Inst;
	}
}
