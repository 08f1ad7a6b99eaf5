namespace GLib.Network
{
	
	/***
	 *  Msg First time update all to a connected sync obj
	 *
	 *  After msg connect, a obj will accept a
	 *  "First update all" msg
	 *
	 *
	 *  Attention:
	 *		Don't use this if your element's change rate is high !
	 *		Or it'll be wasting bandwidth !
	 *
	 ***/
	public class GScMsgFirstTimeUpdateAll : GScMsgT
	{
		/// <summary>
		/// Buffer of 30000 bytes for type 118, ID 3. The base class derives the width of each
		/// slot's length field from this size.
		/// </summary>
		public GScMsgFirstTimeUpdateAll() : base(30000, 118, 3)
		{
			Compress(true);
		}

		~GScMsgFirstTimeUpdateAll()
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new GScMsgFirstTimeUpdateAll();
		}

		// Msg id( pseudo-virtual  )
		public override int MsgNumber()
		{
			// Must match the literal 0 passed to CancelStreamingMessage and SendStreamingMessage
			// below.
			return 0; // = MSG_FIRSTTIME_UPDATEALL
		}
		
		// Serialize To start ph
		protected override bool _PreProcessBeforeSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncStub pSyncStub
				)
		{
			// Won't detect chang or can update
			return pConedSyncObj.HaveStreamingMessage(this.MsgNumber());
		}
		
		// Serialize To start
		protected override bool _ProcessBeforeSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncStub pSyncStub,
				GScSyncObj pSyncObj
				)
		{
			// Skip this obj if disable streaming msg
			if (!pSyncObj._GetInnerCanUpdateChanged()) {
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

			// Length of tcp pkg
			int iMemBuffSize = (int)pStream.AllocSize() * 8;

			// Used bits
			int iCurUseBits = (int)pStream.GetPosBit();

			// end bits of this allocated buffer
			int iElementsEndPos = iMemBuffSize - iCurUseBits;

			// Reserve some bits 
			int iReserveBits = 16384;

			// Has enough space
			if (iElementsEndPos - iReserveBits < iElementsMaxBits) {
				// Example with 30000 bytes allocated, which is 240000 bits. At 200000 bits used,
				// 40000 remain; minus the 16384 reserved, 23616 are left. An object needing 30000
				// bits is refused and the pass ends.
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
			// Write corresponding SyncObj'c ID
			pConedSyncObj.WriteIDToStream(pStream);

			// Update all( Any will be updated ! )
			bool bWriteAllReady = true;

			// Dirty has content
			bool bDirtyHasContentAfterReserved = true;
				
			// Always true. _SerializeFrom reads this flag back before the content, so both sides
			// must stay in step.
			pStream.Write(bDirtyHasContentAfterReserved);

			// Write all
			int[] vChangeLog = null;
			if (!pSyncObj.WriteContentToStream(
					pStream,
					pConedSyncObj,
					bDirtyHasContentAfterReserved,
					bWriteAllReady,
					true,
					false,
					pSyncStub.StubTypeID(),
					ref vChangeLog,
					-1))
			{
				// A false return with no stream error still counts as written. Only a stream error
				// drops the slot.
				if (pStream.GetLastError(false) !=
						GUtStream.STREAM_OK) {

					/// Important: trap point !
					GUtDebug.Print(
							"GScMsgFirstTimeUpdateAll._SerializeTo() error!",
							"_SerializeTo() fail !!");
					return false;
				}
			}

			// Cancel
			pConedSyncObj.CancelStreamingMessage(0, true);

			// GScMsgUpdateChanged skips a connection until this is set, so incremental updates
			// start only after the full update is serialized.
			pConedSyncObj.CanUpdateChanged(true);

			if (pSyncObj.FirstTimeCompeleSync()) {
				// Records the frequency-0 stamp as sent. The guaranteed version check in
				// GScMsgUpdateChanged then sees no change until the object changes again.
				pConedSyncObj.SetTimeStampG(pSyncObj.TimeStamp(0), 0);
			}

			return true;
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

			if (pSyncObj == null) {
			
				/// Trap point
				GUtDebug.Print(
						"GScMsgFirstTimeUpdateAll._SerializeFrom() error!",
						string.Format(
							"SyncObj {0} not found",
							iSyncTypeID
							));
				
				// Returning false makes GScMsgT.UnSerialize skip to the end of this slot.
				return false;
			}

			// Connected sync obj
			GScConnectedSyncObj pConedSyncObj = (GScConnectedSyncObj)
				pSyncStub.FindConnectedSyncBase(pSyncObj);

			if (pConedSyncObj == null) {
				return false;
			}

			// Can't be update all to a owner procy !
			if (pSyncObj.SyncRole() ==
					0 /* SYNC_ROLE_OWNER */) {

				/// Trap point
				GUtDebug.Print(
						"GScMsgFirstTimeUpdateAll._SerializeFrom() error!",
						"Can't update all to a owner SyncObj! Ignore this message !"
						);

				// Only a proxy accepts a full update. An owner's state is not overwritten by this
				// message.
				return false;
			}

			// Connection mode
			if (pSyncObj.ConnectionState() !=
					2 /* CON_STATE_CONNECTING */) {

				/// Trap point
				GUtDebug.Print(
						"GScMsgFirstTimeUpdateAll._SerializeFrom() error!",
						string.Format(
							"receive first all data but Obj's connection mode != GScSyncObj.CON_STATE_CONNECTING !\n(CurMode:{0}) Object ID({1}/{2}), remote ID({3}:{4})",
							pSyncObj.ConnectionState(),
							pSyncObj.SyncType(),
							pSyncObj.SyncID(),
							pSyncStub.StubType(),
							pSyncStub.StubID()
							));

				return false;
			}

			// Only the stub the object is connecting through may deliver its first full state.
			if (pSyncObj.ConnectSyncStubTypeID() !=
					pSyncStub.StubTypeID()) {

				/// Trap point
				GUtDebug.Print(
						"GScMsgFirstTimeUpdateAll._SerializeFrom() error!",
						string.Format(
							"SyncStub inconsistence! connected sync stub(type:{0}, id:{1}) vs received sync stub(type:{2}, id:{3})",
							pSyncObj.ConnectSyncStubTypeID().GetStubType(),
							pSyncObj.ConnectSyncStubTypeID().GetStubID(),
							pSyncStub.StubTypeID().GetStubType(),
							pSyncStub.StubTypeID().GetStubID()
							)
						);

				return false;
			}

			// Update ConedSyncObj's sync level
			pConedSyncObj.SyncLevel(
					pSyncObj.ConnectSyncLevelDL(),
					pSyncObj.ConnectSyncLevelUL());

			// Update all
			bool bForceUpdateAll = true;

			// Dirty has content
			bool bReadAllReady = true;
			// The sender's flag overwrites the initial value here.
			pStream.Read(ref bReadAllReady);

			// Do unserialize
			if (!pSyncObj.ReadContentFromStream(
						pStream,
						pConedSyncObj,
						bReadAllReady,
						bForceUpdateAll,
						pSyncStub.StubTypeID())) {
				return false;
			}

			// Switch connection state
			pSyncObj._ConnectionState(3 /* CON_STATE_CONNECTED */);

			// Reached only after a successful read, which also moved the state to connected. Any
			// earlier failure leaves the object connecting.
			pConedSyncObj.CanUpdateChanged(true);

			// Notify
			pSyncObj.OnConnected();

			return true;
		}

		// Full update msgs from serialize to send 
		// to another stub to unsend
		protected override void _UndoSerializeTo(
				GScConnectedSyncObj pConedSyncObj,
				GScSyncSystem pSyncSystem
				)
		{
			GUtDebug.Print(
					"GScMsgFirstTimeUpdateAll::_UndoSerializeTo()",
					string.Format(
						"SyncTypeID: {0}", pConedSyncObj.SyncTypeID()));

			if (pConedSyncObj.HaveProceededStreamingMessage(this.MsgNumber())) {
				// Re-arms message 0 so the full update is serialized again. Incremental updates
				// are paused below until that happens.
				pConedSyncObj.SendStreamingMessage(0);

				// To resend immediately !
				// since some other "content" may changed between
				// this last-serialize and now, to broadcast new
				// changingk too !
				pConedSyncObj.UnFlushTimeStampList();

				// Stepping the sent stamp back by one means a stamp that matched the object's no
				// longer does. A stamp of 0 wraps to 65535 through the ushort cast.
				pConedSyncObj.SetTimeStampG(
						(ushort)(pConedSyncObj.GetTimeStampG(0) - 1), 0);

				// Disable streaming and wait is from state change
				pConedSyncObj.CanUpdateChanged(false);
			}

		}

	}
}
