using System.Collections.Generic;
using GLib;
using GLib.Network;

namespace Game
{
    // Mail system: the player's inbox (answer to GetPersonalInboxMsg)
    public class GetPersonalInboxResultMsg : GDsMsg, GUtMsg
    {
        public List<Mail> m_Mails = new List<Mail>();

        public GetPersonalInboxResultMsg()
            : base(9, (int)MailSystemMsgID.GetPersonalInboxResultMsgID)
        {
        }

        public override GDsSerializable MakeNew()
        {
            return new GetPersonalInboxResultMsg();
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            m_Mails.Clear();

            JSONObject jsMails = new JSONObject();
            if (!serial.Serialize("mails", ref jsMails))
                return true;

            foreach (JSONObject jsMail in jsMails.list)
            {
                GUtJsSerializeRead rd = new GUtJsSerializeRead(jsMail);
                Mail mail = new Mail();
                rd.Serialize("mailindex", ref mail.MailIndex);
                rd.Serialize("sender", ref mail.Sender);
                rd.Serialize("title", ref mail.Title);
                rd.Serialize("context", ref mail.Context);
                mail.SendTime = GUtTime.UnixTimeToDateTime(rd.ReadLong("sendtime", 0));
                rd.Serialize("readed", ref mail.IsReaded);
                rd.Serialize("attachmentgot", ref mail.AttachmentGot);

                JSONObject jsAttachment = new JSONObject();
                if (rd.Serialize("attachment", ref jsAttachment))
                {
                    GUtJsSerializeRead rdAttachment = new GUtJsSerializeRead(jsAttachment);
                    mail.m_Attachment = new Mail.Attachment();
                    rdAttachment.Serialize("type", ref mail.m_Attachment.m_Type);
                    rdAttachment.Serialize("id", ref mail.m_Attachment.m_ID);
                    rdAttachment.Serialize("amount", ref mail.m_Attachment.m_Amount);
                }
                m_Mails.Add(mail);
            }
            return true;
        }

        public string MsgName { get { return base.MsgName(); } }

        public string ActionUrl { get { return "mail/inbox"; } }
    }
}
