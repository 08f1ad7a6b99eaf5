/*
 * Client that owns one stage at a time, a login system and the automation state. Callers request a
 * switch with SetNextStage or ToLoginStage. Each RunUpdate first applies any pending switch in
 * _ProcessStageTranslation, then runs the stage and the automation manager. That switch tears down
 * the old stage, builds and wires the new one, tells the login system, and raises "enter" for the
 * matching automation state. Account and password live in the login system and are read back
 * through it.
 */
using GLib;
using GLib.Network;
using Zalrivio;
using Zalrivio.Server;

namespace Game
{
	public class CCtGameClient : CCtClient
	{
		//------------------------------------------------
		public CCtGameClient(float fLoopRPS)
			: base(null, fLoopRPS)
		{
			m_BatchModeAccount = string.Empty;
			// The automation state must exist before the manager registers its stage handlers on
			// it.
			m_AutoState = new CCtAutoState();
			m_AutoManager = new CCtAutoManger(this);
			m_AutoManager.RegEevents(m_AutoState);

			// Starts with a dummy stage so that m_Stage is set before the first transition;
			// Initialize wires it.
			m_Stage = new Game.CCtStageDummy();
			m_LoginSystem = new CCtLoginSystem(0);
			RegisterSystem(m_LoginSystem);
		}
		//------------------------------------------------
		public string BatchModeAccount
		{
			get
			{
				return m_BatchModeAccount;
			}
			set
			{
				m_BatchModeAccount = value;
			}
		}
		//------------------------------------------------
		~CCtGameClient()
		{
			
		}
		//------------------------------------------------
		public override string AppName()
		{
			return (m_Stage != null) ? m_Stage.StageName() : "GameClient";
		}
		//------------------------------------------------
		public void SetAccount(string account ,EAccountKind kind)
		{
			if (m_LoginSystem != null)
			{
                // The old account name is read before SetAccount overwrites it, so ChangeAccount
                // gets both names.
                string oldAcc = m_LoginSystem.GetAccountPassword().GetAccount();
				m_LoginSystem.SetAccount(account, kind);
                ClientApp.ChangeAccount(oldAcc, account, this);
			}
		}
		//------------------------------------------------
		public void SetPassword(string password)
		{
			if (m_LoginSystem != null)
			{
				m_LoginSystem.SetPassword(password);
			}
		}
		//------------------------------------------------
		public string GetAccount()
		{
			return m_LoginSystem != null ? m_LoginSystem.GetAccount() : string.Empty;
		}
		//------------------------------------------------
		public string GetPassword()
		{
			return m_LoginSystem != null ? m_LoginSystem.GetPassword() : string.Empty;
		}
		//------------------------------------------------
		public override bool Initialize()
		{
			// Commands are registered before base.Initialize, and the stage is wired after it.
			_InitializeCommands();

			bool ra = base.Initialize();
			_InitializeStage();
		
			return ra;
		}
		//------------------------------------------------
		public void EventReg(string sStat, string sEvt, CCtAutoState.FnOnStateEvent fn)
		{
			m_AutoState.RegEvent(sStat, sEvt, fn);
		}
		//------------------------------------------------
		public void EventUnReg(string sStat, string sEvt)
		{
			m_AutoState.UnRegEvent(sStat, sEvt);
		}
		//------------------------------------------------
		public void EventRise(string sEvt, string sparam, ref string sRslt)
		{
			m_AutoState.SendEvent(sEvt, sparam, ref sRslt);
		}
		//------------------------------------------------
		public void EventRise(string sEvt, JSONObject jsParam, ref string sRslt)
		{
			m_AutoState.SendEvent(sEvt, jsParam, ref sRslt);
		}
		//------------------------------------------------
		public void EventStat(string s)
		{
			m_AutoState.ChangeStat(s);
		}
		//------------------------------------------------
		public void RunUpdate(int iSkip, float fTimePass)
		{
			// Pending transitions run first, so a new stage already runs on this same tick.
			_ProcessStageTranslation();
			if (m_Stage != null)
			{
				m_Stage.Run(iSkip, fTimePass);
			}
			if (m_AutoManager != null)
			{
				m_AutoManager.Update();
			}
		}
		//------------------------------------------------
		public void ExecutCommand(string sCmd)
		{
			string[] result=null;
			GetCommandHelper().HandleCommand(sCmd, 99, ref result);
		}
		//------------------------------------------------
		public CCtLoginSystem LoginSystem
		{
			get
			{
				return m_LoginSystem;
			}
		}
		//------------------------------------------------
		public CCtStage Stage
		{
			get
			{
				return m_Stage;
			}
		}
		//------------------------------------------------
		public CCtGameStage GameStage
		{
			get
			{
				// Needs m_Stage to be set; returns null for any stage other than the game stage.
				return m_Stage.GetCurrStageType() == CCtStage.ESTAGE_GAME ? (CCtGameStage)m_Stage : null;
			}
		}
		//------------------------------------------------
		public void SetNextStage(int eStageType)
		{
			if (m_Stage == null)
			{
				// With no stage, a dummy is built and wired first, unless a test dialog stage is
				// requested.
				if ((eStageType != CCtStage.ESTAGE_TESTDLG) && (eStageType != CCtStage.ESTAGE_TESTDLG_GAME))
				{
					m_Stage = new CCtStageDummy();
					_InitializeStage();
				}
			}
			// A request equal to the current stage type is not stored, so asking for the current
			// stage does nothing.
			if (m_Stage != null && m_Stage.GetCurrStageType() != eStageType)
			{
				m_Stage.SetNextStageType(eStageType);
			}
			
		}
		//------------------------------------------------
		public void ToLoginStage()
		{
			// In cell-standalone mode the login flow is skipped and the client heads straight for
			// the game stage.
			if (IsEnableCellStandalone())
			{
				if (m_Stage == null)
				{
					m_Stage = new CCtGameStage();
					_InitializeStage();
				}
				SetNextStage(CCtStage.ESTAGE_GAME);
				return;
			}
			else
			{
				SetNextStage(CCtStage.ESTAGE_LOGIN);
			}
		}
		//------------------------------------------------
		public CCtClientApp ClientApp
		{
			get
			{
				return (CCtClientApp)this.GetParentApp();
			}
		}
		//------------------------------------------------
		public override int LoadWorld(uint iID, string sSceneFile, GUtConfiguration conf)
		{
			if (m_Stage != null && m_Stage.GetCurrStageType() == CCtStage.ESTAGE_GAME)
			{
				return ((CCtGameStage)m_Stage).LoadWorld(iID, sSceneFile, conf);
			}
			return 0;
			
			
		}
		//------------------------------------------------
		public void DumpLoginServerIP()
		{

		}
		protected override void _PreLoadWorld(int iRegion)
		{
			if (m_Stage != null && m_Stage.GetCurrStageType() == CCtStage.ESTAGE_GAME)
			{
				((CCtGameStage)m_Stage).PreLoadWorld(iRegion);
			}
		}
		//////////////////////////////////////////////////////////////////////////
		void _InitializeStage()
		{
			// A failed Initialize is only printed; the stage is still registered and wired.
			if (m_Stage.Initialize() == false)
			{
				GUtDebug.Print("CtClient::_StageTranslation() error",
					string.Format("Current stage: {0} initial fail!!", m_Stage.StageName()));
			}
			RegisterApp(m_Stage);
			InsertMsgFactory(m_Stage.GetMsgFactory());
			_ResetConnectionMsgHandler(m_Stage, true);
		}
		//-------------------------------------------------
		void _ProcessStageTranslation()
		{
			int eNextType = CCtStage.ESTAGE_UNSPECIFIED;
			if (m_Stage != null)
			{
				eNextType = m_Stage.GetNextStageType();
			}
			// In both branches the test dialog request is rewritten as ESTAGE_TESTDLG_GAME, which
			// is applied on a later tick.
			if (eNextType == CCtStage.ESTAGE_TESTDLG)
			{
				if (m_Stage != null && m_Stage.GetCurrStageType() == CCtStage.ESTAGE_GAME)
				{
					SetNextStage(CCtStage.ESTAGE_TESTDLG_GAME);
				}
				else
				{
					SetNextStage(CCtStage.ESTAGE_TESTDLG_GAME);
				}
			}
			else if (eNextType != CCtStage.ESTAGE_UNSPECIFIED)
			{
				CCtStage pOldStage = null;

				if (m_Stage != null)
				{
					// sub command helper, need to find upper layer by dynamic search
					GetCommandHelper().SubCommandHelper(null);
					// The old stage leaves and is detached from the message chain and connection
					// handlers before the new one is built.
					pOldStage = m_Stage;
					pOldStage.OnLeaveStage();
					pOldStage.GetMsgHandler().ChainParentMsgHandler(null);
					_ResetConnectionMsgHandler(this, false);
				}

				m_Stage = null;
				// If NewStage returns null, the client has no stage until SetNextStage builds a
				// dummy.
				m_Stage = CCtStage.NewStage(eNextType, ClientApp, this);
				if (m_Stage != null)
				{
					_InitializeStage();
					GetCommandHelper().SubCommandHelper(m_Stage.GetCommandHelper());
				}
				// 结束原有阶段
				if (pOldStage != null)
				{
					// The old stage is unregistered only after the new one is registered.
					UnRegisterApp(pOldStage);
					pOldStage = null;
				}
				
				if (m_Stage != null)
				{
					// Clears the pending request so the same switch is not applied again on the
					// next tick.
					m_Stage.SetNextStageType(CCtStage.ESTAGE_UNSPECIFIED);
				}

				if (m_LoginSystem != null)
				{
					// Only the account-flow stages are reported to the login system.
					switch (eNextType)
					{
						case CCtStage.ESTAGE_LOGIN:
						case CCtStage.ESTAGE_SEL_SERVER:
						case CCtStage.ESTAGE_CREATE_CHARACTER:
						case CCtStage.ESTAGE_SEL_CHARACTER:
						case CCtStage.ESTAGE_GAME:
						{
							m_LoginSystem.CurrentStage(eNextType);
							break;
						}
					}
				}
				// Each of these three stage types raises "enter" for the handler that
				// CCtAutoManger registers under the matching state name.
				if (eNextType == CCtStage.ESTAGE_LOGIN)
				{
					string sRslt = string.Empty;
					EventStat("loginstage");
					EventRise("enter", string.Empty, ref sRslt);
				}
				else if(eNextType == CCtStage.ESTAGE_SEL_SERVER)
				{
					string sRslt = string.Empty;
					EventStat("selectserverstage");
					EventRise("enter", string.Empty, ref sRslt);
				}
				else if(eNextType == CCtStage.ESTAGE_GAME)
				{
					string sRslt = string.Empty;
					EventStat("gamestage");
					EventRise("enter", string.Empty, ref sRslt);
				}
			}
		}
		//------------------------------------------------
		protected void _InitializeCommands()
		{
			GetCommandHelper().AddCommandHandler("gameclient", _HandleCommand);
		}
		//------------------------------------------------
		protected int _HandleCommand(string[] cmd, ref string[] rslt)
		{
			return 0;
		}
		//------------------------------------------------
		public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
		{
			base.OnDisconnected(pMsg, pStub);
			
			GDsMsgStubDisconnected stubMsg = (GDsMsgStubDisconnected)pMsg;
		}
		//////////////////////////////////////////////////////////////////////////
		// privator structure
		CCtStage m_Stage;
		CCtLoginSystem m_LoginSystem;
		string m_BatchModeAccount;
		CCtAutoState m_AutoState;
		CCtAutoManger m_AutoManager;
	}
}
