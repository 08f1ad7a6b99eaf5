/*
 * Per-connection record of a sync map that queues container IDs in call order as pairs whose
 * second value is 1 for an insert and 0 for an erase, plus a flag telling whether this connection
 * is synchronized. Reset clears only that flag, not the queue.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using System;

using System.Collections.Generic;

namespace GLib.Network
{
	public class GScConnectedSyncMap : GScConnectedSyncBase
	{
		
		public GScConnectedSyncMap(GScSyncMap pSyncMap)
			: base(pSyncMap)
		{
			m_listModified = new List<GUtPair<int,int> >();
			Reset(pSyncMap, true);
		}
		~GScConnectedSyncMap() { }
		

		public override void Reset(GScSyncBase pSyncBase, bool bCallBase)
		{
			if(bCallBase)
			{
				base.Reset(pSyncBase, false);
				_m_wTimeStampFreq[0] = GScBase.ILLEGAL_TIMESTAMP;
			}

			IsSynchronized(false);
		}

		public bool				IsSynchronized() { return m_bSynchronized; }
		public void				IsSynchronized(bool bSync) {m_bSynchronized = bSync;}

		/// <summary>
		/// Every call appends, so one ID can appear several times and in both insert and erase
		/// entries.
		/// </summary>
		public void				InsertToInsertedIDSet(int iID) { m_listModified.Add(new GUtPair<int, int>(iID, 1)); }
		public void				InsertToErasedIDSet(int iID) { m_listModified.Add(new GUtPair<int, int>(iID, 0)); }
		public List<GUtPair<int,int> >	ModifiedList() { return m_listModified; }
		//////////////////////////////////////////////////////////////////////////
		private	List<GUtPair<int,int> >	m_listModified;
		private	bool					m_bSynchronized;
		
	};
}
