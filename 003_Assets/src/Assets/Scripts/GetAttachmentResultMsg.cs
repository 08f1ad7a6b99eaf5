using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: answer to GetAttachmentMsg; m_Card is the card got when the attachment is a card
    public class GetAttachmentResultMsg : GDsMsg, GUtMsg
    {
        public AttachmentResult m_Result = AttachmentResult.OtherFault;
        public int m_MailIndex = 0;
        public Card m_Card = null;

        public GetAttachmentResultMsg()
            : base(9, (int)MailSystemMsgID.GetAttachmentResultMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GetAttachmentResultMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            m_Result = MsgHelper.ReadEnum(serial, "result", m_Result);
            serial.Serialize("mailindex", ref m_MailIndex);

            JSONObject jsCard = new JSONObject();
            if (serial.Serialize("card", ref jsCard))
            {
                m_Card = MsgHelper.ReadCard(new GUtJsSerializeRead(jsCard));
            }
            return true;
        }

        public string MsgName { get { return base.MsgName(); } }

        public string ActionUrl { get { return "mail/getattachment"; } }
    }
}
