/*
 * Result message holding an eCreatePlayerResult, which stays ERROR_UNKNOW until a stream fills it.
 */
using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 创建角色结果
    /// </summary>
    public class CLgMsgCreatePlayerResult : GDsMsg
    {
        public CLgMsgCreatePlayerResult()
            : base(102, CLoginSystemMsgID.CLgMsgCreatePlayerResult)
        {
            m_Result = eCreatePlayerResult.ERROR_UNKNOW;
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgCreatePlayerResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            // The stream serializes an int by ref, so the enum goes through a local in both
            // directions: it is cast out before writing and cast back after reading.
            int iResult = (int)m_Result;
            pStream.Serialize(ref iResult, 32);                     // 创建结果
            m_Result = (eCreatePlayerResult)iResult;
            return true;
        }

        public eCreatePlayerResult m_Result;    // 创建结果
    };
}
