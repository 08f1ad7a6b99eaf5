/*
 * Carries an update result code and a server text, serialized in that order with guard bytes off.
 * The only constructor, which MakeNew also uses, starts from result -1 and an empty text.
 */
using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 更新资料结果, handed by the login system to the stage
    /// </summary>
    public class CGameMsgUpdateProfileResult : GDsMsg
    {
        public CGameMsgUpdateProfileResult()
            : base(0, CGameAppMsgID.CGameMsgUpdateProfileResult)
        {
            m_iResult = -1;
            m_sMsg = string.Empty;
        }

        public override GDsSerializable MakeNew()
        {
            return new CGameMsgUpdateProfileResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_iResult, 32);
            pStream.Serialize(ref this.m_sMsg, false);
            return true;
        }

        public int m_iResult;                   // 更新结果
        public string m_sMsg;                   // 伺服器讯息
    };
}
