/*
 * Builds the reply to a received invite. CContactSystem.ReplyInviter sets the inviter id and the
 * accept choice through write-only properties, and both serializers emit accept first and the
 * inviter id second.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_ReplyInviter : GDsMsg, GUtMsg
{
    public Msg_ReplyInviter() 
        : base(
            10, 
            6)
    {
        m_wsInviterID = string.Empty;
        m_bAccept = false;
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_ReplyInviter();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        // Here the flag comes before the id, while Msg_ReplyInviterResult reads the id first; each
        // class keeps its own field order in the stream.
        pStream.Serialize(ref m_bAccept);
        pStream.Serialize(ref m_wsInviterID, true);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("accept", ref m_bAccept);
        serial.Serialize("inviter", ref m_wsInviterID);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/replyinvite"; } }

    public string InviterID { set { m_wsInviterID = value; } }
    public bool Accept { set { m_bAccept = value; } }

    private string m_wsInviterID;
    private bool m_bAccept;
}
}
