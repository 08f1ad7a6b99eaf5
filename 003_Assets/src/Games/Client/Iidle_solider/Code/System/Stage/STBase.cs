/*
 * Base class for client stages such as login, server selection, character selection and the game
 * itself. NewStage builds a stage and attaches the client app and the game client network system.
 * The send helpers, region lookups and LoginSystem all go through that game client, and return
 * false, 0 or null when it is missing. Incoming messages go both to the stage's own handlers and
 * to the game client, and messages neither handles are logged. Subclasses supply StageName and
 * Run, and may override PostRun and OnLeaveStage.
 */
using System;
using GLib.Network;
using GLib;
namespace Game
{
    // 逻辑阶段基类
    public abstract class CCtStage : GDsApp, IDisposable
    {
        // public 
        public const int ESTAGE_UNSPECIFIED = 0;    //无阶段
        public const int ESTAGE_LOGIN = 1;          //登陆阶段
        public const int ESTAGE_SEL_SERVER = 2;     //选择服务器阶段
        public const int ESTAGE_SEL_CHARACTER = 3;  //选择角色阶段
        public const int ESTAGE_CREATE_CHARACTER = 4;     ///创建角色阶段
        public const int ESTAGE_GAME = 5;           //游戏阶段
        public const int ESTAGE_GAME_ENDING = 6;   // 游戏退出中
        public const int ESTAGE_QUIT = 7;           //退出阶段
        public const int ESTAGE_TESTDLG = 8;        //测试对话框阶段
        public const int ESTAGE_TESTDLG_GAME = 9;   //游戏中的测试对话框阶段

        // pure virtual
        public  abstract string StageName();
        public abstract void Run(int iSkip, float fTimePass);
        // private
        private int m_eStageType;
        /// <summary>
        /// Set through SetNextStageType; starts as ESTAGE_UNSPECIFIED.
        /// </summary>
        private int m_eNextStage;
        private CCtClientApp m_pClientRef;  // 客户端的引用
        private CCtGameClient m_pGameClient; // 客户端的网络系统
        // 指令处理对象
        private GUtCommandHelper m_CommandHelper;

        public CCtStage(int eStage)
        {
            m_pClientRef = null;
            m_eStageType = eStage;
            m_eNextStage = CCtStage.ESTAGE_UNSPECIFIED;
            m_pGameClient = null;
            m_CommandHelper = new GUtCommandHelper();
            // The command helper must exist before _InitCommandHelper registers the "stagename"
            // command on it.
            _InitCommandHelper();
            GetMsgHandler().ForceChain(true);
        }

        ~CCtStage()
        {
            Dispose(false);
        }

        // public

        public void Dispose()
        {
            // Only drops the references; it does not dispose the client, the game client or the
            // command helper.
            m_pClientRef = null;
            m_CommandHelper = null;
            m_pGameClient = null;
        }

        // virtual
        public override bool Initialize()
        {
            base.Initialize();

            // Every stage handles CMsgString through OnRecvMsgString. A subclass that overrides
            // Initialize should call this version to keep that registration.
            RegisterMsg(new Zalrivio.Server.CMsgString(), OnRecvMsgString);

            return true;
        }

        public CCtClientApp GetClient()
        {
            return m_pClientRef;
        }

        public CCtGameClient GetGameClient()
        {
            return m_pGameClient;
        }

        public override string AppName()
        {
            return StageName();
        }

        // 每帧后会调用此函数，为游戏阶段设计
        public virtual void PostRun(int iSkip, float fTimePass)
        { }

        // 场景类型id
        public int GetCurrStageType()
        {
            return m_eStageType;
        }

        // 下一个场景
        public int GetNextStageType()
        {
            return m_eNextStage;
        }

        // 设置场景类型
        public void SetNextStageType(int e)
        {
            m_eNextStage = e;
        }

        // 继承类要实现此方法，处理离开当前场景需要处理的工作
        public virtual void OnLeaveStage()
        { }

        // 登录界面
        public CCtLoginSystem LoginSystem
        {
            // Null when no game client is attached, as on a stage created with new instead of
            // through NewStage.
            get { return m_pGameClient != null ? m_pGameClient.LoginSystem : null; }
        }


        // 取得客户端的cluster id
        public int GetRegionID()
        {
            if (m_pGameClient == null)
                return 0;
            return (int)m_pGameClient.GetRegionID();
        }

        // 取得账号对应的instid
        public int GetClientInstID()
        {
            if (m_pGameClient == null)
                return 0;

            return (int)m_pGameClient.GetRegionInstID();
        }

        // 发消息给ClientRegion
        public bool SendMsgToRegion(GDsMsg pMsg)
        {
            if (m_pGameClient == null)
                return false;

            // Returns false when the game client or its region stub is missing; otherwise it
            // returns the stub's own send result. The gamebase and community senders below follow
            // the same pattern.
            GDsVirStub pVirStub = m_pGameClient.GetVirRegionStub();
            if (pVirStub == null)
                return false;

            return pVirStub.SendMsg(pMsg);
        }

        // 发消息给Gamebase
        public bool SendMsgToGamebase(GDsMsg pMsg)
        {
            if (m_pGameClient == null)
                return false;

            GDsVirStub pVirStub = m_pGameClient.GetVirGamebaseStub();
            if (pVirStub == null)
                return false;

            return pVirStub.SendMsg(pMsg);
        
        }

        public bool SendMsgToCommunity(GDsMsg pMsg, int iID)
        {
            if (m_pGameClient == null)
                return false;

            GDsVirStub pVirStub = m_pGameClient.GetCommunityServerStub(iID);
            if (pVirStub == null)
                return false;
            return pVirStub.SendMsg(pMsg);
        }

        public bool SendMsgToCommunity(GDsMsg pMsg)
        {
            // Sends to community server 0.
            return SendMsgToCommunity(pMsg, 0);
        }

        // 指令处理of(get nick_id, show login status...)
        public GUtCommandHelper GetCommandHelper()
        { return m_CommandHelper; }

        public override bool HandleMsg(GDsMsg pMsg, GDsStub pStub, bool bShowError)
        {
            // The base handler and the game client both get the message, even when the first has
            // already handled it. The result is true if either handled it.
            bool bHandled = base.HandleMsg(pMsg, pStub, false);

            bool bHandledByGameClient = false;
            if (m_pGameClient != null)
            {
                bHandledByGameClient = m_pGameClient.HandleMsg(pMsg, pStub, false);
            }

            bool bHandledByMe = bHandled || bHandledByGameClient;

            if (bHandledByMe)
                return bHandledByMe;

            // For an unhandled message, the system name is looked up in the system map by message
            // type, falling back to this stage's name. The log line shows the message, the stub
            // name and that system name, and then the message is dumped.
            int iMsgType = pMsg.GetMsgType();
            string sSysName = this.AppName();
            GDsSystem pSys = null;
            //获取GMes对应的系统
            GetSystemMap().TryGetValue(iMsgType, out pSys);
            if (pSys != null) {
                sSysName = pSys.SystemName();
            }
            GUtDebug.Print(string.Format("Message not handled !! {2} from {0} for {1}", pStub.StubName(), sSysName, pMsg.ToString()));
            pMsg.Dump();

            return false;
        }

        /// 静态函数
        public static CCtStage NewStage(int eType, CCtClientApp pClientRef, CCtGameClient pGameClient)
        {
            CCtStage pNewStage = null;
            // Only login, server selection, character selection and game get a stage object.
            // Create character, quit, unspecified and any other value return null.
            switch (eType)
            {
                case CCtStage.ESTAGE_LOGIN:
                    pNewStage = new CCtLoginStage();
                    break;
                case CCtStage.ESTAGE_SEL_SERVER:
                    pNewStage = new CCtSelectServerStage();
                    break;
                case CCtStage.ESTAGE_SEL_CHARACTER:
                    pNewStage = new CCtSelectCharacterStage();
                    break;
                case CCtStage.ESTAGE_GAME:
                    pNewStage = new CCtGameStage();
                    break;
                case CCtStage.ESTAGE_QUIT:
                default:
                    pNewStage = null;
                    break;
            }

            if (pNewStage != null)
            {
                // These private fields are set only here, so a stage created directly with new has
                // no client and no game client.
                pNewStage.m_pClientRef = pClientRef;
                pNewStage.m_pGameClient = pGameClient;
            }

            return pNewStage;
        }

        private void OnRecvMsgString(GDsMsg pMsg, GDsStub pStub)
        {
            Zalrivio.Server.CMsgString rMsg = (Zalrivio.Server.CMsgString)pMsg;
            int eStubType = pStub.StubType();
            switch (eStubType)
            {
                // Only messages from these two stub types whose first string is "RSA" are passed
                // to the login system; all others are ignored.
                case 232:
                case 241:
                    if (rMsg.m_vString[0] == "RSA")
                        LoginSystem.OnRecvMsgString(rMsg);
                    break;
            }
        }

        private void _InitCommandHelper()
        {
            GetCommandHelper().AddCommandHandler("stagename", _CmdPrintStageName);
        }

        private int _CmdPrintStageName(string[] cmd, ref string[] rslt)
        {
            GUtDebug.Print(string.Format("Stage: {0}", StageName()));
            return 0;
        }

        // 处理给予登录回馈, chainless
        internal bool _HandleLoginResult(int iResult, bool bChangeStage, int iNextStage)
        {
            // Results 0 and 5 count as accepted and return true; any other value returns false and
            // leaves the stage alone. An accepted result asks for a stage change only when one was
            // requested and the target is neither the current stage nor ESTAGE_UNSPECIFIED. For
            // example, on the login stage with iNextStage 5, the game client is told to switch to
            // ESTAGE_GAME.
            switch (iResult)
            {
                case 0:
                case 5:
                    if (bChangeStage &&
                        iNextStage != GetCurrStageType() &&
                        iNextStage != CCtStage.ESTAGE_UNSPECIFIED)
                    {
                        // force change stage
                        GetGameClient().SetNextStage(iNextStage);
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }
    }
}
