namespace GLib.Network
{
	using System.Collections.Generic;


	/// Base class which encapsulates routines to handle 
	/// custom sync messages
	public abstract class GScMsgT : GDsStreamMsg
	{
		/// <summary>
		/// iBytes sizes the stream and sets the width of each slot's length field. Sender and
		/// receiver must be built with the same value.
		/// </summary>
		public GScMsgT(
				int iBytes,
				int iMsgType,
				int iMsgID
				) : base(iBytes, iMsgType, iMsgID)
		{
			m_iBufBitLen = (int)GUtStream.CountBitLen((uint)iBytes);
			m_bFinish = false;
			m_iCheckBufferFailCount = 0;

			m_pSyncBaseMap = null;
			m_pSyncBaseVector = null;
		}

		/// <summary>
		/// Static, so tNow and every connection's LastUpdateTime come from one clock across all
		/// message instances.
		/// </summary>
		private static GUtTimer sm_Timer = new GUtTimer();

		~GScMsgT()
		{
		}

		// Attach a map of connected sync objs 
		public void AttachConedSyncObjMap(
				Dictionary<int, GScConnectedSyncBase> pConedSyncObjMap)
		{
			m_pSyncBaseMap = pConedSyncObjMap;
		}

		// Detach a map of connected sync objs 
		public void DetachConedSyncObjMap()
		{
			m_pSyncBaseMap = null;
		}

		// Attach a vector of connected sync objs 
		public void AttachConedSyncObjVector(
				List<GScConnectedSyncBase> pConedSyncObjVector)
		{
			m_pSyncBaseVector = pConedSyncObjVector;
		}

		// Detach a vector of connected sync objs 
		public void DetachConedSyncObjVector()
		{
			m_pSyncBaseVector = null;
		}

		// Set finished
		public void SetFinish(bool bFinish)
		{
			m_bFinish = bFinish;
		}

		// Get finished
		public bool GetFinish()
		{
			return m_bFinish;
		}

		// Clear stream
		public void ClearSendStream()
		{
			_GetSendStream().Reset();
		}

		// Return Msg buffer size
		public int MsgBufLen()
		{
			return m_iBufBitLen;
		}

		public abstract int MsgNumber();
		protected abstract bool _CheckBuffer(
				GUtMemoryStream pStream, 
				GScSyncObj pSyncObj
				);
		protected abstract bool _SerializeTo(
				GUtMemoryStream pStream,
				GScConnectedSyncObj pConedSyncObj,
				GScSyncObj pSyncObj,
				GScSyncStub pSyncStub
				);
		protected abstract bool _SerializeFrom(
				GUtMemoryStream pStream,
				GScSyncStub pSyncStub,
				GScSyncSystem pSyncSystem
				);
		protected abstract void _UndoSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncSystem pSyncSystem
				);

		private static float _GetSecondsNow()
		{
			return sm_Timer.Seconds();
		}

		// Serialize msg to send
		public virtual bool Serialize(GScSyncStub pSyncStub)
		{
			GUtMemoryStream pStream = _GetSendStream();

			/*----------------------------*
			 *    Msg Head
			 *    uint Msg_Slots
			 *      
			 *      Msg_Slot / Msg_Slot / Msg_Slot / ....
			 *       
			 **---------------------------*/

			// Msg Head
			//
			int iSize = 0;

			// Top position of writing msg
			int iPosLastWrite = (int)pStream.GetPosBit();
			// Position of written msg start position
			int iPosEveerMsgStart = 0;

			// Layout is an 8-bit slot count, then per slot a MsgBufLen-bit length and the body.
			// The count is back-patched once the slots are written.
			bool bMsgWroteSuccess = true;

			// Reserve Head
			pStream.Write((uint)iSize, 8);

			// Get time
			float tNow = _GetSecondsNow();

			GScSyncSystem pSyncSystem = pSyncStub.GetSyncSystem();
			// A limit of 0 turns off both the count limit and the recent-update filter in
			// _DoSerialize.
			int iUpdateCountLimit = pSyncSystem.DispatchUpdateCount();
			float fUpdatetimeRange = pSyncSystem.DispatchUpdateTime();

			// Msg vector
			if (m_pSyncBaseVector != null) {

				int iCountSyncBase = m_pSyncBaseVector.Count;
				int iObjIndex = 0;

				for (;
						iObjIndex < iCountSyncBase;
						iObjIndex++) {

					GScConnectedSyncObj pConedSyncObj = 
						(GScConnectedSyncObj)m_pSyncBaseVector[iObjIndex];

					// Serialize
					if (!_DoSerialize(
								pConedSyncObj,
								pStream,
								pSyncStub,
								ref iSize,
								ref bMsgWroteSuccess,
								ref iPosEveerMsgStart,
								iUpdateCountLimit,
								fUpdatetimeRange,
								tNow)) {

						break;

					}

					if (!bMsgWroteSuccess) {
						break;
					}

				}

				// Finish serialize
				if (iObjIndex == iCountSyncBase &&
						bMsgWroteSuccess) {
					// Finish is set only if every object was visited and the last slot wrote
					// cleanly. An early stop leaves it unset unless _DoSerialize set it on the
					// count limit.
					SetFinish(true);
				}

			} else {

				// Msg Map
				int iObjIndex = 0;

				// Precondition: a vector or a map must be attached, since with neither this
				// throws. Iterating a copy lets the map change while objects are serialized.
				GScConnectedSyncBase[] vConedSyncObjBuf = new GScConnectedSyncBase[m_pSyncBaseMap.Count];
				m_pSyncBaseMap.Values.CopyTo(vConedSyncObjBuf, 0);

				foreach (GScConnectedSyncBase pConedSyncObj in vConedSyncObjBuf) {

					// Serialize
					if (!_DoSerialize(
								(GScConnectedSyncObj)pConedSyncObj, 
								pStream,
								pSyncStub,
								ref iSize,
								ref bMsgWroteSuccess,
								ref iPosEveerMsgStart,
								iUpdateCountLimit,
								fUpdatetimeRange,
								tNow)) {

						break;

					}

					if (!bMsgWroteSuccess) {
						break;
					}

					// Counts only objects handled without a break, for the finish check below.
					iObjIndex++;

				}

				// Finish serialize
				if (iObjIndex == m_pSyncBaseMap.Count &&
						bMsgWroteSuccess) {
					SetFinish(true);
				}

			}

			// No slot was written, so rewind over the reserved head and report nothing to send.
			if (iSize == 0) {

				// Seek to pos-last-write
				pStream.Seek(iPosLastWrite, true);

				SetFinish(true);
				return false;
			}

			if (!bMsgWroteSuccess) {
				// Drops the partial slot of the object whose write hit a stream error.
				pStream.Seek(iPosEveerMsgStart, true);
			}

			// Store messge slot count
			int iCurPos = (int)pStream.GetPosBit();

			// Seek to pos-do_serialize + sizeof(Msg_Head)
			pStream.Seek(iPosLastWrite, false) ;

			// Back-patches the slot count into the 8 bits reserved at the start.
			pStream.Write((uint)iSize, 8);

			// Return to writing position
			pStream.Seek(iCurPos, true) ;

			return true;
		}

		// Unserialize received msg
		public virtual void UnSerialize(GDsStub pStub, GScSyncSystem pSyncSystem)
		{
			GUtMemoryStream pStream = _GetRecvStream();

			// An empty receive stream holds no head to read.
			if (pStream.AllocSize() == 0) {
				return;
			}

			// Number of all messages
			uint iSize = 0;

			// Read Count of all messages
			bool bSuccess = pStream.Read(ref iSize, 8);

			// Find the corresponding stub
			GScSyncStub pSyncStub = pSyncSystem.FindConnectedSyncStub(
					new GDsStubTypeID(pStub.StubType(), pStub.StubID()));

			if (!bSuccess || pSyncStub == null) {
				GUtDebug.Print(
						"GScMsgT<CUSTOM_MSG, iMsgID>.UnSerialize() error!",
						string.Format(
							"Can't find the corresponding SyncStub(type:{0},id:{1})",
							pStub.StubType(),
							pStub.StubID()));

				return;
			}

			for (int i = 0; i < iSize; i++) {

				int iPosEveryMsgStart = (int)pStream.GetPosBit();

				// Body
				uint iSizeMsg = 0;

				bSuccess = pStream.Read(ref iSizeMsg, MsgBufLen());

				// Turns the slot length into an absolute end position, because the length counts
				// from before its own field. Example: a slot at bit 8 with length 500 ends at bit
				// 508.
				iSizeMsg += (uint)iPosEveryMsgStart;

				// After a successful read the reader must have consumed exactly the slot. Only a
				// failed slot is skipped by seeking.
				if (!_SerializeFrom(pStream, pSyncStub, pSyncSystem)) {

					// Seek to stub-end, read as many as stub can Serialize
					pStream.Seek((int)iSizeMsg, false);

				}

			}

		}

		// Undo Serialize if this message is not appended to an outer envelope message
		public virtual void UndoSerializeTo()
		{
			int iMsgId = this.MsgNumber();
			int iUndoCount = 0;

			if (m_pSyncBaseVector != null) {

				for (int i = 0, sz = m_pSyncBaseVector.Count; i < sz; i++) {

					GScConnectedSyncObj pConedSyncObj =
						(GScConnectedSyncObj)m_pSyncBaseVector[i];

					if (!pConedSyncObj.HaveProceededStreamingMessage(iMsgId)) {
						continue;
					}

					// Undo Serialize to this
					this._UndoSerializeTo(pConedSyncObj, null);
					iUndoCount++;
				}

			} else {

				foreach (GScConnectedSyncBase pConedSyncBase in m_pSyncBaseMap.Values) {

					GScConnectedSyncObj pConedSyncObj =
						(GScConnectedSyncObj)pConedSyncBase;

					if (!pConedSyncObj.HaveProceededStreamingMessage(iMsgId)) {
						continue;
					}

					// Undo Serialize to this
					this._UndoSerializeTo(pConedSyncObj, null);
					iUndoCount++;
				}

			}

			GUtDebug.Print(
					"GScMsgT<CUSTOM_MSG, iMsgID>.UndoSerializeTo() warning!",
					string.Format(
						"Undo serialize( Undo Objects: {0})",
						iUndoCount
						));
		}

		// Serialize one time to undo stat
		public virtual void ResetProceededMsg()
		{
			if (m_pSyncBaseVector != null) {

				for (int i = 0, sz = m_pSyncBaseVector.Count; i < sz; i++) {
					GScConnectedSyncObj pConedSyncObj =
						(GScConnectedSyncObj)m_pSyncBaseVector[i];
					pConedSyncObj.CancelProceededStreamingMessage(this.MsgNumber());
				}

			} else {

				foreach (GScConnectedSyncBase pConedSyncBase in m_pSyncBaseMap.Values) {

					GScConnectedSyncObj pConedSyncObj =
						(GScConnectedSyncObj)pConedSyncBase;

					pConedSyncObj.CancelProceededStreamingMessage(
							this.MsgNumber());
				}

			}

		}

		// Serialize one time to undo stat
		public virtual void CleanUpSendingMessage(int iMsgId)
		{
			if (m_pSyncBaseVector != null) {
				for (int i = 0, sz = m_pSyncBaseVector.Count; i < sz; i++) {

					GScConnectedSyncObj pConedSyncObj =
						(GScConnectedSyncObj)m_pSyncBaseVector[i];
					pConedSyncObj.CleanUpStreamingMessage(iMsgId);

				}

			} else {

				foreach (GScConnectedSyncBase pConedSyncBase in m_pSyncBaseMap.Values) {

					GScConnectedSyncObj pConedSyncObj =
						(GScConnectedSyncObj)pConedSyncBase;

					pConedSyncObj.CleanUpStreamingMessage(iMsgId);
				}

			}

		}

		// do serialize
		private bool _DoSerialize(
				GScConnectedSyncObj pConedSyncObj,
				GUtMemoryStream pStream,
				GScSyncStub pSyncStub,
				ref int iSize,
				ref bool bMsgWroteSuccess,
				// Position of written msg start position
				ref int iPosEveerMsgStart,
				int iUpdateCountLimit,
				float fUpdatetimeRange,
				float tNow
				)
		{
			// Hard cap of 60 slots per message, within the 8-bit count. Returning false ends the
			// pass without finishing.
			if (iSize == 60) {

				/// Obj2Stream exceeded

				return false;
			}

			if (iUpdateCountLimit != 0) {
				
				// Obj time stamp
				float fObjUpdateTimeStamp = pConedSyncObj.LastUpdateTime();

				// Limits
				if (iSize > iUpdateCountLimit) {
					SetFinish(true);
					return false;
				}

				// Filter
				if (tNow - fObjUpdateTimeStamp > 0 &&
						tNow - fObjUpdateTimeStamp < fUpdatetimeRange) {
					return true;
				}

			}

			// Start each msg
			bMsgWroteSuccess = true;
			// Reset per object so a failure rewinds only this object's partial slot.
			iPosEveerMsgStart = (int)pStream.GetPosBit();

			// Preprocess
			if (!this._PreProcessBeforeSerializeTo(
						pConedSyncObj, pSyncStub)) {
				return true;
			}

			// Get SyncObj
			GScSyncObj pSyncObj = (GScSyncObj)pConedSyncObj.GetSyncBase();
			if (pSyncObj == null) {
				// A connection whose object is gone drops this streaming message and is skipped.
				pConedSyncObj.CancelStreamingMessage(
						this.MsgNumber(), 
						false);
				return true;
			}

			// Prepare ...
			if (!this._ProcessBeforeSerializeTo(
						pConedSyncObj, pSyncStub, pSyncObj ) ) {
				return true;
			}

			// Check buffer
			if (!this._CheckBuffer(pStream, pSyncObj)) {

				GUtDebug.Print(
						"GScMsgT<iMaxSize>.Serialize",
						string.Format(
							"Check Buffer Error, dest stub {0}:{1}",
							pSyncStub.StubTypeID().GetStubType(),
							pSyncStub.StubTypeID().GetStubID()
							)
						);
				m_iCheckBufferFailCount++;

				// Out of room, so the pass ends unfinished and the remaining objects go into a
				// later message.
				return false;
			}

			// Skip head
			int iCurPos = (int)pStream.GetPosBit();
			int iBodySize = 0;
			// Placeholder length, patched below once the body size is known.
			pStream.Write((uint)iBodySize, MsgBufLen()); 

			// Serialize
			bool bObjDirtySuccess
				= this._SerializeTo(
						pStream, 
						pConedSyncObj, 
						pSyncObj, 
						pSyncStub);

			if (pStream.GetLastError(true) !=
					GUtStream.STREAM_OK) {
				bMsgWroteSuccess = false;
			} else {
				bMsgWroteSuccess = true;
			}

			// If msg do serialize ok
			if (bObjDirtySuccess && bMsgWroteSuccess) {
				int iCurPos2 = (int)pStream.GetPosBit();

				// Store message length
				pStream.Seek(iCurPos, false);

				// Write to total message body size
				pStream.Write((uint)(iCurPos2 - iCurPos), MsgBufLen());

				// Return to writing position
				pStream.Seek(iCurPos2, true) ;

				// Only written slots are counted and stamped, so failed objects are not held back
				// by the time filter.
				iSize++;

				// Streaming message
				pConedSyncObj.LastUpdateTime(tNow);

			} else {
				
				// Seek to pos
				pStream.Seek(iCurPos, true);

				// Rewinds over the placeholder. A stream error additionally makes Serialize stop
				// and drop this slot.
				return true;

			}

			return true;
		}

		private GUtMemoryStream _GetSendStream()
		{
			return this.GetSendStream();
		}

		private GUtMemoryStream _GetRecvStream()
		{
			return this.GetRecvStream();
		}

		// Pre process connected synobj before message serialize
		//   so we don't have to specify parameters like:
		//     include owner objects, include all objects...
		//   because you can diside these from obj's connection info
		protected virtual bool _PreProcessBeforeSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncStub pSyncStub
				)
		{
			// Empty virtual
			return true;
		}

		// Pre process before message serialize
		protected virtual bool _ProcessBeforeSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncStub pSyncStub,
				GScSyncObj pSyncObj
				)
		{
			// Empty virtual
			return true;
		}

		// Member variants
		//---Map version
		private Dictionary<int, GScConnectedSyncBase> m_pSyncBaseMap;

		//---Vector version
		private List<GScConnectedSyncBase> m_pSyncBaseVector;

		// Msg Body Size
		private int m_iBufBitLen;

		// Serialize finish flag
		private bool m_bFinish;

		// Times of check buffer fail can happen in a serializing process
		private int m_iCheckBufferFailCount;
	}

}
