using System.Collections.Generic;

namespace GLib.Network
{
    //
    // The mapped sync message.
    //
    public abstract class GScMapMsgT : GDsStreamMsg
    {
        //
        // Constructor&Destructor
        //
        // Parameters:
        // . iMaxSize - Maximun stream size.
        // . iMsgType - Message type.
        // . iMsgID - Message ID.
        public GScMapMsgT(int iMaxSize, int iMsgType, int iMsgID)
            : base(iMaxSize, iMsgType, iMsgID)
        {
            // Bit length of the maximum stream size, as reported by MsgBufLen.
            m_iBufBitLen = (int)GUtStream.CountBitLen((uint)iMaxSize);
            m_bFinish = false;
        }
        ~GScMapMsgT() { }

        public void SetFinish(bool bFinish) { m_bFinish = bFinish; }

        public bool GetFinish() { return m_bFinish; }

        public void ClearSendStream() { GetSendStream().Reset(); }

        public int MsgBufLen() { return m_iBufBitLen; }


        //
        // Serialize the message.
        //
        // Parameters:
        // . pStub - Send/recv .
        // . pSyncStub - Target sync stub 
        // . pConnectedSyncMap - Connected map.
        // return - True or false.
        public bool Serialize(GDsStub pStub, GScSyncStub pSyncStub, GScConnectedSyncMap pConnectedSyncMap)
        {
            GUtMemoryStream stream = _GetSendStream();
            // Guard bytes are also turned off in UnSerialize. Both ends must agree, or the bit
            // layout differs.
            stream.EnableGuardByte(false);

            GScSyncMap pSyncMap = (GScSyncMap)(pConnectedSyncMap.GetSyncBase());
            List<GUtPair<int, int>> IDSetToBeProcessed = _GetIDSetToBeProcessed(pConnectedSyncMap);
            pConnectedSyncMap.WriteIDToStream(stream);

            int unsuccessfully = 0;
            int iNumWritten = 0;
            int targetNumWrittenPos = (int)stream.GetPosBit();
            // This is a placeholder for the count, patched once the loop knows how many elements
            // fit. An 8-bit field is why the loop stops at 240.
            stream.Write((uint)(iNumWritten), 8);

            int iLastPos = 0;
            bool bNeedEndWriter = false;
            foreach (GUtPair<int, int> pPair in IDSetToBeProcessed)
            {
                int iContainerID = pPair.first;

                int testNumWrittenPos = (int)stream.GetPosBit();
                iLastPos = testNumWrittenPos;	// back for check the stream is enough for this element.

                int eSerializeRst = _SerializeTo(stream, iContainerID, pSyncMap, pPair.second);
                if (stream.GetLastError(true) == 1)
                {
                    // not enough space for write.
                    bNeedEndWriter = true;
                    break;
                }

                if (eSerializeRst == 1)		// not enough space for write.
                {
                    bNeedEndWriter = true;
                    break;
                }
                if (eSerializeRst == 2)		// can't find the container
                {
                    // skip it because the container has deleted.
                    stream.Seek(testNumWrittenPos, true);
                    unsuccessfully++;
                    continue;
                }

                ++iNumWritten;

                // This cap keeps the count within the 8-bit field written before the loop.
                if (iNumWritten == 240)
                    break;           // up to the number of containers allowed 
            }

            if (bNeedEndWriter)
            {
                // This drops the partly written element. It stays in the list and is retried in
                // the next message.
                stream.Seek(iLastPos, true);
            }

            int msgEndPos = (int)stream.GetPosBit();
            // Back-patch the count, then return to the end so that the message keeps every written
            // element.
            stream.Seek(targetNumWrittenPos, false);
            stream.Write((uint)(iNumWritten), 8);
            stream.Seek(msgEndPos, true);

            if (iNumWritten == 0)
            {
                if (unsuccessfully > 0)
                {
                    // Only missing containers were met, so those entries are dropped and not
                    // retried. Nothing is sent and false is returned.
                    IDSetToBeProcessed.RemoveRange(0, iNumWritten + unsuccessfully);
                }
                return false;
            }

            if (pStub.SendMsg(this))
            {
                // Written and skipped entries always form the front of the list, because the loop
                // only ever stops early. Removing that prefix leaves the unsent entries.
                IDSetToBeProcessed.RemoveRange(0, iNumWritten + unsuccessfully);
                return true;
            }

            // On a failed send the list is left unchanged, so the same entries are tried again.
            return false;
        }

        //
        // Un-Serialize the message.
        //
        // Parameters:
        // . Stub - The source stub.
        // . pSyncSystem - The target sync stub.
        public virtual void UnSerialize(GDsStub Stub, GScSyncSystem pSyncSystem)
        {
            GUtMemoryStream stream = _GetRecvStream();
            stream.EnableGuardByte(false);

            int iSyncTypeID = GScConnectedSyncBase.ReadIDFromStream(stream);

            GScSyncMap pMap = (GScSyncMap)(pSyncSystem.FindSyncBase(iSyncTypeID, 2));
            // For an unknown sync type, the rest of the message is left unread.
            if (pMap == null)
                return;

            uint iNumContainers = 0;
            stream.Read(ref iNumContainers, 8);

            // Elements carry no length. Each _SerializeFrom must consume exactly the bits that
            // _SerializeTo wrote, or every later element is misread.
            for (uint i = 0; i < iNumContainers; ++i)
            {
                _SerializeFrom(stream, pMap);
            }
        }	//UnSerialize

        private GUtMemoryStream _GetSendStream()
        {
            return GetSendStream(); // defined in the base class
        }

        private GUtMemoryStream _GetRecvStream()
        {
            return GetRecvStream(); // defined in the base class
        }

        //
        // Set the ID set to be process.
        //
        // Parameters:
        // . pConnectedSyncMap - The connected map

        protected abstract List<GUtPair<int, int>> _GetIDSetToBeProcessed(GScConnectedSyncMap pConnectedSyncMap);

        //
        // Serialize to memory stream for send or backup.
        //
        // Parameters:
        // . pStream - The memory stream.
        // . iContainerID - The container id.
        // . pSyncMap - The container map.
        // . iInsertDelete - The container flag.
        // return - Return value.
        protected abstract int _SerializeTo(GUtMemoryStream pStream, int iContainerID, GScSyncMap pSyncMap, int iInsertDelete);

        //
        // Un-Serialize from memory stream when recv.
        //
        // Parameters:
        // . pStream - The memory stream.
        // . pSyncMap - The container map.
        protected abstract void _SerializeFrom(GUtMemoryStream pStream, GScSyncMap pSyncMap);

        private int m_iBufBitLen;				// Serialize buffer length.
        private bool m_bFinish;								// Sync all FLAG. Set to true. 
    }	//GScMapMsgT

    //
    // sync Message for connect.
    public class GScMapMsgConnect : GDsMsg
    {
        public int m_iSyncTypeID;
        public uint m_iSyncTimeStamp;

        public GScMapMsgConnect()
            : base(118, 101)
        {
            m_iSyncTypeID = 0;
            m_iSyncTimeStamp = 0;
        }
        ~GScMapMsgConnect() { }


        public override GDsSerializable MakeNew()
        {
            return new GScMapMsgConnect();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);

            pStream.Serialize(ref m_iSyncTypeID, 32);
            // Only 16 bits are sent, so the receiver gets just the low 16 bits of the time stamp.
            pStream.Serialize(ref m_iSyncTimeStamp, 16);
            return true;
        }
        public override void ReleaseAllocatedResource()
        {
        }    //ReleaseAllocatedResource
    }    //GScMapMsgConnect

    //
    // sync Message for connected.
    public class GScMapMsgConnected : GDsMsg
    {
        public int m_iSyncTypeID;

        public GScMapMsgConnected()
            : base(118, 102)
        {
            m_iSyncTypeID = 0;
        }
        ~GScMapMsgConnected() { }


        public override GDsSerializable MakeNew()
        {
            return new GScMapMsgConnected();
        }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);

            pStream.Serialize(ref m_iSyncTypeID, 32);
            return true;
        }
        public override void ReleaseAllocatedResource()
        {
        }    //ReleaseAllocatedResource
    }    //GScMapMsgConnected

    //
    // sync Message for disconnect.
    public class GScMapMsgDisconnect : GDsMsg
    {
        public int m_iSyncTypeID;
        public int m_eDisconnectRslt;
        public uint m_iSyncTimeStamp;

        public GScMapMsgDisconnect()
            : base(118, 103)
        {
            m_iSyncTypeID = 0;
            m_eDisconnectRslt = 0;
            m_iSyncTimeStamp = 0;
        }
        ~GScMapMsgDisconnect() { }

        public override bool DoSerialize(GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);

            pStream.Serialize(ref m_iSyncTypeID, 32);
            pStream.Serialize(ref m_iSyncTimeStamp, 16);
            return true;
        }	//DoSerialize

        public override GDsSerializable MakeNew()
        {
            return (new GScMapMsgDisconnect());
        }
        public override void ReleaseAllocatedResource()
        {
        }    //ReleaseAllocatedResource
    }    //GScMapMsgDisconnect

    //
    // sync Message to insert a container.
    public class GScMapMsgInsertContainers : GScMapMsgT
    {
        public GScMapMsgInsertContainers()
            : base(16384, 118, 104)
        { }	//GScMapMsgInsertContainers

        ~GScMapMsgInsertContainers() { }

        public override GDsSerializable MakeNew()
        {
            return (new GScMapMsgInsertContainers());
        }	//MakeNew

        //
        // Set the ID set to be process.
        //
        protected override List<GUtPair<int, int>> _GetIDSetToBeProcessed(GScConnectedSyncMap pConnectedSyncMap)
        {	// virtual for override 
            return pConnectedSyncMap.ModifiedList();
        }	//_GetIDSetToBeProcessed

        //
        // Overridden serialize function from the base class for sync.
        //
        protected override int _SerializeTo(GUtMemoryStream pStream, int iContainerID,
                GScSyncMap pSyncMap, int iInsertDelete)
        {	// virtual for override 
            GScContainer pContainer = pSyncMap.Find(iContainerID);
            // The flag is written before the null check. On return 2 the caller rewinds past it.
            // Return codes are 0 written, 1 out of space and 2 container missing.
            pStream.WriteUInteger((uint)iInsertDelete, 2);	// 2 bit
            if (iInsertDelete == 1)
            {
                if (pContainer == null)
                    return 2;

                if (GScContainer.WriteIDToStream(pStream, iContainerID) == false)
                {
                    return 1;
                }

                GDsSerializeStreamWrite writer = new GDsSerializeStreamWrite (pStream);
                bool bSerializeFlag = pContainer.DoSerialize(writer);	// serialize use this interface
                // This is the fallback when DoSerialize does not handle the container. The
                // receiver mirrors it with SerializeFrom, so both sides must take the same branch.
                if (!bSerializeFlag)
                {
                    if (pContainer.SerializeTo(pStream))
                        return 0;
                    else
                        return 1;
                }
            }
            else
            {
                // Any flag other than 1 is an erase and carries only the ID.
                if (GScContainer.WriteIDToStream(pStream, iContainerID))
                    return 0;

                return 1;
            }

            return 0;
        }	//_SerializeTo

        //
        // Overridden serialize function from the base class for recved data.
        //
        protected override void _SerializeFrom(GUtMemoryStream pStream, GScSyncMap pSyncMap)
        {
            uint iInsertErase = 0;
            pStream.ReadUInteger(ref iInsertErase, 2);	// 2 bit

            int iContainerID = GScContainer.ReadIDFromStream(pStream);
            GScContainer pContainer = pSyncMap.Find(iContainerID);

            if (iInsertErase == 1)
            {
                if (pContainer != null)
                {	// update
                    // if the state of connection is ??? then can't sync the content. 
                    if (pSyncMap.ConnectionState() != 3)
                    {
                        GUtDebug.Print("GScMapMsgInsertContainers._SerializeFrom", " - has disconnect with owner.");
                        GScContainer pSkip = pSyncMap.NewContainer();
                        GDsSerializeStreamRead skipReader = new GDsSerializeStreamRead (pStream);
                        if (pSkip.DoSerialize(skipReader) == false)
                        {
                            pSkip.SerializeFrom(pStream);
                        }
                        return;
                    }

                    GDsSerializeStreamRead reader = new GDsSerializeStreamRead (pStream);
                    if (pContainer.DoSerialize(reader) == false)
                    {
                        // work around stream network
                        pContainer.SerializeFrom(pStream);
                    }

                    pSyncMap.OnContainerChanged(pContainer);
                }
                else
                {	// insert
                    pContainer = pSyncMap.NewContainer();
                    pContainer.ContainerID(iContainerID);

                    GDsSerializeStreamRead reader = new GDsSerializeStreamRead (pStream);
                    if (pContainer.DoSerialize(reader) == false)
                    {
                        // work around stream network
                        pContainer.SerializeFrom(pStream);
                    }

                    // The new container is stored only after its body has been read, so the map
                    // never holds a half-filled entry.
                    pSyncMap._Insert(iContainerID, pContainer, false);

                    // The container is stored in any connection state. Only the inserted callback
                    // waits for state 3.
                    if (pSyncMap.ConnectionState() == 3)
                        pSyncMap.OnContainerInserted(pContainer);
                }
            }
            else
            {
                // An erase for an unknown ID is ignored. Only the ID was sent, so nothing more has
                // to be read.
                if (pContainer != null)
                {
                    // OnErase sees the container before removal. OnErased gets only the ID because
                    // the container is gone by then.
                    pSyncMap.OnErase(pContainer);
                    pSyncMap._Erase(iContainerID, false);
                    pSyncMap.OnErased(iContainerID);
                }
            }	// delete 
        }	//_SerializeFrom
    };	//GScMapMsgInsertContainers
}
