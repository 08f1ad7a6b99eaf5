using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: delete a mail of the inbox
    public class DeleteMailMsg : GDsMsg, GUtMsg
    {
        public int m_MailIndex = 0;

        public DeleteMailMsg()
            : base(9, (int)MailSystemMsgID.DeleteMailMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new DeleteMailMsg();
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

        public string ActionUrl { get { return "mail/delete"; } }
    }
}
