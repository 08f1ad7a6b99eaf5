/*
 * Keeps the per-connection view of one sync base: a copy of its 32-bit type ID and one timestamp
 * slot per configured update frequency plus one, all starting at ILLEGAL_TIMESTAMP. Construction
 * increments the sync system's connected count, and the finalizer decrements it only when that
 * increment happened. Subclasses override Reset to rebuild their own state on top of this one.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using System;

/************************************************************************/
/* SyncMap 可以有多种Typeid，目前有3种，分别是玩家、阵营和全局
 * 为了便于统一管理，所有的SyncOb的syncbaseid的最高位置0
 * 物体类型为    1 玩家
 *				2 阵营
 *				3 全局*/
/************************************************************************/
namespace GLib.Network
{
	public class GScConnectedSyncBase
	{
		internal GScConnectedSyncBase(GScSyncBase pSyncBase)
		{
			_m_pSyncBase = pSyncBase;
			_m_wTimeStampFreq = null;
			m_bManagedCount = false;
			if(pSyncBase == null)
			{
				GUtDebug.Print("GScConnectedSyncBase::~GScConnectedSyncBase() error!", "pSyncBase is NULL !!");
			}
		
	
			// Reset is virtual, so for a GScConnectedSyncMap or GScConnectedSyncObj this runs the
			// subclass override with bCallBase false; those constructors call Reset again with
			// true to reach the base version.
			Reset(pSyncBase, false);
			if(pSyncBase.GetSyncSystem() != null)
			{
				pSyncBase.GetSyncSystem().IncConnectedSyncBaseCount();
				m_bManagedCount = true;
			}
		}
		
		~GScConnectedSyncBase()
		{
			if( m_bManagedCount && _m_pSyncBase.GetSyncSystem() != null)
			{
				_m_pSyncBase.GetSyncSystem().DescConnectedSyncBaseCount();
			}
		}
		
		
		public GScSyncBase	GetSyncBase()	{ return _m_pSyncBase; }
		
		
		public virtual void		Reset(GScSyncBase pSyncBase, bool bCallBase)
		{
			m_iSyncTypeID = 0;
			if(pSyncBase != null)
			{
				m_iSyncTypeID = pSyncBase.SyncTypeID();
			}
			_m_pSyncBase = pSyncBase;

			// One slot per configured frequency plus one; e.g. three frequencies give four slots,
			// indexed 0 to 3.
			int freqCount = pSyncBase.GetSyncSystem().GetSyncObjectUpdateFrequency().Length + 1;
			_m_wTimeStampFreq = new ushort[freqCount];
			for(int i=0; i<freqCount; i++)
			{
				_m_wTimeStampFreq[i] = GScBase.ILLEGAL_TIMESTAMP;
			}
		}


		public int	SyncTypeID()					{ return m_iSyncTypeID; }
		
		/// <summary>
		/// Returns ILLEGAL_TIMESTAMP before the array exists; iFreqID itself is not range-checked.
		/// </summary>
		public ushort GetTimeStampG(int iFreqID)	{ if(_m_wTimeStampFreq==null){return  GScBase.ILLEGAL_TIMESTAMP;} else return _m_wTimeStampFreq[iFreqID];}

		public void SetTimeStampG(ushort wTimeStamp, int iFreqID) {_m_wTimeStampFreq[iFreqID] = wTimeStamp;}

		public bool 		WriteIDToStream(GUtMemoryStream pStream)			{
			return pStream.Write( m_iSyncTypeID, GScBase.MAX_SYNCBASE_SYNCTYPEID_LEN);}
		
		public static int	ReadIDFromStream(GUtMemoryStream pStream)
		{
			int iValue = 0;
			// A failed read is only logged; the method still returns iValue, which starts at 0.
			bool res = pStream.Read(ref iValue, GScBase.MAX_SYNCBASE_SYNCTYPEID_LEN);
			if(!res)
			{
				GUtDebug.Print("GScConnectedSyncBase::ReadIDFromStream", "fail");
			}
			return iValue;
		}
		
		public string DumpTypeID()
		{
			// Splits the ID into its top 8-bit type and low 24-bit ID; e.g. 0x01000005 dumps as
			// "1,5".
			string stringTmp = string.Format("{0},{1}", GScBase.GetSyncType(m_iSyncTypeID), GScBase.GetSyncID(m_iSyncTypeID));
			return stringTmp;
		}

		
		//////////////////////////////////////////////////////////////////////////

		private int					m_iSyncTypeID;

		internal ushort[]			_m_wTimeStampFreq;
		private	bool					m_bManagedCount;
		private GScSyncBase		_m_pSyncBase;
	}
	
}
