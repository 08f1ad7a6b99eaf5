using System;

// One mail of the player's inbox (PlayerData.Inbox, keyed by MailIndex), with what it carries
public class Mail
{
    // What a mail (or an online gift) carries: m_Type is an AttachmentKind (1 = a card, m_ID its card id), m_Amount how many
    public class Attachment
    {
        public int m_Type;
        public int m_ID;
        public int m_Amount;
    }

    public int MailIndex;
    public string Sender = string.Empty;    // empty for the system
    public string Title = string.Empty;
    public string Context = string.Empty;
    public DateTime SendTime;
    public bool IsReaded;
    public bool AttachmentGot;
    public Attachment m_Attachment;

    public bool IsAttached
    {
        get { return this.m_Attachment != null; }
    }
}
