namespace GLib.Network
{
	// Msg update changed
	// Updating changed elements and decoding received message
	public class GScMsgUpdateChanged : GScMsgT
	{
		/// <summary>
		/// Buffer of 16384 bytes for type 118, ID 4.
		/// </summary>
		public GScMsgUpdateChanged(
				) : base(16384, 
				118, 
				4)
		{
			m_iSyncFreqID = 0;
		}
		
		~GScMsgUpdateChanged()
		{
		}

		public override GDsSerializable MakeNew()
		{
			/// Ugly but effective
			return new GScMsgUpdateChanged();
		}

		/// <summary>
		/// m_bGuaranteed is a public field that stays false unless a caller sets it.
		/// </summary>
		public bool IsGuaranteed()
		{
			return m_bGuaranteed;
		}

		/// Append data to this msg
		public void AppendSendingBuff(GUtMemoryStream pStream)
		{
			GUtMemoryStream pSendStream = GetSendStream();

			pSendStream.Write(pStream, -1, false);
		}

		// Msg id( pseudo-virtual  )
		public override int MsgNumber()
		{
			// Must differ from GScMsgFirstTimeUpdateAll's 0, since connections track streaming
			// messages by this number.
			return 1; // = UPDATE_SYNC_CLAUSE
		}

		// Check if can update changed clause
		public bool CheckCanUpdate()
		{
			return m_bCheckCanUpdate;
		}

		// Check if can update changed clause
		public void CheckCanUpdate(bool b)
		{
			m_bCheckCanUpdate = b;
		}

		public int SyncFreqID()
		{
			return m_iSyncFreqID;
		}

		public void SyncFreqID(int iFreqID)
		{
			m_iSyncFreqID = iFreqID;
		}

		// Serialize To start
		protected override bool _ProcessBeforeSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncStub pSyncStub,
				GScSyncObj pSyncObj
				)
		{
			// Skip this obj if disable streaming msg
			if (!pSyncObj._GetInnerCanUpdateChanged() ) {
				return false;
			}

			bool bCanUpdateChanged = pSyncObj.CanUpdateChanged(pSyncStub);

			if (!bCanUpdateChanged) {
				// When updating becomes disallowed, one pass still continues with the active flag
				// cleared. Once it is cleared, later passes stop here.
				if (bCanUpdateChanged == pConedSyncObj.IsActiveUpdate()) {
					return false;
				}
				pConedSyncObj.SetActiveUpdate(false);
			} else {
				if (bCanUpdateChanged != pConedSyncObj.IsActiveUpdate()) {
					pConedSyncObj.SetActiveUpdate(true);
				}
			}

			// Version control
			if (pConedSyncObj.IsActiveUpdate() ==
					pConedSyncObj.IsLastActiveUpdate() &&
					
					this.IsGuaranteed() && 
					
					pSyncObj.TimeStamp(m_iSyncFreqID) ==
					pConedSyncObj.GetTimeStampG(m_iSyncFreqID)) {
				/// No change
				return false;
			}
			
			// Stays false until GScMsgFirstTimeUpdateAll has serialized the full state, and again
			// after that message's undo.
			if (!pConedSyncObj.CanUpdateChanged()) {
				return false;
			}

			// Successfull
			return true;
		}

		// Check buffer size
		protected override bool _CheckBuffer(
				GUtMemoryStream pStream,
				GScSyncObj pSyncObj
				)
		{
			// Calculate max-element-size of syncobj which is prepared to send
			int iElementsMaxBits = pSyncObj.GetAllElementsMaxBits();

			// Used bits
			int iCurUseBits = (int)pStream.GetPosBit();

			// Write no guranteed data
			if (!m_bGuaranteed &&
					iCurUseBits > 10400) {
				// Non-guaranteed data stops once 10400 bits, i.e. 1300 bytes, of the buffer are
				// used.
				return false;
			}

			// Length of tcp pkg
			int iMemBuffSize = (int)pStream.AllocSize() * 8;
			

			// end bits of this allocated buffer
			int iElementsEndPos = iMemBuffSize - iCurUseBits;

			// Reserve some bits 
			int iReserveBits = 16384;

			// Not  enough space, can break this obj 
			if (iElementsEndPos - iReserveBits < iElementsMaxBits)
			{
				// Example: 16384 bytes is 131072 bits. At 100000 used, 31072 remain; minus the
				// 16384 reserved, 14688 bits are left for the object.
				return false;
			}

			return true;
		}

		// Serialize to stream
		protected override bool _SerializeTo(
				GUtMemoryStream pStream,
				GScConnectedSyncObj pConedSyncObj,
				GScSyncObj pSyncObj,
				GScSyncStub pSyncStub
				)
		{
			bool bSuccess = true;

			// Reset per object so a rollback touches only this object's elements.
			m_vChangeLog = null;

			// Write corresponding SyncObj'c ID
			pConedSyncObj.WriteIDToStream(pStream);

			// Do dirty serialize
			bool bForceUpdateAll 
				= (pSyncObj.ConnectSyncStubTypeID() != 
						pSyncStub.StubTypeID());
			
			if (!pSyncObj.WriteContentToStream(
						pStream,
						pConedSyncObj,
						false,
						bForceUpdateAll,
						m_bGuaranteed,
						false,
						pSyncStub.StubTypeID(),
						ref m_vChangeLog,
						m_iSyncFreqID)) {
				
				// A false result makes _DoSerialize rewind the slot, but the rollback check below
				// still runs.
				bSuccess = false;
			}

			/// Check rollback
			if (pStream.GetLastError(false) !=
					GUtStream.STREAM_OK) {

				// Rollback
				pConedSyncObj.RollbackElementTimeStamp(m_vChangeLog);
			} else {
				// Update sync version
				if (m_bGuaranteed) {
					// The sent version is recorded only when the stream is clean. This lets the
					// version check skip the object until it changes.
					pConedSyncObj.SetTimeStampG(
							pSyncObj.TimeStamp(m_iSyncFreqID), m_iSyncFreqID);
				}
			}
			
			return bSuccess;
		}
		
		// Unserialize from stream 
		protected override bool _SerializeFrom(
				GUtMemoryStream pStream,
				GScSyncStub pSyncStub,
				GScSyncSystem pSyncSystem
				)
		{
			// Sync type id
			int iSyncTypeID = GScConnectedSyncBase.ReadIDFromStream(pStream);

			// Find SyncObj receiver
			GScSyncObj pSyncObj = (GScSyncObj)pSyncSystem.FindSyncBase(
					iSyncTypeID, 1 /* PROXY_OR_OWNER */);
			// Returning false makes GScMsgT.UnSerialize skip to the end of the slot.
			if (pSyncObj == null) {
				// Couldn't find this SyncObj
				return false;
			}

			GDsStubTypeID pSyncStubTypeID = pSyncStub.StubTypeID();

			// Get connected SyncObj
			GScConnectedSyncObj pConedSyncObj = (GScConnectedSyncObj)
				pSyncStub.FindConnectedSyncBase(pSyncObj);

			if (pConedSyncObj == null) {
				return false;
			}

			bool bIsForceUpdateAll;
			if (pSyncObj.ConnectSyncStubTypeID() == 
					pSyncStubTypeID) {
				bIsForceUpdateAll = true;
			} else {
				bIsForceUpdateAll = false;
			}

			// A forced full update from the stub the object connects through is dropped unless the
			// object is connected to that stub.
			if (bIsForceUpdateAll &&
					!pSyncObj.IsConnected(pSyncStubTypeID)) {
				/// For full-update update msg
				return false;
			}

			// Do dirty unserialize ...
			if (!pSyncObj.ReadContentFromStream(
						pStream,
						pConedSyncObj,	// Convenient to know which message from source stub
						false,
						bIsForceUpdateAll,
						pSyncStub.StubTypeID()
						)) {
				return false;
			}

			// Flush changed lists
			// Notify listeners
			pSyncObj._FlushChangedLists();
		
			// Listeners are notified only after a successful read.
			return true;
		}

		// Serialize msgs to send to another stub to unsend
		protected override void _UndoSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncSystem pSyncSystem
				)
		{
			GUtDebug.Print(
					"GScMsgUpdateChanged::_UndoSerializeTo()",
					" SendMsg fail, undo this message !!");

			int iMsgId = MsgNumber();

			if (pConedSyncObj.HaveProceededStreamingMessage(iMsgId)) {

				pConedSyncObj.UnFlushTimeStampList();

				// Only guaranteed messages step the sent stamp back so the version check sends
				// again. A stamp of 0 wraps to 65535 through the ushort cast.
				if (m_bGuaranteed) {
					// To resend immediately !
					// since some other "content" may changed between
					// this last-serialize and now, to broadcast new
					// changingk too !
					pConedSyncObj.SetTimeStampG(
							(ushort)(pConedSyncObj.GetTimeStampG(m_iSyncFreqID) - 1),
							m_iSyncFreqID);
				}
			}
		}

		// Vars
		public bool m_bGuaranteed;

		// For no-guaranteed msg only:
		//   set TRUE if you always want all the changed messages to be sent.
		//   set FALSE if you can skip serilizing to improve performance.
		public bool m_bCheckCanUpdate;
		// Freq ID
		public int m_iSyncFreqID;
		// Changed elments in unguaranteed syncobj msg
		// Store elements which index of TimeStamp will be
		// changed if sent ok.
		// Or use "Rollback" if serialize fail
		public int[] m_vChangeLog;
	}
}
