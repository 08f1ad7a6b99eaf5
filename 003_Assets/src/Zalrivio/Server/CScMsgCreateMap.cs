/*
 * Carries a create-map request addressed to system 104, the entity system's ID, holding a map type
 * and a map ID. Both serialize directions turn off the guard byte and use the same field order and
 * widths: 8 bits for the type, then 24 bits for the ID.
 */
using System;

namespace Zalrivio.Server
{
    public class CScMsgCreateMap : GLib.Network.GDsMsg
    {
        public UInt32 m_iMapType;
        public int m_iMapID;

        public CScMsgCreateMap() : base(104, 2)
        {
            m_iMapType = 0;
            m_iMapID = 0;
        }

        ~CScMsgCreateMap()
        {
        }

        public override GLib.Network.GDsSerializable MakeNew()
        {
            // Returns a fresh empty instance for SerializeFrom to fill.
            return new CScMsgCreateMap();
        }

        public override void SerializeTo(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Write(m_iMapType, 8);
            pStream.Write(m_iMapID, 24);
        }

        public override void SerializeFrom(GLib.GUtStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Read(ref m_iMapType, 8);
            pStream.Read(ref m_iMapID, 24);
        }

        public override void ReleaseAllocatedResource()
        {
        }
    }
}
