/*
 * Carries the contact-search response: a found flag plus one CContactInfo. DoSerialize reads them
 * from the binary stream or Serialize reads them from JSON, and CContactSystem then copies both
 * into an OnEventSearchContactResult.
 */
using GLib;
using GLib.Network;
using Game.Contact;

namespace Game.Contact
{
public class Msg_SearchContactResult : GDsMsg, GUtMsg
{
    public Msg_SearchContactResult() 
        : base(
            10, 
            4)
    {
        m_bFound = false;
        m_ContactInfo = new CContactInfo();
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_SearchContactResult();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        pStream.Serialize(ref m_bFound);

        // The contact info follows the found flag in the stream and is filled in place, into the
        // object the constructor created.
        m_ContactInfo.DoSerialize(pStream);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("found", ref m_bFound);

        // The nested object under "contactinfo" is extracted first, so CContactInfo's JSON reader
        // works on that sub-object rather than on the whole response.
        JSONObject jsData = new JSONObject();
        serial.Serialize("contactinfo", ref jsData);
        m_ContactInfo.SerializeFromJSON(jsData);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/search"; } }

    public bool IsFound { get { return m_bFound; } }
    public CContactInfo ContactInfo { get { return m_ContactInfo; } }

    private bool m_bFound;
    private CContactInfo m_ContactInfo;
}
}
