using GLib;
using GLib.Network;

namespace Game
{
    /// <summary>
    /// 角色列表回传: the account has no player yet when it comes (the client then creates one)
    /// </summary>
    public class CLgMsgAskPlayerListResult : GDsMsg
    {
        public CLgMsgAskPlayerListResult()
            : base(102, CLoginSystemMsgID.CLgMsgAskPlayerListResult)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new CLgMsgAskPlayerListResult();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            return true;
        }
    };
}
