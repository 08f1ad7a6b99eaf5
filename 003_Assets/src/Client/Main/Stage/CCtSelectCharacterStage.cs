/*
 * Runs the character-selection stage of the client. Its "intogame" console command asks the login
 * system to enter the game world on a given server. When the forwarded CGameMsgIntoGameWorldResult
 * reports 1, the stage tells the game client to switch to stGameWorld. A handler for the
 * player-list reply is also registered, and its body is empty.
 */
using System;
using GLib;
using GLib.Network;

namespace Game
{
    //------------------------------------------------------------------
    public class CCtSelectCharacterStage : CCtStage
    {

        //------------------------------------------------------------------
        public CCtSelectCharacterStage()
            : base((int)EGameStage.stSelectCharacter)
        {
        }

        //------------------------------------------------------------------
        public override string StageName()
        {
            return "SelectCharacterStage";
        }

        //------------------------------------------------------------------
        public override bool Initialize()
        {
            RegisterMsg(new CGameMsgIntoGameWorldResult(),
                new GDsMsgHandler.FnMsgEvent(_OnRecvIntoGameWorldResult));

            RegisterMsg(new CLgMsgAskPlayerListResult(),
                new GDsMsgHandler.FnMsgEvent(_OnRcvPlayerListResult));

            base.Initialize();
            _InitCommandHelper();

            return true;
        }

        //------------------------------------------------------------------
        public override void Run(int iSkip, float fTimePass)
        {
        }

        //------------------------------------------------------------------
        private void _InitCommandHelper()
        {
            GetCommandHelper().AddCommandHandler("intogame",
                new GUtCommandHelper.FnCommandCallback(_CmdEnterGame));
        }

        //------------------------------------------------------------------
        private int _CmdEnterGame(string[] cmd, ref string[] rslt)
        {
            // Usage is "intogame serverID [index]". Without a server ID the command returns 1 and
            // sends nothing, and a non-numeric ID makes Convert.ToInt32 throw.
            if (cmd.Length < 2)
            {
                return 1;
            }
            int iServerID = Convert.ToInt32(cmd[1]);
            // Whatever a third argument holds, the request is sent with character number 1; for
            // example, "intogame 5 3" enters server 5 with character 1.
            int iCharacterNum = 1;

            //iCharacterNum should equal to 1 at present, huh?
            if (cmd.Length > 2)
            {
                int nCharacterIdx = Convert.ToInt32(cmd[2]);
            }

            LoginSystem.IntoGameWorld(iCharacterNum, iServerID);
            return 0;
        }

        //------------------------------------------------------------------
        private void _OnRecvIntoGameWorldResult(GDsMsg pMsg, GDsStub pStub)
        {
            CGameMsgIntoGameWorldResult pRecv = (CGameMsgIntoGameWorldResult)pMsg;
            OnRecvIntoGameWorldResult(pRecv.m_iResult);
        }

        //------------------------------------------------------------------
        private void OnRecvIntoGameWorldResult(int iResult)
        {
            // Only result 1 advances the stage; any other value leaves the client in character
            // selection with nothing further done here.
            if (iResult == 1)
            {
                GetGameClient().SetNextStage((int)EGameStage.stGameWorld);
            }
        }

        //------------------------------------------------------------------
        private void _OnRcvPlayerListResult(GDsMsg pMsg, GDsStub pStub)
        {
        }
    }
}
