/*
 * Carries the server's answer to a delete-friend request. DoSerialize reads the friend id and then
 * the success flag from the binary stream, while Serialize reads the JSON keys "contactid" and
 * "success". CContactSystem copies both values into an OnEventDeleteFriendResult for registered
 * listeners.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_DeleteFriendResult : GDsMsg, GUtMsg
{
    public Msg_DeleteFriendResult() 
        : base(
            10, 
            9)
    {
        // init
        m_wsFriendID = string.Empty;
        m_bSuccess = false;
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_DeleteFriendResult();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        // In the stream the id comes before the flag, and this order is the binary layout, so
        // swapping the two lines changes the format.
        pStream.Serialize(ref m_wsFriendID, true);
        pStream.Serialize(ref m_bSuccess);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("contactid", ref m_wsFriendID);
        serial.Serialize("success", ref m_bSuccess);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/delete"; } }
    public string FriendID { get { return m_wsFriendID; } }
    public bool Success { get { return m_bSuccess; } }

    private string m_wsFriendID;
    private bool m_bSuccess;
}
}
