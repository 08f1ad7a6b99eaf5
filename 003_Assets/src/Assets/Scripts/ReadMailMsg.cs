using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: mark a mail of the inbox read
    public class ReadMailMsg : GDsMsg, GUtMsg
    {
        public int m_MailIndex = 0;

        public ReadMailMsg()
            : base(9, (int)MailSystemMsgID.ReadMailMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new ReadMailMsg();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            return pStream.Serialize(ref m_MailIndex, 32);
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("mailindex", ref m_MailIndex);
            return true;
        }

        public string MsgName { get { return base.MsgName(); } }

        public string ActionUrl { get { return "mail/read"; } }
    }
}
