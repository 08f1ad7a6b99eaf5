/*
 * Builds the helper-list request, which has no fields: both serialize methods write nothing and
 * return true. CContactSystem.GetHelperList sends it with the ActionUrl "contact/helperlist".
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_GetHelperList : GDsMsg, GUtMsg
{
    public Msg_GetHelperList() 
        : base(
            10, 
            10)
    {
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_GetHelperList();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/helperlist"; } }
}
}
