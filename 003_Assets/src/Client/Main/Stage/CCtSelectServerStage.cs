/*
 * Runs the server-selection stage of the client. On its first Run it asks the login system for the
 * gamebase list, which arrives later and is stored in CCtLoginSystem. Console commands list the
 * stored servers and enter one by ID. A forwarded CGameMsgIntoGameWorldResult with result 1 moves
 * the client to stGameWorld.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GLib;
using GLib.Network;

namespace Game
{
    //------------------------------------------------------------------
    public class CCtSelectServerStage : CCtStage
    {
        //------------------------------------------------------------------
        public CCtSelectServerStage()
            : base((int)EGameStage.stSelectServer)
        {
        }

        //------------------------------------------------------------------
        public override string StageName()
        {
            return "SelectServerStage";
        }

        //------------------------------------------------------------------
        public override bool Initialize()
        {
            RegisterMsg(new CGameMsgIntoGameWorldResult(),
                new GDsMsgHandler.FnMsgEvent(_RecvIntoGameworlRslt));

            base.Initialize();
            _InitCommandHelper();
            return true;
        }

        //------------------------------------------------------------------
        public override void OnTimer(int iTimerID, int iSkip, float fTimePass)
        {
            base.OnTimer(iTimerID, iSkip, fTimePass);
        }

        //------------------------------------------------------------------
        public override void Run(int iSkip, float fTimePass)
        {
            // The flag limits the list query to the first Run of this stage object; later calls to
            // Run do not query again.
            if (m_bFirstRun)
            {
                LoginSystem.QueryGamebaseList();
                m_bFirstRun = false;
            }
        }

        //------------------------------------------------------------------
        public void EnterGamebase(int iServerID)
        {
            // Only sends the request; the reply is handled elsewhere, and the return value is not
            // used here.
            LoginSystem.EnterGamebase(iServerID);
        }

        //------------------------------------------------------------------
        protected void _RecvIntoGameworlRslt(GDsMsg msg, GDsStub stub)
        {
            if (((CGameMsgIntoGameWorldResult)msg).m_iResult == 1)
            {
                GetGameClient().SetNextStage((int)EGameStage.stGameWorld);
            }
        }

        //------------------------------------------------------------------
        private void _InitCommandHelper()
        {
            GetCommandHelper().AddCommandHandler("selectserver",
                new GUtCommandHelper.FnCommandCallback(_CmdSelectServer));

            GetCommandHelper().AddCommandHandler("listserver",
                new GUtCommandHelper.FnCommandCallback(_CmdListServer));
        }

        //------------------------------------------------------------------
        private int _CmdSelectServer(string[] cmd, ref string[] rslt)
        {
            // Usage is "selectserver ID". A missing ID returns 1, and a non-numeric ID makes
            // Convert.ToInt32 throw.
            if (cmd.Length < 2)
            {
                return 1;
            }
            int n = Convert.ToInt32(cmd[1]);

            LoginSystem.EnterGamebase(n);
            return 0;
        }

        //------------------------------------------------------------------
        private int _CmdListServer(string[] cmd, ref string[] rslt)
        {
            // Reads whatever list the last reply left, so it stays empty until the query from the
            // first Run has been answered.
            System.Collections.Generic.SortedList<int, CCtGamebaseInfo> pList = LoginSystem.GetGamebaseList();

            StringBuilder sb = new StringBuilder();
            foreach (System.Collections.Generic.KeyValuePair<int, CCtGamebaseInfo> pItem in pList)
            {
                // Prints one line per server in ascending ID order, the ID followed by the player
                // count, for example "3:120".
                sb.AppendFormat("{0}:{1}\n", pItem.Value.iGamebaseID, pItem.Value.iPlayerNum);
            }

            GUtDebug.Print(sb.ToString());
            return 0;
        }
        /// <summary>
        /// Stays true until the first Run sends the gamebase list query.
        /// </summary>
        bool m_bFirstRun = true;
    }
}
