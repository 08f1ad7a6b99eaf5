using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: answer to ReadMailMsg (m_Result 0 = OK)
    public class ReadMailResultMsg : GDsMsg, GUtMsg
    {
        public int m_Result = -1;
        public int m_MailIndex = 0;

        public ReadMailResultMsg()
            : base(9, (int)MailSystemMsgID.ReadMailResultMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new ReadMailResultMsg();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.Serialize(ref m_Result, 32);
            return pStream.Serialize(ref m_MailIndex, 32);
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("result", ref m_Result);
            serial.Serialize("mailindex", ref m_MailIndex);
            return true;
        }

        public string MsgName { get { return base.MsgName(); } }

        public string ActionUrl { get { return "mail/read"; } }
    }
}
