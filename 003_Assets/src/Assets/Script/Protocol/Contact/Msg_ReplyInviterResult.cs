/*
 * Carries the server's answer to an invite reply. DoSerialize reads a result code, the inviter id
 * and the accept flag from the binary stream, and Serialize reads the same three values from JSON.
 * CContactSystem then casts Result to EReplyInviterResult and raises OnEventReplyInviterResult.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_ReplyInviterResult : GDsMsg, GUtMsg
{
    public Msg_ReplyInviterResult() 
        : base(
           10,
           7)
    {
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_ReplyInviterResult();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        pStream.Serialize(ref m_iResult, 32);
        pStream.Serialize(ref m_wsInviterID, true);
        pStream.Serialize(ref m_bAccept);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("result", ref m_iResult);

        // In JSON the inviter id arrives as a number, so it is read into an int and then converted
        // to text. For example, an inviter value of 1234 makes InviterID return the string "1234".
        int iInviterID = 0;
        serial.Serialize("inviter", ref iInviterID);
        m_wsInviterID = iInviterID.ToString();

        serial.Serialize("accept", ref m_bAccept);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/replyinvite"; } }

    public string InviterID { get { return m_wsInviterID; } }
    public int Result { get { return m_iResult; } }
    public bool Accept { get { return m_bAccept; } }

    private string m_wsInviterID;
    private int m_iResult;
    private bool m_bAccept;
}
}
