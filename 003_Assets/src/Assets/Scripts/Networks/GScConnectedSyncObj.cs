/*
 * Tracks, for one connection to a sync object, a timestamp and source-list position for each of
 * the object's elements. Reset builds one _GScConnectedSyncElement per element and links the same
 * node into both a full list and the list for that element's update-frequency group, so changing a
 * node through either list changes it in both. Around these sit flags for the sending side:
 * download and upload sync levels, active-update state with its previous value, a processed flag,
 * and pending and processed flags for two streaming messages. CopyFrom carries timestamps and
 * flags over from another record node by node.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using System;



namespace GLib.Network
{
	public class _GScConnectedSyncElement
	{
		//////////////////////////////////////////////////////////////////////////
		public _GScConnectedSyncElement()
		{
			// New nodes start at ILLEGAL_TIMESTAMP and position 0 until Reset assigns the real
			// position.
			m_wCurTimeStampG		= GScBase.ILLEGAL_TIMESTAMP;
			m_iPosInSourceObjList	= 0;
		}


		//...析构什么都不需要做
		~_GScConnectedSyncElement()
		{}

		public void Assign(_GScConnectedSyncElement rhs)
		{
			m_wCurTimeStampG		= rhs.m_wCurTimeStampG;
			m_iPosInSourceObjList	= rhs.m_iPosInSourceObjList;
		}

		public ushort CurTimeStampG() { return m_wCurTimeStampG; }
		public void CurTimeStampG(ushort wTimeStamp) { m_wCurTimeStampG = wTimeStamp; }

		/// <summary>
		/// Steps the timestamp back by one, wrapping below zero to MAX_TIMESTAMP - 1; e.g. 5
		/// becomes 4 and 0 becomes 65529.
		/// </summary>
		public void	RollbackTimeStampG()
		{
			if(CurTimeStampG() > 0)
			{
				CurTimeStampG((ushort)(CurTimeStampG() - 1));
			}
			else
			{
				CurTimeStampG(GScBase.MAX_TIMESTAMP - 1);
			}
		}

		public void PosInSourceObjList(ushort iPos) { m_iPosInSourceObjList = iPos; }
		public ushort PosInSourceObjList() { return m_iPosInSourceObjList; }

		private ushort m_wCurTimeStampG;
		private ushort m_iPosInSourceObjList;

	};



	public class GScConnectedSyncObj : GScConnectedSyncBase	// 对于syncobj来说, 记录的是大家信息的数组
	{
		public GScConnectedSyncObj(GScSyncObj	pSyncObj)
			: base(pSyncObj)
		{
			_m_bProcessed			= true;
			m_fLastUpdateTime		= 0;
			m_pElementArray			= null;
			Reset(pSyncObj, true);
		}
		~GScConnectedSyncObj() {}

		public override void Reset(GScSyncBase pSyncBase, bool bCallBase)
		{
			// The group count mirrors the base timestamp array: configured frequencies plus one.
			int freqCount = pSyncBase.GetSyncSystem().GetSyncObjectUpdateFrequency().Length + 1;
			if(bCallBase)
			{
				base.Reset(pSyncBase, false);
				for(int i=0; i<freqCount; i++)
				{
					_m_wTimeStampFreq[i] = GScBase.ILLEGAL_TIMESTAMP;
				}
			}

			// Defaults give a download level of 100 and an upload level of 0.
			_m_SyncLevelDL				= (char)100;
			_m_SyncLevelUL				= (char)0;

			_m_bCanUpdateChanged		= false;
			_m_bActiveUpdate			= _m_bLastActiveUpdate = true;


			for(int i = 0; i < GScBase.TOTAL_STREAMING_MESSAGE; i++)
			{
				_m_baStreamingMessageFlag[i] = false;
				_m_baStreamingMessageHaveProceededFlag[i] = false;
			}


			// Cleared before the null check, so even a null sync base leaves an empty list.
			_m_ElementTimeStampList.Reset();
			if(pSyncBase == null)
			{
				return;
			}
			GScSyncObj	pSyncObj	= (GScSyncObj)pSyncBase;
			
			GUtStdList<GScElement> listElement = pSyncObj._SyncElementList();

			// Nodes are allocated first and then walked in element-list order, so node i matches
			// the i-th element.
			m_pElementArray = new _GScConnectedSyncElement[listElement.GetSize()];
			for(int i=0; i<listElement.GetSize();i++)
			{
				m_pElementArray[i] = new _GScConnectedSyncElement();
			}
				
			GScElement pCurElement = listElement.SeekBegin();
			
			m_FreqUpdateGroup = null;

			{
				m_FreqUpdateGroup = new GUtStdList<_GScConnectedSyncElement>[freqCount];
				for(int j=0; j<freqCount; j++)
				{
					m_FreqUpdateGroup[j] = new GUtStdList<_GScConnectedSyncElement>();
				}
			}

			pCurElement = listElement.SeekBegin();
			int iPos=0;
			_GScConnectedSyncElement _pElementNode = m_pElementArray[iPos];
			while(pCurElement!=null)
			{
				//分配whole table，每个节点对应原始的节点编号
				
				_pElementNode.PosInSourceObjList((ushort)pCurElement.GetPositionInList());

				_m_ElementTimeStampList.AddList( _pElementNode );
				
				// An out-of-range frequency ID is rewritten to 0 on the element itself and the
				// node joins group 0; e.g. with two frequencies there are groups 0 to 2, and an
				// element reporting 5 ends up in group 0.
				if(pCurElement.UpdateFrequencyID() < m_FreqUpdateGroup.Length)
				{
					m_FreqUpdateGroup[pCurElement.UpdateFrequencyID()].AddList( _pElementNode );
				}
				else
				{
					GUtDebug.Print(string.Format("element UpdateFrequencyID couldn't identify {0}",pCurElement.UpdateFrequencyID() ) );
					pCurElement.UpdateFrequencyID(0);
					m_FreqUpdateGroup[0].AddList(_pElementNode);
				}

				pCurElement = listElement.SeekNext();
				// The index advances only when another element follows, so it never passes the
				// last array slot.
				if(pCurElement!=null)
				{
					iPos++;
					_pElementNode=m_pElementArray[iPos];
				}
						
			}




		}


		public void SyncLevel(int iSyncLevelDL, int iSyncLevelUL) { _m_SyncLevelDL = (char)iSyncLevelDL; _m_SyncLevelUL = (char)iSyncLevelUL; }
		public int SyncLevelDL() { return _m_SyncLevelDL; }
		public int SyncLevelUL() { return _m_SyncLevelUL; }

		public bool CanUpdateChanged() { return _m_bCanUpdateChanged; }
		public void CanUpdateChanged(bool bCan) { _m_bCanUpdateChanged = bCan; }

		public bool IsActiveUpdate()				{ return _m_bActiveUpdate; }
		/// <summary>
		/// Stores the previous flag first, so IsLastActiveUpdate reports the value in force before
		/// the latest call.
		/// </summary>
		public void SetActiveUpdate(bool bActive)	{ _m_bLastActiveUpdate = _m_bActiveUpdate;	_m_bActiveUpdate = bActive; }
		public bool IsLastActiveUpdate()			{ return _m_bLastActiveUpdate; }

		/// <summary>
		/// Sending marks message iMsgID pending and clears its processed flag; valid IDs are 0 and
		/// 1 because both arrays hold TOTAL_STREAMING_MESSAGE entries.
		/// </summary>
		public void SendStreamingMessage(int iMsgID) { _m_baStreamingMessageFlag[iMsgID] = true; _m_baStreamingMessageHaveProceededFlag[iMsgID] = false; }
		public void CancelStreamingMessage(int iMsgID, bool bMarkProcessed) { _m_baStreamingMessageFlag[iMsgID] = false; _m_baStreamingMessageHaveProceededFlag[iMsgID] = bMarkProcessed; }
		public bool HaveStreamingMessage(int iMsgID) { return _m_baStreamingMessageFlag[iMsgID]; }
		/// <summary>
		/// Clears the processed flag only when the message is no longer pending, so a pending
		/// message keeps its state.
		/// </summary>
		public void CleanUpStreamingMessage(int iMsgId)
		{
			if(!_m_baStreamingMessageFlag[iMsgId])
			{
				_m_baStreamingMessageHaveProceededFlag[iMsgId] = false;
			}
		}
		


		public bool HaveProceededStreamingMessage(int iMsgID) { return _m_baStreamingMessageHaveProceededFlag[iMsgID]; }
		public void CancelProceededStreamingMessage(int iMsgID) {_m_baStreamingMessageHaveProceededFlag[iMsgID] = false;}

		public GUtStdList<_GScConnectedSyncElement> GetTimeStampList() {  return _m_ElementTimeStampList; }
		/// <summary>
		/// Negative indices fall back to group 0; indices past the last group are not checked.
		/// </summary>
		public GUtStdList<_GScConnectedSyncElement> GetTimeStampListByFreqGroup(int i) {  if(i<0) return m_FreqUpdateGroup[0];  return m_FreqUpdateGroup[i]; }

		
		// Rolls back all elements, because sending the update change failed
		public void UnFlushTimeStampList()
		{
			_GScConnectedSyncElement element = _m_ElementTimeStampList.SeekBegin();
			while(element!=null)
			{
					element.RollbackTimeStampG();
					element = _m_ElementTimeStampList.SeekNext();
						
	
			}
		}
		
		// Like above, but only for some elements, used to add to the waiting list
		public void RollbackElementTimeStamp(int[] vElements)
		{
			// Each value is an index into the full timestamp list, counted in list order.
			foreach(int i in vElements)
			{
					_GScConnectedSyncElement element = _m_ElementTimeStampList.PointTo(i);
					element.RollbackTimeStampG();
					
			}
		}



		public bool Processed()			{ return _m_bProcessed; }
		/// <summary>
		/// Processed() returns the raw flag: true after construction or NeedProcess, false after
		/// SetProcessed.
		/// </summary>
		public void NeedProcess()		{ _m_bProcessed = true; }
		public void SetProcessed()		{ _m_bProcessed = false; }

		


		public float LastUpdateTime()			{return m_fLastUpdateTime;}		
		public void LastUpdateTime(float val)	{ m_fLastUpdateTime = val; }


		public void CopyFrom(GScConnectedSyncObj pSource)
		{
			_GScConnectedSyncElement pTarget = _m_ElementTimeStampList.SeekBegin();
			_GScConnectedSyncElement pSour = pSource._m_ElementTimeStampList.SeekBegin();
			
			// Walks both lists in step; if the source is shorter, the remaining target nodes keep
			// their own timestamps.
			while(pTarget!=null)
			{
				if(pSour!=null)
					pTarget.Assign(pSour);
				
				pTarget = _m_ElementTimeStampList.SeekNext();
				pSour = pSource._m_ElementTimeStampList.SeekNext();
			}
			
			_m_bProcessed = pSource._m_bProcessed;
			_m_bCanUpdateChanged	= pSource._m_bCanUpdateChanged;
			_m_bActiveUpdate		= pSource._m_bActiveUpdate;
			_m_bLastActiveUpdate	= pSource._m_bLastActiveUpdate;
			
			// Only indices 0 and 1 are copied, matching TOTAL_STREAMING_MESSAGE of 2; sync levels
			// and frequency groups are not copied.
			_m_baStreamingMessageFlag[0]				= pSource._m_baStreamingMessageFlag[0];
			_m_baStreamingMessageFlag[1]				= pSource._m_baStreamingMessageFlag[1];
			_m_baStreamingMessageHaveProceededFlag[0]	= pSource._m_baStreamingMessageHaveProceededFlag[0];
			_m_baStreamingMessageHaveProceededFlag[1]	= pSource._m_baStreamingMessageHaveProceededFlag[1];
			
			m_fLastUpdateTime = pSource.m_fLastUpdateTime;
		}

	//////////////////////////////////////////////////////////////////////////

		private _GScConnectedSyncElement[] m_pElementArray;
		private  GUtStdList<_GScConnectedSyncElement>[] m_FreqUpdateGroup; 


		private	char						_m_SyncLevelDL;
		private	char						_m_SyncLevelUL;

		private	bool						_m_bProcessed;

		private	bool						_m_bCanUpdateChanged;
		private	bool						_m_bActiveUpdate;
		private	bool						_m_bLastActiveUpdate;

		/// <summary>
		/// This initializer runs before the base constructor, so the list already exists when that
		/// constructor's virtual Reset call reaches this class.
		/// </summary>
		private GUtStdList<_GScConnectedSyncElement> _m_ElementTimeStampList = new GUtStdList<_GScConnectedSyncElement>();

		private	bool[]					_m_baStreamingMessageFlag = new bool[GScBase.TOTAL_STREAMING_MESSAGE];
		private	bool[]					_m_baStreamingMessageHaveProceededFlag = new bool[GScBase.TOTAL_STREAMING_MESSAGE];

		private float					m_fLastUpdateTime;

	};

}
