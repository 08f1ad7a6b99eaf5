/*
 * Carries the login result code, a server text, a security-lock flag held as an integer, a
 * security card id and a profile-update prompt flag. DoSerialize passes all five in a fixed order
 * with guard bytes off. MakeNew starts from result -1, empty strings, lock 0 and false.
 */
using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 登入结果, handed by the login system to the login stage
    /// </summary>
    public class CGameMsgLoginResult : GDsMsg
    {
        public CGameMsgLoginResult()
            : base(0, CGameAppMsgID.CGameMsgLoginResult)
        {
            m_iResult = -1;
            m_sMsg = string.Empty;
            m_iUseSecurityLock = 0;
            m_sSecurityCardID = string.Empty;
            m_bUpdateProfilePrompt = false;
        }

        /// <summary>
        /// Builds a filled message, with the arguments mapping one to one onto the fields.
        /// </summary>
        public CGameMsgLoginResult(int iResult, string sMsg, int iUseSecurityLock, string sSecurityCardID, bool bUpdateProfilePrompt)
            : base(0, CGameAppMsgID.CGameMsgLoginResult)
        {
            m_iResult = iResult;
            m_sMsg = sMsg;
            m_iUseSecurityLock = iUseSecurityLock;
            m_sSecurityCardID = sSecurityCardID;
            m_bUpdateProfilePrompt = bUpdateProfilePrompt;
        }

        public override GDsSerializable MakeNew()
        {
            return new CGameMsgLoginResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The order must match the other side exactly: result, text, lock, card id, prompt.
            // The two integers take 32 bits, and the bool uses the overload that has no width.
            pStream.Serialize(ref this.m_iResult, 32);
            pStream.Serialize(ref this.m_sMsg, false);
            pStream.Serialize(ref this.m_iUseSecurityLock, 32);
            pStream.Serialize(ref this.m_sSecurityCardID, false);
            pStream.Serialize(ref this.m_bUpdateProfilePrompt);
            return true;
        }

        public int m_iResult;                   // 登入结果
        public string m_sMsg;                   // 伺服器讯息
        public int m_iUseSecurityLock;          // 是否使用密保卡
        public string m_sSecurityCardID;        // 密保卡号码
        public bool m_bUpdateProfilePrompt;     // 是否提示更新资料
    };
}
