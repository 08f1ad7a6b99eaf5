/*
 * Three of these messages inherit GScMsgConnect's four fields and 64-bit layout and differ only in
 * the number GetSerializeID returns (6, 7 or 8). The fourth message carries a 32-bit sync type ID
 * and a 4-bit failure code, and DumpFailRsltString turns that code into readable text.
 */
namespace GLib.Network
{
	
	// Msg sync level changed
	public class GScMsgSyncLevelChanged
		: GScMsgConnect
	{
		/// <summary>
		/// This runs GScMsgConnect's parameterless constructor, so it zeroes the same four fields
		/// and passes the same two base values, 118 and 1.
		/// </summary>
		public GScMsgSyncLevelChanged() {}
		
		~GScMsgSyncLevelChanged()
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new GScMsgSyncLevelChanged();
		}

		public override int GetSerializeID()
		{
			return 6; //= SYNC_MSG_SYNC_LEVEL_CHANGED
		}

		/// <summary>
		/// The base result is ignored, but GScMsgConnect.DoSerialize always returns true, so the
		/// outcome is the same as returning it directly, as GScMsgSwitchSyncRoleFromOwner does.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream pStream)
		{
			base.DoSerialize(pStream);
			
			return true;
		}
		
		public override void ReleaseAllocatedResource()
		{
			base.ReleaseAllocatedResource();
		}
	}
	
	// Msg switch sync role notify
	public class GScMsgSwitchSyncRoleFromOwner
		: GScMsgConnect
	{
		public GScMsgSwitchSyncRoleFromOwner() {}
		
		~GScMsgSwitchSyncRoleFromOwner()
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new GScMsgSwitchSyncRoleFromOwner();
		}

		public override int GetSerializeID()
		{
			return 7; //= SYNC_MSG_SWITCH_ROLE_NOTIFY
		}

		public override bool DoSerialize(GDsSerializeStream pStream)
		{
			return base.DoSerialize(pStream);
		}
		
		public override void ReleaseAllocatedResource()
		{
			base.ReleaseAllocatedResource();
		}
	}

	public class GScMsgSwitchSyncRoleFromProxy
		: GScMsgConnect
	{
		public GScMsgSwitchSyncRoleFromProxy() {}
		
		~GScMsgSwitchSyncRoleFromProxy()
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new GScMsgSwitchSyncRoleFromProxy();
		}

		public override int GetSerializeID()
		{
			return 8; //= GScMsgSwitchSyncRoleFromProxy
		}

		public override bool DoSerialize(GDsSerializeStream pStream)
		{
			base.DoSerialize(pStream);

			return true;
		}
		
		public override void ReleaseAllocatedResource()
		{
			base.ReleaseAllocatedResource();
		}
	}

	// Fail rslt
	public class GScMsgSwitchSyncRoleFailRslt
		: GDsMsg
	{
		public GScMsgSwitchSyncRoleFailRslt() : base(118, 9)
		{
			m_iSyncTypeID = 0;
			m_eSwitchSyncRoleFailRslt = 0; // UNSPECIFIED_ERROR
		}
		
		~GScMsgSwitchSyncRoleFailRslt()
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new GScMsgSwitchSyncRoleFailRslt();
		}

		/// <summary>
		/// Writes 36 bits: the ID in 32 and the failure code in 4, so codes above 15 can't be
		/// represented.
		/// </summary>
		public override bool DoSerialize(GDsSerializeStream pStream)
		{
			pStream.EnableGuardByte(false);
			
			pStream.Serialize(ref m_iSyncTypeID, 32);
			pStream.Serialize(ref m_eSwitchSyncRoleFailRslt, 4);

			return true;
		}
		
		public override void ReleaseAllocatedResource()
		{
		}

		/// <summary>
		/// This takes an int while the field is a uint, so callers must cast. Codes 0 to 6 each
		/// have their own text, and any other value, including 7 to 15 that still fit the 4-bit
		/// field, yields "Unnamed error !".
		/// </summary>
		internal static string DumpFailRsltString(int eRslt) {
			switch (eRslt) {
				case 0: // UNSPECIFIED_ERROR
					return "Unspecified error !";
				case 1: // START_FROM_OWNER_WAITING_TIMEOUT
					return "Start from owner waiting timeout !";
				case 2: // SYNCROLE_STUB_NOT_FOND
					return "SyncRole Stub not found when switch SyncRole !";
				case 3: // CONNECT_STUB_NOT_FOND
					return "Connect Stub not found when switch SyncRole !";
				case 4: // SOBJ_NOT_FOND
					return "Can't find SyncObj when switch SyncRole !";
				case 5: // SENT_TO_A_PROXY_BUT_IT_S_NOT
					return "Sent to a Proxy but it's not !";
				case 6: // SENT_TO_A_OWNER_BUT_IT_S_NOT
					return "Sent to a Owner but it's not !";
			}
			return "Unnamed error !";
		}

		
		public int m_iSyncTypeID;
		public uint m_eSwitchSyncRoleFailRslt;
	}
}
