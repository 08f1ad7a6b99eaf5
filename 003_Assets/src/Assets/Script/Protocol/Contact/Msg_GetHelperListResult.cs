/*
 * Carries the helper-list response as one CContactInfoListPack, filled by DoSerialize from the
 * binary stream or by Serialize from JSON. Serialize hands the whole response object,
 * serial.m_jsObj, to SerializeFromJSON, so "TypeCount" and "PackData" are read at the same level
 * as "errorcode".
 */
using GLib;
using GLib.Network;
using Game.Contact;

namespace Game.Contact
{
public class Msg_GetHelperListResult : GDsMsg, GUtMsg
{
    public Msg_GetHelperListResult()
        : base(
            10,
            11)
    {
        m_Pack = new CContactInfoListPack();
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_GetHelperListResult();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        return m_Pack.DoSerialize(pStream);
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        m_Pack.SerializeFromJSON(serial.m_jsObj);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/helperlist"; } }

    public CContactInfoListPack ContactInfoListPack { get { return m_Pack; } }

    private CContactInfoListPack m_Pack;
}
}
