/*
 * Carries a check result code and a server text. DoSerialize passes them through the stream in
 * that order with guard bytes off, and MakeNew gives a fresh instance with result -1 and an empty
 * text for the stream to fill.
 */
using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 密保卡检查结果, handed by the login system to the stage
    /// </summary>
    public class CGameMsgCheckSecurityCodeResult : GDsMsg
    {
        public CGameMsgCheckSecurityCodeResult()
            : base(0, CGameAppMsgID.CGameMsgCheckSecurityCodeResult)
        {
            m_iResult = -1;
            m_sMsg = string.Empty;
        }

        public CGameMsgCheckSecurityCodeResult(int iResult, string sMsg)
            : base(0, CGameAppMsgID.CGameMsgCheckSecurityCodeResult)
        {
            m_iResult = iResult;
            m_sMsg = sMsg;
        }

        public override GDsSerializable MakeNew()
        {
            return new CGameMsgCheckSecurityCodeResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The field order here is the wire order, and the result takes 32 bits.
            pStream.Serialize(ref this.m_iResult, 32);
            pStream.Serialize(ref this.m_sMsg, false);
            return true;
        }

        public int m_iResult;                   // 检查结果
        public string m_sMsg;                   // 伺服器讯息
    };
}
