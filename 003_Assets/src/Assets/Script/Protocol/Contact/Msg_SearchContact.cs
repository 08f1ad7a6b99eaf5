/*
 * Builds the contact-search request from a type code and a parameter string. DoSerialize writes
 * both to the binary stream, or Serialize writes them under the JSON keys "type" and "param", for
 * the "contact/search" action.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
public class Msg_SearchContact : GDsMsg, GUtMsg
{
    public Msg_SearchContact() 
        : base(
            10, 
            3)
    {
        // init
        m_iType = -1;
        m_wsParameter = string.Empty;
    }

    public override GDsSerializable MakeNew()
    {
        return new Msg_SearchContact();
    }

    public override bool DoSerialize(GDsSerializeStream pStream)
    {
        pStream.Serialize(ref m_iType, 4);
        pStream.Serialize(ref m_wsParameter, true);

        return true;
    }

    public bool Serialize(GUtJsSerializer serial)
    {
        serial.Serialize("type", ref m_iType);
        serial.Serialize("param", ref m_wsParameter);

        return true;
    }

    public string MsgName { get { return base.MsgName(); } }

    public string ActionUrl { get { return "contact/search"; } }

    /// <summary>
    /// CContactSystem.SearchContact sets only Parameter, so a search it sends keeps Type at the
    /// constructor default of -1.
    /// </summary>
    public int Type { set { m_iType = value; } }
    public string Parameter { set { m_wsParameter = value; } }

    private int m_iType;
    private string m_wsParameter;
}
}
