using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: take what a mail carries
    public class GetAttachmentMsg : GDsMsg, GUtMsg
    {
        public int m_MailIndex = 0;

        public GetAttachmentMsg()
            : base(9, (int)MailSystemMsgID.GetAttachmentMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GetAttachmentMsg();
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

        public string ActionUrl { get { return "mail/getattachment"; } }
    }
}
