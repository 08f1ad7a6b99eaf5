/*
 * Carries the full contact list as one CContactInfoListPack keyed by contact type. DoSerialize
 * reads it from the binary stream, or Serialize reads it from the top-level response JSON.
 * CContactSystem then copies the pack into an OnEventSynchronize for registered interfaces.
 */
using GLib;
using GLib.Network;
using Game.Contact;

namespace Game.Contact
{
public class Msg_Synchronize : GDsMsg, GUtMsg
{
    public Msg_Synchronize() 
        : base(
            10, 
            2)
    {
        m_Pack = new CContactInfoListPack();
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_Synchronize();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        return m_Pack.DoSerialize(pStream);
    }

    public CContactInfoListPack ContactInfoListPack
    {
        get { return m_Pack; }
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        m_Pack.SerializeFromJSON(serial.m_jsObj);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contanct/friendlist"; } }

    private CContactInfoListPack m_Pack;
}
}
