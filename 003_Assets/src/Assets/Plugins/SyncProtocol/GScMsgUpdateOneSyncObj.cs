/*
 * Sends a whole sync object in one stream message. Serialize resolves the destination sync stub,
 * then writes the 32-bit sync type ID and the content with a forced full update. UnSerialize reads
 * the ID, finds the local object and its connection to the sending stub, and reads the content
 * into it with a forced full update. The caller learns the outcome through the ref outputs.
 */
namespace GLib.Network
{
	// Update one Syncobj
	public class GScMsgUpdateOneSyncObj : GDsStreamMsg
	{
		public GScMsgUpdateOneSyncObj()
		: base(16384, 118, 10)
		{
		}

		~GScMsgUpdateOneSyncObj()
		{
		}

		public override GDsSerializable MakeNew()
		{
			return new GScMsgUpdateOneSyncObj();
		}

		// User interface
		public void Serialize(
				GScSyncObj pSyncObj,
				GScConnectedSyncObj pConnectedSyncObj,
				GScSyncSystem pSyncSystem,
				GDsStub pStub)
		{
			GUtMemoryStream pStream = this._GetSendStream();
			
			GScSyncStub pSyncStub = pSyncSystem.FindConnectedSyncStub(
					new GDsStubTypeID(pStub.StubType(), pStub.StubID()));
			// If the stub is not a connected sync stub, the method returns without writing
			// anything.
			if (pSyncStub == null) {
				GUtDebug.Print(string.Format(
							"couldn't find sync stub({0}:{1})",
							pStub.StubType(),
							pStub.StubID()));
				return;
			}

			// Write sync obj type
			pStream.Write(pSyncObj.SyncTypeID(), 32);

			// Write contents
			int[] vChangeLog = null;
			// The returned flag and change log are discarded, and -1 is the same frequency
			// argument GScMsgFirstTimeUpdateAll passes for its full write.
			pSyncObj.WriteContentToStream(
					pStream,
					pConnectedSyncObj,
					false,
					true,
					true,
					true,
					pSyncStub.StubTypeID(),
					ref vChangeLog,
					-1);
		}

		// User interface
		public void UnSerialize(
				GScSyncSystem pSyncSystem,
				GDsStub pStub,
				ref int iSyncTypeID, // Out
				ref GScSyncObj pSyncObj,
				ref GScConnectedSyncObj pConnectedSyncObj)
		{
			GUtMemoryStream pStream = _GetRecvStream();

			pStream.Read(ref iSyncTypeID, 32);

			//--Find proxy
			pSyncObj = (GScSyncObj)pSyncSystem.FindSyncBase(iSyncTypeID, 
					1 /* PROXY_OR_OWNER */);

			// If no object is found, both outputs are null. If no stub is found, pSyncObj is
			// nulled and pConnectedSyncObj stays as passed in. If no connection is found, both are
			// null. Content is read only when all three are found, and only then is pSyncObj
			// non-null.
			if (pSyncObj != null) {

				GScSyncStub pSyncStub = pSyncSystem.FindConnectedSyncStub(
						new GDsStubTypeID(pStub.StubType(), pStub.StubID()));

				if (pSyncStub == null) {
					pSyncObj = null;
					GUtDebug.Print(string.Format(
								"couldn't find sync stub({0}:{1})",
								pStub.StubType(),
								pStub.StubID()));
					return;
				}

				//--Find syncobject connection
				pConnectedSyncObj = (GScConnectedSyncObj)pSyncStub.FindConnectedSyncBase(pSyncObj);
				if (pConnectedSyncObj != null ) {

					// Read contetns
					pSyncObj.ReadContentFromStream(
							pStream,
							pConnectedSyncObj,
							false,
							true,
							pSyncStub.StubTypeID()
							);
				} else {
					pSyncObj = null;
				}

			} else {
				pConnectedSyncObj = null;
			}
		}

		public override void ReleaseAllocatedResource()
		{
		}

		private GUtMemoryStream _GetSendStream()
		{
			return GetSendStream();
		}

		private GUtMemoryStream _GetRecvStream()
		{
			return GetRecvStream();
		}
	}
}
