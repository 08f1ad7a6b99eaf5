/*
 * Base container held by a sync map: each has an integer ID written and read as 32 bits, and
 * Update asks the owning map to mark it dirty. Its serialize methods are defaults for subclasses:
 * SerializeTo and SerializeFrom succeed without touching the stream, while DoSerialize returns
 * false.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using System;

namespace GLib.Network
{
	public class GScContainer
	{
		public GScContainer()
		{
			_m_pSyncMap	= null;
			_m_iID		= 0;
		}


		~GScContainer(){}
		
		

		// set dirty
		public void Update()
		{
			// With no attached map the call does nothing.
			if(null != _m_pSyncMap)
			{
				_m_pSyncMap._SetDirty(this,true);
			}
		}
		
		public int ContainerID() { return _m_iID; }
		public void ContainerID(int iContainerID) { _m_iID = iContainerID; }

		public virtual bool SerializeTo(GUtStream pStream)	{ return true; }
		public virtual bool SerializeFrom(GUtStream pStream){ return true; }

		public virtual bool DoSerialize(GDsSerializeStream pStrem) { return false; }

		public bool WriteIDToStream(GUtStream pStream) { return WriteIDToStream(pStream, _m_iID); }

		public static bool WriteIDToStream(GUtStream pStream, int iID) { return pStream.Write( iID, GScBase.SYNC_CONTAINER_ID_LEN); }

		public static int ReadIDFromStream(GUtStream pStream)
		{
			int iValue = 0;
			// The read result is ignored; on failure the returned ID is whatever iValue holds,
			// starting at 0.
			pStream.Read(ref iValue, 32);

			return iValue;
		}
		//////////////////////////////////////////////////////////////////////////
		// ShortCut
		internal void _SetSyncMap(GScSyncMap pSyncMap){_m_pSyncMap = pSyncMap;}
		internal GScSyncMap _GetSyncMap() { return _m_pSyncMap; }

		private GScSyncMap _m_pSyncMap;
		private int _m_iID;
	}

}
