/*
 * Request carrying a character name and a starting card id. The caller fills the two public
 * fields, and DoSerialize writes the name and then the id as a 32-bit integer, with guard bytes
 * off. The defaults are an empty name and card 0.
 */
using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 请求创建角色 (sent to the gamebase)
    /// </summary>
    public class CLgMsgCreatePlayerRequest : GDsMsg
    {
        public CLgMsgCreatePlayerRequest()
            : base(2, CLoginSystemMsgID.CLgMsgCreatePlayerRequest)
        {
            m_sCharacterName = string.Empty;
            m_CardID = 0;
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgCreatePlayerRequest();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref this.m_sCharacterName, false);    // 角色名称
            pStream.Serialize(ref this.m_CardID, 32);               // 初始卡片
            return true;
        }

        public string m_sCharacterName;         // 角色名称
        public int m_CardID;                    // 初始卡片
    };
}
