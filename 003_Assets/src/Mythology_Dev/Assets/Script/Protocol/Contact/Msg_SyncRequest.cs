/*
 * Builds the contact-list request sent by CContactSystem.SyncContactList. It has no fields, since
 * Serialize writes nothing, so its message identity and the ActionUrl "contact/contactlist" are
 * what distinguish it.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_SyncRequest : GDsMsg, GUtMsg
{
    public Msg_SyncRequest() 
        : base(
            10, 
            1)
    {
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_SyncRequest();
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/contactlist"; } }
}
}
