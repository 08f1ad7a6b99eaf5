/*
 * Describes a destination in the virtual network as a stub type, either a stub ID or a stub inner
 * ID, and a virtual channel, plus a guaranteed-delivery flag. m_bUseStubInnerID picks which of the
 * two destination identifiers is in force: a nonzero stub ID clears it and an assigned inner ID
 * sets it. Serialization, comparison, IsIdentical and Dump all branch on it. SerializeTo and
 * SerializeFrom must keep the same field order and widths, since each reads the presence flags the
 * other writes.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network {
	/*	virtual network에서 사용하는 address 구조체
	*/	
    [System.Serializable]
	public class GDsVirAddress
	{
		private GDsStubTypeID m_DestStub;
		private GDsStubInnerID m_DestStubInnerID;
		private GDsVirChannelTypeID m_VirChannel;
		private bool m_bGuaranteed;
		/// <summary>
		/// Chooses m_DestStubInnerID over the stub ID in m_DestStub; it starts false in every
		/// constructor except the copy constructor, which takes the source's value.
		/// </summary>
		private bool m_bUseStubInnerID;


		/*	생성자
		*/		
		public GDsVirAddress()
		{
			m_DestStub = new GDsStubTypeID();
			m_DestStubInnerID = new GDsStubInnerID();
			m_VirChannel = new GDsVirChannelTypeID();
			// Delivery is guaranteed by default.
			m_bGuaranteed = true;
		}

		/// <summary>
		/// Deep copy: each pair is rebuilt, so changing the copy's stub or channel does not touch
		/// the source.
		/// </summary>
		public GDsVirAddress(GDsVirAddress addr)
		{
			m_DestStub = new GDsStubTypeID(addr.m_DestStub);
			m_DestStubInnerID = new GDsStubInnerID(addr.m_DestStubInnerID);
			m_VirChannel = new GDsVirChannelTypeID(addr.m_VirChannel);
			m_bGuaranteed = addr.m_bGuaranteed;
			m_bUseStubInnerID = addr.m_bUseStubInnerID;
		}
		
		public GDsVirAddress(int iSubType, int stubID, GDsVirChannelType virChannelType)
		{
			m_DestStub = new GDsStubTypeID(iSubType, stubID);
			m_DestStubInnerID = new GDsStubInnerID();
			// The channel type comes packed from GDsVirChannelType and the channel ID starts at 0;
			// the inner ID is left unassigned, so the stub ID is in force.
			m_VirChannel = new GDsVirChannelTypeID(virChannelType.ChannelType(), 0);
			m_bGuaranteed = true;
		}

		public GDsVirAddress(int iSubType, int stubID, int iVirChannelType)
		{
			m_DestStub = new GDsStubTypeID(iSubType, stubID);
			m_DestStubInnerID = new GDsStubInnerID();
			m_VirChannel = new GDsVirChannelTypeID(iVirChannelType, 0);
			m_bGuaranteed = true;
		}

		public class GDsVirAddressCompare : IComparer<GDsVirAddress>
		{
			public GDsVirAddressCompare()
			{ }
			public int Compare(GDsVirAddress lhs, GDsVirAddress rhs)
			{
				return lhs.CompareTo(rhs);
			}
		}
		private static GDsVirAddressCompare _Compare = new GDsVirAddressCompare();
		public static IComparer<GDsVirAddress> GetComparer
		{
			get
			{
				return _Compare;
			}
		}

		
		//////////////////////////////////////////////////////////////////////////
		// inline functions
		public bool IsUseStubInnerID()
		{
			return m_bUseStubInnerID;
		}

		public void DestStubType(int iDestStubType)
		{
			m_DestStub.SetStubType(iDestStubType);
			
		}
		
		public int DestStubType()
		{
			return m_DestStub.GetStubType();
			
		}
		
		public void DestStubID(int iDestStubID)
		{
			m_DestStub.SetStubID(iDestStubID);
			// A nonzero stub ID switches the address back to stub-ID mode; passing 0 leaves the
			// mode unchanged.
			if (iDestStubID != 0)
			{
				m_bUseStubInnerID = false;
			}
			
		}

		/*	목적지 stub 번호
		*/		
		public int DestStubID()
		{
			return m_DestStub.GetStubID();
			
		}
		
		/*	목적지 stub inner id 지정
		*/				
		public void DestStubInnerID(GDsStubInnerID destStubInnerID)
		{
			// Stores the caller's object itself, not a copy, so later changes to it show in this
			// address. An inner ID of (0, 0) is stored but does not turn inner-ID mode on.
			m_DestStubInnerID = destStubInnerID;

			if (destStubInnerID.IsAssigned())
			{
				m_bUseStubInnerID = true;
			}
		}

		public GDsStubInnerID DestStubInnerID()
		{
			return m_DestStubInnerID;
		}
		
		public GDsVirChannelTypeID VirChannel()
		{
			return m_VirChannel;
		}
		
		public int VirChannelID()
		{
			return m_VirChannel.GetID();
		}

		public void VirChannelID(int id)
		{
			m_VirChannel.SetID(id);
		}

		////////////////////////////////////////////////////////////////////////
		//operation
		
		/*	stream으로 직렬화하는 함수
		*/						
		public bool Serialize(GDsSerializeStream stream)
		{
			if (stream.WriteMode())
			{
				SerializeTo(stream.GetMemoryStream());
			}
			else
			{
				SerializeFrom(stream.GetMemoryStream());
			}
			return true;
		}

		public void SerializeTo(GUtStream stream)
		{
			// Layout: first a destination presence flag. If the stub type is nonzero, it is
			// followed by the guaranteed flag, the stub type at width 8, the inner-ID flag, and
			// then either inner type and inner ID at width 32 each, or the stub ID at width 32.
			// Next comes a channel presence flag; if the channel type is nonzero, the channel type
			// follows at width 24 and the channel ID at width 16. With channel type 0, the channel
			// ID is not written.
			if (m_DestStub.GetStubType() == 0)
			{
				bool bTemp = false;
				stream.Write(bTemp);
			}
			else 
			{
				bool bTemp = true;
				stream.Write(bTemp);
				stream.Write(m_bGuaranteed);
				stream.Write( (uint)m_DestStub.GetStubType(), 8);
				stream.Write(m_bUseStubInnerID);
				
				if (m_bUseStubInnerID)
				{
					stream.Write( (uint)m_DestStubInnerID.GetStubType(), 32);
					stream.Write( (uint)m_DestStubInnerID.GetInnerID(), 32);
				}
				else 
				{
					stream.Write( (uint)m_DestStub.GetStubID(), 32);
				}
			}
			
			if (m_VirChannel.GetChannelType() == 0)	
			{
				bool bTemp = false;
				stream.Write(bTemp);
			}
			else 
			{
				bool bTemp = true;
				stream.Write(bTemp);
				stream.Write( (uint)m_VirChannel.GetChannelType(), 24);
				stream.Write( (uint)m_VirChannel.GetID(), 16);
			}
		}

		public void SerializeFrom(GUtStream stream)
		{
			// Reads back in SerializeTo's order. Fields whose presence flag is false are left as
			// they were before the call, so reading into a reused address keeps its earlier stub
			// or channel values.
			bool bExist = false;
			stream.Read(ref bExist);
			if (bExist)
			{
				uint n_wValue = 0;
				stream.Read(ref m_bGuaranteed);
				stream.Read(ref n_wValue, 8);
				m_DestStub.SetStubType((int)n_wValue);
				stream.Read(ref m_bUseStubInnerID);
				if (m_bUseStubInnerID)
				{
					uint n_dwValue = 0;
					stream.Read(ref n_wValue, 32);
					stream.Read(ref n_dwValue, 32);
					m_DestStubInnerID.SetStubType((int)n_wValue);
					m_DestStubInnerID.SetInnerID((int)n_dwValue);
				}
				else 
				{
					uint n_dwValue = 0;
					stream.Read(ref n_dwValue, 32);
					m_DestStub.SetStubID((int)n_dwValue);
				}
			}

			bool bVirChannelExist = false;
			stream.Read(ref bVirChannelExist);
			if (bVirChannelExist)
			{
				uint n_wValue = 0;
				uint n_dwValue = 0;
				stream.Read(ref n_wValue, 24);
				stream.Read(ref n_dwValue, 16);
				m_VirChannel.SetChannelType((int)n_wValue);
				m_VirChannel.SetID((int)n_dwValue);
			}
		}



		/*	비교 함수
		*/				
		public bool IsIdentical(GDsVirAddress rhs, bool bChkVirChannelID)
		{

			// Addresses in different modes never match. With bChkVirChannelID false, only the
			// channel types are compared, so two addresses that differ only in channel ID count as
			// identical.
			if (m_bUseStubInnerID != rhs.m_bUseStubInnerID)
			{
				return false;
			}

			if (m_DestStub.GetStubType() != rhs.m_DestStub.GetStubType())
			{
				return false;
			}

			if (m_bUseStubInnerID)
			{
				if (m_DestStubInnerID != rhs.m_DestStubInnerID)
				{
					return false;
				}
			}
			else 
			{
				if (m_DestStub.GetStubID() != rhs.m_DestStub.GetStubID())
				{
					return false;
				}
			}
			if (bChkVirChannelID)
			{
				if (m_VirChannel != rhs.m_VirChannel)
				{
					return false;
				}
			}
			else 
			{
				if (m_VirChannel.GetChannelType() != rhs.m_VirChannel.GetChannelType())
				{
					return false;
				}
			}
			return true;

		}

		/*	패킷이 신뢰성 있게 전달되었는지 여부
		*/				
		public void IsGuaranteed(bool bGuaranteed)
		{
			m_bGuaranteed = bGuaranteed;
		}
		public bool IsGuaranteed()
		{
			return m_bGuaranteed;
		}
		
		/*	리셋 함수
		<설명>
			죄다 0으로 만든다.
		*/		
		public void ClearDestStub()
		{
			// Zeroes stub type, stub ID and inner ID and returns to stub-ID mode; the channel and
			// the guaranteed flag are kept.
			m_DestStub.SetStubType(0);
			m_DestStub.SetStubID(0);
			m_DestStubInnerID.SetTypeID(0, 0);
			m_bUseStubInnerID = false;
		}

		public void Reset()
		{
			ClearDestStub();
			// Clears the channel type only; the channel ID is left as it was.
			VirChannelType(0);
		}
		
		
		public void VirChannelType(int iVirChannelType)
		{
			m_VirChannel.SetChannelType(iVirChannelType);
		}

		/*	virtual channel type 구함
		*/		
		public int VirChannelType()
		{
			return m_VirChannel.GetChannelType();
		}

		public bool IsEmpty()
		{
			// Empty only when all three pairs are (0, 0); the guaranteed and mode flags are not
			// looked at.
			if (m_DestStub.IsAssigned())
			{
				return false;
			}

			if (m_DestStubInnerID.IsAssigned())
			{
				return false;
			}

			if (m_VirChannel.IsAssigned())
			{
				return false;
			}

			return true;
		}

		public void DestStub(int iStubType, int iStubID)
		{
			m_bUseStubInnerID = false;

			m_DestStub.SetStubType(iStubType);
			m_DestStub.SetStubID(iStubID);
		}
		
		public void DestStub(int iStubType, GDsStubInnerID stubInnerID)
		{
			m_bUseStubInnerID = true;
			m_DestStub.SetStubType(iStubType);
			// Unlike DestStubInnerID, this copies the given inner ID, so the caller may reuse its
			// object.
			m_DestStubInnerID = new GDsStubInnerID(stubInnerID);
		}


		/*	stub type, stub id(또는 stub inner id), virtual channel이 지정되었는지 여부
		*/					
		public bool IsAssigned(bool bChkVirChannelID)
		{
			if (m_DestStub.GetStubType() == 0)
			{
				return false;
			}


			// The destination needs either a nonzero stub ID or an assigned inner ID.
			if ((m_DestStub.GetStubID() == 0) && (!m_DestStubInnerID.IsAssigned()))
			{
				return false;
			}

			// With bChkVirChannelID, the channel passes if its type or ID is nonzero; otherwise,
			// the channel type alone must be nonzero.
			if (bChkVirChannelID)
			{
				if (!m_VirChannel.IsAssigned())
				{
					return false;
				}
			}
			else 
			{
				if (m_VirChannel.GetChannelType() == 0)
				{
					return false;
				}
			}

			return true;
		}
		

		public int CompareTo(GDsVirAddress rhs)
		{
			// Addresses in inner-ID mode sort before those in stub-ID mode.
			if (!m_bUseStubInnerID && rhs.m_bUseStubInnerID)
			{
			        return 1;
			}

			if (m_bUseStubInnerID && !rhs.m_bUseStubInnerID)
			{
			        return -1;
			}

			// Stub types and stub IDs compare in reverse: type 3 against type 5 returns 1, so
			// larger values sort first.
			if (m_DestStub.GetStubType() < rhs.m_DestStub.GetStubType())
			{
				return 1;
			}
			if (m_DestStub.GetStubType() > rhs.m_DestStub.GetStubType())
			{
				return -1;
			}
			if (m_bUseStubInnerID)
			{
				int iRel = m_DestStubInnerID.CompareTo(rhs.m_DestStubInnerID);
				if (iRel != 0)
				{
					return iRel;
				}

			}
			else 
			{
				if (m_DestStub.GetStubID() < rhs.m_DestStub.GetStubID())
				{
					return 1;
				}
				if (m_DestStub.GetStubID() > rhs.m_DestStub.GetStubID())
				{
					return -1;
				}
			}
			// Ties on the destination fall to the channel pair's own comparison.
			return m_VirChannel.CompareTo(rhs.m_VirChannel);
					
		}

		public string Dump()
		{
			string msg = string.Empty;
			msg = Convert.ToString( m_DestStub.GetStubType() );
			msg += "." ;

			if (m_bUseStubInnerID)
			{
				msg += string.Format("({0}:{1})", m_DestStubInnerID.GetStubType(), m_DestStubInnerID.GetInnerID());
			}
			else 
			{
				msg += m_DestStub.GetStubID();
			}
			msg += "." ;
			msg += m_VirChannel.GetChannelType();
			msg += "." ;
			msg += m_VirChannel.GetID();

			return msg;
		}
	}
}
