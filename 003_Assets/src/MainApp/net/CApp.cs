/*
 * Client app base that owns a sync system, a router system, two repeating timers and a console
 * command interface. The 30-per-second timer handler runs the sync system each tick, and
 * CCtEntitySystem reaches that sync system through GetSyncSystem. RunOnce polls the console
 * helper, which passes each entered line to ProcessCommand and on to the command helper, where the
 * help and msgtab handlers are registered.
 */
using System;

using GLib;
using GLib.Network;

namespace Zalrivio.Server
{
    /// <summary>
    /// Client App Version
    /// </summary>
    public class CApp : CAppBase, IDisposable
    {
        int m_i30RPSTimerID = -1;       // 內部UI更新Timer ID
        int m_i20RPMTimerID = -1;       // 內部UI更新Timer ID

        string m_sUseIP;
        bool m_bConsoleInput = false;
        bool m_bUpdateProcessStatus = true;

        CBaseSyncSystem m_pSyncSystem;
        GDsRouterSystem m_pRouterSystem;

        GUtCommandHelper m_CommandHelper;
        GUtConsoleHelper m_ConsoleHelper;
        GUtConfiguration m_Config;

        int m_iLhPGameWorld = 0;
        int m_iLhPInst = 0;
        int m_iLhPPosCount = 0;
        int m_iLhPServerManager = 0;

        /// <summary>
        /// 建構一Client App。
        /// </summary>
        public CApp(CAppBase pParentApp, float fRPS)
            : base(pParentApp, fRPS)
        {
            m_bConsoleInput = true;
            m_Config = new GUtConfiguration();
            // Registered with the app before the timers are bound; the per-tick timer handler
            // calls its Run.
            m_pSyncSystem = new CBaseSyncSystem(0.2f);
            RegisterSystem(m_pSyncSystem);


            m_pRouterSystem = new GDsRouterSystem();
            RegisterSystem(m_pRouterSystem);
            // The rates follow the handler names: 30.0f per second, and 0.33f per second, which is
            // about 20 per minute.
            m_i30RPSTimerID = BindTimer(30.0f, _OnTimer30RPS, -1, true);
            m_i20RPMTimerID = BindTimer(0.33f, _OnTimer20RPM, -1, true);

            m_CommandHelper = new GUtCommandHelper();
            m_ConsoleHelper = new GUtConsoleHelper();
            // Console lines reach the command helper only through this delegate and
            // ProcessCommand.
            m_ConsoleHelper.OnExeCommand = new GUtConsoleHelper.FnExecuteCommand(ProcessCommand);
            _InitCommandHelper();
        }


        private void _InitCommandHelper()
        {
            m_CommandHelper.AddCommandHandler("help", new GUtCommandHandler(this._cmdHelp, -1));
            m_CommandHelper.AddCommandHandler("msgtab", new GUtCommandHandler(this._cmdDumpMsgTable, -1));
        }

        /// <summary>
        /// 解構，清除已使用之資源。
        /// </summary>
        ~CApp()
        {
            Dispose();
        }

        /// <summary>
        /// 清除已使用之資源。
        /// </summary>
        public void Dispose()
        {
            // Drops references only and keeps m_Config; RunOnce needs m_ConsoleHelper, so it
            // cannot run after Dispose.
            m_CommandHelper = null;
            m_ConsoleHelper = null;

            m_pRouterSystem = null;
            m_pSyncSystem = null;
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        /// <returns>是否成功。</returns>
        public override bool Initialize()
        {
            base.Initialize();

            return true;
        }

        /// <summary>
        /// Shared with CCtEntitySystem, which binds each new object entity to it.
        /// </summary>
        public CBaseSyncSystem GetSyncSystem()
        {
            return m_pSyncSystem;
        }

        private GDsRouterSystem GetRouterSystem()
        {
            return m_pRouterSystem;
        }

        public override void OnTimer(int iTimerID, int iSkip, float fTimePass)
        {
            base.OnTimer(iTimerID, iSkip, fTimePass);
        }

        /// <summary>
        /// Does not call base.RunOnce; each pass only polls the console.
        /// </summary>
        public override void RunOnce(int iSkip, float fTimePass)
        {
            m_ConsoleHelper.Update();
        }

        /// <summary>
        /// 以Helper來處理command line。
        /// </summary>
        /// <param name="s">command string。</param>
        public void ProcessCommand(string s)
        {
            string[] v = null;
            // Any output lines the handler fills in are discarded.
            m_CommandHelper.HandleCommand(s, 99, ref v);
        }

        /// <summary>
        /// 取得Command helper以註冊指令回呼。
        /// </summary>
        /// <returns>Command helper。</returns>
        public GUtCommandHelper GetCommandHelper()
        {
            return m_CommandHelper;
        }

        public GUtConfiguration GetConfig()
        {
            return m_Config;
        }

        #region overrides

        /// <summary>
        /// override 30 fps.
        /// </summary>
        /// <param name="iTimerID">timer id</param>
        /// <param name="iSkip">skip frames</param>
        /// <param name="fTimePass">process time interval</param>
        protected virtual void _OnTimer30RPS(int iTimerID, int iSkip, float fTimePass)
        {
            // override me
            m_pSyncSystem.Run(iSkip, fTimePass);
        }


        /// <summary>
        /// override 20 RPM
        /// </summary>
        /// <param name="iTimerID">timer id</param>
        /// <param name="iSkip">skip frames</param>
        /// <param name="fTimePass">process time interval</param>
        protected virtual void _OnTimer20RPM(int iTimerID, int iSkip, float fTimePass)
        {
        }

        private int _cmdDumpMsgTable(string[] lstCmd, ref string[] poutString)
        {
            DumpMsgTable();
            return 0;
        }

        #endregion
        private int _cmdHelp(string[] lstCmd, ref string[] poutString)
        {
            // Lists every registered command through the helper, then prints a marker line.
            m_CommandHelper.DumpAllCommand(false, false, false);
            GUtDebug.Print("help..");
            return 0;
        }

    }
}
