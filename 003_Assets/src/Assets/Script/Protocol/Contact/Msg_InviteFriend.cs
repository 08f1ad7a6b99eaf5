/*
 * Builds the friend-invite request. CContactSystem.InviteFriend stores the invitee id through the
 * write-only InviteeID. DoSerialize writes the id to the binary stream, or Serialize writes it
 * under the JSON key "invitee", for the "contact/invite" action.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_InviteFriend : GDsMsg, GUtMsg
{
    public Msg_InviteFriend() 
        : base(
            10, 
            5)
    {
        m_wsInviteeID = string.Empty;
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_InviteFriend();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        pStream.Serialize(ref m_wsInviteeID, true);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("invitee", ref m_wsInviteeID);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/invite"; } }

    public string InviteeID { set { m_wsInviteeID = value; } }

    private string m_wsInviteeID;
}
}
