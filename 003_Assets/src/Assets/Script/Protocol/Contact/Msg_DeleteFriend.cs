/*
 * Builds the delete-friend request. CContactSystem.DeleteFriend fills the write-only FriendID.
 * DoSerialize then writes that id to the binary stream, or Serialize writes it under the JSON key
 * "contactid", and the request goes out under the ActionUrl "contact/delete".
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_DeleteFriend : GDsMsg, GUtMsg
{
    public Msg_DeleteFriend() 
        : base(
              10,
              8)
    {
        // init
        m_wsFriendID = string.Empty;
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_DeleteFriend();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        pStream.Serialize(ref m_wsFriendID, true);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("contactid", ref m_wsFriendID);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/delete"; } }

    public string FriendID { set { m_wsFriendID = value; } }

    private string m_wsFriendID;
}
}
