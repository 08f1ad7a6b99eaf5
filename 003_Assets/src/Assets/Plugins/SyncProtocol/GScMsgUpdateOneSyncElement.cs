/*
 * Carries one element of a sync object as a 32-bit object type ID followed by the element in
 * GScElement's stream format. It keeps separate slots for the element to send and the element
 * decoded on receipt, so one never overwrites the other.
 */
namespace GLib.Network
{
	// Update element
	public class GScMsgUpdateOneSyncElement : 
		GDsMsg
	{
		public GScMsgUpdateOneSyncElement()
			: base(118, 11)
		{
			m_pRecvElement = null;
			m_pSendElement = null;
		}
		
		~GScMsgUpdateOneSyncElement()
		{
		}
	
		public override GDsSerializable MakeNew()
		{
			return new GScMsgUpdateOneSyncElement();
		}

		public override void SerializeTo(GUtStream pStream)
		{
			// Without a send element nothing is written, not even the type ID, and the stream is
			// left unchanged.
			if ( m_pSendElement == null )
			{
				return;
			}

			pStream.EnableGuardByte(false);

			pStream.Write( m_ObjTypeID, 32);

			GScElement.WriteToStream(pStream, m_pSendElement, false);
		}

		public override void SerializeFrom(GUtStream pStream)
		{
			// Reads in the same order SerializeTo writes, with guard bytes disabled on both sides
			// so the two layouts match.
			pStream.EnableGuardByte(false);

			// Type
			pStream.Read( ref m_ObjTypeID, 32);

			// get update array
			m_pRecvElement = 
				GScElement.ReadFromStream(pStream, false);
			
		}

		public override void ReleaseAllocatedResource()
		{
		}

		// Property
		// Obj's type
		public int ObjTypeID()
		{
			return m_ObjTypeID;
		}

		public void ObjTypeID(int ObjTypeID)
		{
			m_ObjTypeID = ObjTypeID;
		}

		// Sent element
		public GScElement SendElement() { return m_pSendElement; }		
		public void SendElement(GScElement pElement) { m_pSendElement = pElement; }
		// Received element
		public GScElement RecvElement() { return m_pRecvElement; }
		public void RecvElement(GScElement pElement) { m_pRecvElement = pElement; }

		// vars
		public int m_ObjTypeID;                                  
		public GScElement m_pSendElement;   
		public GScElement m_pRecvElement;                                          
	}
}
