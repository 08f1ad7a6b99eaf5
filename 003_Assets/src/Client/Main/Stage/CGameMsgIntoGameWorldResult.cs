using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 进入游戏结果, handed by the login system to the stage (m_iResult as in CLgMsgIntoGameWorldResult: 1 = enter now)
    /// </summary>
    public class CGameMsgIntoGameWorldResult : GDsMsg
    {
        public CGameMsgIntoGameWorldResult()
            : base(0, CGameAppMsgID.CGameMsgIntoGameWorldResult)
        {
            m_iResult = 0;
        }

        public override GDsSerializable MakeNew()
        {
            return new CGameMsgIntoGameWorldResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iResult, 32);
            return true;
        }

        public int m_iResult;                   // 进入游戏伺服器的结果
    };
}
