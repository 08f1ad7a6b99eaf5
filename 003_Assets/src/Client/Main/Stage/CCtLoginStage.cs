/*
 * Runs the login stage of the client and exposes a "login" console command. The command stores the
 * account name, password and account kind in the login system, then starts the connection to the
 * master login server. The login request itself is not sent here: CCtLoginSystem sends it once the
 * server's RSA key string arrives. Its login-result handler then forwards a CGameMsgLoginResult
 * back to this stage, and OnRecvLoginResult here reduces it to success or failure.
 */
using System;
using GLib;
using UnityEngine;
using GLib.Network;
using Zalrivio.Server;
namespace Game
{
    public class CCtLoginStage : CCtStage
    {
        #region public methords
        /// <summary>
        /// Passes stage ID 1 to the base stage.
        /// </summary>
        public CCtLoginStage()
            : base(1)
        {
        }

        //------------------------------------------------------------------
        public override string StageName()
        {
            return "LoginStage";
        }

        //------------------------------------------------------------------
        public override bool Initialize()
        {
            // Base initialization runs first, before the console command and the login-result
            // handler are registered.
            base.Initialize();
            _InitCmdHelper();

            RegisterMsg(new CGameMsgLoginResult(),
                new GDsMsgHandler.FnMsgEvent(OnRecvLoginResult));

            return true;
        }

        //------------------------------------------------------------------
        public override void OnAllSystemsGo()
        {
        }

        //------------------------------------------------------------------
        public override void Run(int iSkip, float fTimePass)
        {
        }

        public int GetAccountTypeFromUI()
        {
            return 0;
        }

        public bool Login()
        {
            // If either login server stub already exists, no new connection is opened and the call
            // reports success, so repeated login commands do not reconnect.
            if ((GetGameClient().GetMasterLoginServerStub() != null) ||
                (GetGameClient().GetSlaveLoginServerStub() != null) )
            {
                return (true);
            }

            // Connect Login Server
            GetGameClient().GetMasterLoginFromClientConnection().Go(false, false, true, true);

            return true;
        }
        #endregion

        #region private methods
        private void OnRecvLoginResult(GDsMsg msg, GDsStub stub)
        {
            CGameMsgLoginResult pMsg = (CGameMsgLoginResult)msg;

            // A result code of 0 counts as success. Any other value is passed on as a failure
            // together with the raw code.
            bool result = 0 == pMsg.m_iResult;
            _HandleLoginResult(pMsg.m_iResult, result, 2);
        }
        //------------------------------------------------------------------
        private void _InitCmdHelper()
        {
            GetCommandHelper().AddCommandHandler("login",
                new GUtCommandHelper.FnCommandCallback(_CmdLogin));
        }

        //------------------------------------------------------------------
        public int _CmdLogin(string[] cmd, ref string[] rslt)
        {
            EAccountKind eAccoutType;
            string strName = null;
            string strPassword = null;

            // The arguments after the command name are the name, the password and the account
            // kind. With three or more arguments the kind is parsed from cmd[3], and a non-numeric
            // value falls back to 3; for example, "login alice pw x" gives kind 3. With two
            // arguments the kind is Name, and with only a name the password is empty. With no
            // arguments nothing happens, and the command still returns 0.
            if (cmd.Length > 3)
            {
                strName = cmd[1];
                strPassword = cmd[2];
                int iType;
                eAccoutType = (EAccountKind)
                    (Int32.TryParse(cmd[3], out iType) ? iType : 3);

                GetGameClient().LoginSystem.SetAccountAndPassword(
                    strName, strPassword, eAccoutType);
                Login();
            }
            else if (cmd.Length > 2)
            {
                strName = cmd[1];
                strPassword = cmd[2];
                eAccoutType = EAccountKind.Name;

                GetGameClient().LoginSystem.SetAccountAndPassword(
                    strName, strPassword, eAccoutType);
                Login();
            }
            else if (cmd.Length > 1)
            {
                strName = cmd[1];
                strPassword = string.Empty;
                eAccoutType = EAccountKind.Name;

                GetGameClient().LoginSystem.SetAccountAndPassword(
                    strName, strPassword, eAccoutType);
                Login();
            }
            return 0;
        }
        #endregion

       
    }
}
