/*
 * Defines the connect and disconnect messages. Each is a fixed-width record that DoSerialize
 * passes through the stream field by field, with guard bytes turned off, so the order of calls and
 * the bit widths form the wire layout.
 */
namespace GLib.Network
{
	
	// Msg connect
	public class GScMsgConnect : GDsMsg
	{
		public GScMsgConnect() : base(118, 1)
		{
			m_iSyncTypeID = 0;
			m_iSyncTimeStamp = 0;
			m_iSyncLevelDL = 0;
			m_iSyncLevelUL = 0;
		}
		
		~GScMsgConnect()
		{
		}

		/// Serializeable
		public override GDsSerializable MakeNew()
		{
			return new GScMsgConnect();
		}

		/// <summary>
		/// The layout is 32 + 8 + 8 + 16 = 64 bits. The time stamp gets only 16 bits, so values
		/// above 65535 don't fit that width.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream pStream)
		{
			pStream.EnableGuardByte(false);
			
			pStream.Serialize(ref m_iSyncTypeID, 32);
			pStream.Serialize(ref m_iSyncLevelDL, 8);	// Sync leve dl
			pStream.Serialize(ref m_iSyncLevelUL, 8);	// Sync leve ul
			pStream.Serialize(ref m_iSyncTimeStamp, 16);	// Time stamp

			return true;
		}
		
		public override void ReleaseAllocatedResource()
		{
		}

		public int						m_iSyncTypeID;
		public uint						m_iSyncTimeStamp;
		public uint						m_iSyncLevelDL;
		public uint						m_iSyncLevelUL;

	}
	
	// Msg disconnect
	public class GScMsgDisconnect : GDsMsg
	{
		public GScMsgDisconnect() : base(118, 2)
		{
			m_iSyncTypeID = 0;
			m_iSyncTimeStamp = 0;
			m_eDisconnectRslt = 0;
		}
		~GScMsgDisconnect()
		{
		}

		/// Serializeable
		public override GDsSerializable MakeNew()
		{
			return new GScMsgDisconnect();
		}

		public override bool DoSerialize(GDsSerializeStream pStream)
		{
			pStream.EnableGuardByte(false);
			
			pStream.Serialize(ref m_iSyncTypeID, 32);
			// The 4-bit field holds results 0 to 15, and the whole record is 52 bits.
			pStream.Serialize(ref m_eDisconnectRslt, 4);	// Rslt
			pStream.Serialize(ref m_iSyncTimeStamp, 16);	// Time stamp

			return true;
		}

		public override void ReleaseAllocatedResource()
		{
		}

		public int						m_iSyncTypeID;

		public uint						m_iSyncTimeStamp;

		public uint						m_eDisconnectRslt;

	}
}
