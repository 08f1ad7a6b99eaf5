/*
 * Keeps an ordered list of typed elements whose list position is their identity on the wire. For
 * each connected peer it picks which elements travel by comparing their sync level with the peer's
 * download or upload level. Writing sends only the elements whose time stamp differs from the one
 * recorded for that peer, then records the new stamp. Reading applies values, records the sender's
 * stamp, fires OnChanged and collects group ids until _FlushChangedLists reports them. Both ends
 * must register the same elements in the same order, and _GetInnerCanUpdateChanged reports false
 * while a role switch is pending.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
    // A synchronized object: a list of elements (GScElement) kept alike on the owner and its proxies.
    // Content on the wire: [count:16] then for each element [position:16][value].
    public class GScSyncObj : GScSyncBase
    {
        /// <summary>
        /// The index of each element equals the position set in _AddElement and is the 16-bit id
        /// written before its value.
        /// </summary>
        GUtStdList<GScElement> _m_listSyncElement;
        /// <summary>
        /// Distinct group ids of elements changed by incoming data, held until _FlushChangedLists.
        /// </summary>
        List<int> _m_vChangedGroupID;

        /// <summary>
        /// Levels this object asks for when it connects (sent by _SendConnect); by default it is
        /// full download and no upload.
        /// </summary>
        int _m_iConnectSyncLevelDL;
        int _m_iConnectSyncLevelUL;

        /// <summary>
        /// SR_STATE_NO_SWITCH or a switching state; _m_fSwitchSyncRoleTime adds up the time spent
        /// switching, for the timeout.
        /// </summary>
        int _m_iSwitchSyncRoleState;
        float _m_fSwitchSyncRoleTime;

        /// <summary>
        /// Starts true; FirstTimeCompeleSync returns it.
        /// </summary>
        public bool m_bFirstTimeCompeleSync;

        /// <summary>
        /// iElementCount only reserves capacity; the elements themselves come from the Register
        /// methods.
        /// </summary>
        public GScSyncObj(int iElementCount)
            : base()
        {
            _m_listSyncElement = new GUtStdList<GScElement>();
            _m_listSyncElement.ReserveSize(iElementCount);
            _m_vChangedGroupID = new List<int>();

            _m_iConnectSyncLevelDL = SYNC_LEVEL_DL_MAX;
            _m_iConnectSyncLevelUL = SYNC_LEVEL_UL_NONE;

            _m_iSwitchSyncRoleState = SR_STATE_NO_SWITCH;
            _m_fSwitchSyncRoleTime = 0;

            m_bFirstTimeCompeleSync = true;
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the object, not at a predictable moment.
        /// </summary>
        ~GScSyncObj()
        {
            this.UnRegisterSyncTypeID();
        }

        public override int ClassType()
        {
            return CLS_TP_OBJ;
        }

        public override void OnConnected()
        {;}

        public override void OnDisconnected(int eDisconnectRslt)
        {;}

        // an element changed by the other end
        public virtual void OnChanged(int iIdx, GScElement pElement, GScElement.ValueType theLastValue)
        {;}

        // a group of elements changed by the other end (called from _FlushChangedLists)
        public virtual void OnGroupChanged(int iChangedGroupID)
        {;}

        public virtual void OnSyncRoleSwitched()
        {;}

        public virtual void OnSwitchSyncRoleFailed(int eRslt)
        {;}

        // the remote end asks for other sync levels; return false to keep the current ones
        public virtual bool OnConnectedObjectSyncLevelChange(GDsStub pStub, int iSyncLevelDL, int iSyncLevelUL)
        {
            return true;
        }

        /// <summary>
        /// Base version always allows; a subclass can return false to hold back changes for a given
        /// stub.
        /// </summary>
        public virtual bool CanUpdateChanged(GScSyncStub pSyncStub)
        {
            return true;
        }

        public bool FirstTimeCompeleSync()
        {
            return m_bFirstTimeCompeleSync;
        }

        /// function: RegisterSyncElement()
        public bool RegisterSyncElement(GScElement pElement, int iSyncLevel, int iElementID)
        {
            if (pElement == null)
                return false;

            // Sets the id and level, then appends; the element's position becomes its wire index,
            // so the registration order defines the layout. It returns false on null or once
            // SYNC_ELEMENT_COUNT_MAX is reached.
            pElement.ElementID(iElementID);
            pElement.SyncLevel(iSyncLevel);
            return _AddElement(pElement);
        }

        /// function: RegisterSyncElementEx()
        public bool RegisterSyncElementEx(GScElement pElement, int iElementID, GScElementSetting theSetting)
        {
            if (pElement == null)
                return false;

            pElement.ElementID(iElementID);
            pElement.SyncLevel(theSetting.m_iSyncLevel);
            // The frequency id chooses which WriteContentToStream pass (by iFreqID) sends this
            // element; SyncInFirstTime decides whether the first full update includes it.
            pElement.UpdateFrequencyID(theSetting.m_iSyncFreqID);
            if (!_AddElement(pElement))
                return false;
            pElement.SyncInFirstTime(theSetting.m_bSyncInFirstTime);
            return true;
        }

        /// <summary>
        /// Stores the levels for later connects and notifies the sync system when one is set.
        /// </summary>
        public void ConnectSyncLevel(int iSyncLevelDL, int iSyncLevelUL)
        {
            _m_iConnectSyncLevelDL = iSyncLevelDL;
            _m_iConnectSyncLevelUL = iSyncLevelUL;

            if (m_pSyncSystem != null)
                m_pSyncSystem._SyncObjSyncLevelChanged(this);
        }

        public int ConnectSyncLevelDL()
        {
            return _m_iConnectSyncLevelDL;
        }

        public int ConnectSyncLevelUL()
        {
            return _m_iConnectSyncLevelUL;
        }

        // an element may go from the owner down to a proxy whose download level reaches the element's level
        public virtual bool CheckElementDownloadable(int iSyncLevelDL, int iElementSyncLevel, GDsStubTypeID StubID, GScElement pElement)
        {
            // Example: an element of level 2 goes to a proxy with download level 3, but not to one
            // with level 1.
            return iElementSyncLevel <= iSyncLevelDL;
        }

        // an element may go from a proxy up to the owner when its level is <= 0 and the upload level reaches -level (see GScElement._IsModifiable)
        public virtual bool CheckElementUploadable(int iSyncLevelUL, int iElementSyncLevel, GDsStubTypeID StubID, GScElement pElement)
        {
            // Example: level -2 uploads only when the upload level is 2 or more; a positive level
            // never uploads, and level 0 uploads at any upload level of 0 or more.
            return iElementSyncLevel <= 0 && -iElementSyncLevel <= iSyncLevelUL;
        }

        /// <summary>
        /// Each element is tested under both rules separately, so one element can add to both
        /// counters; the counters are added to, never reset.
        /// </summary>
        public void CountUpDownElements(GScConnectedSyncObj pConnObj, GDsStubTypeID StubID, ref int iUpCount, ref int iDownCount)
        {
            for (int i = 0; i < _m_listSyncElement.GetSize(); i++)
            {
                GScElement pElement = _m_listSyncElement.PointTo(i);
                if (CheckElementUploadable(pConnObj.SyncLevelUL(), pElement.SyncLevel(), StubID, pElement))
                    iUpCount++;
                if (CheckElementDownloadable(pConnObj.SyncLevelDL(), pElement.SyncLevel(), StubID, pElement))
                    iDownCount++;
            }
        }

        public int GetAllElementsMaxBits()
        {
            // Upper bound in bits: 16 for the count plus, per element, 16 for its position, 1 more
            // bit and its own bit length. Example: two 32-bit elements give 16 + 2 × 49 = 114.
            int iBits = 16;
            for (int i = 0; i < _m_listSyncElement.GetSize(); i++)
            {
                iBits += 16 + 1 + _m_listSyncElement.PointTo(i).GetBitLen();
            }
            return iBits;
        }

        // bAll: the first full update (every element that syncs in the first time, after _FirstTimeSerialTo)
        // bDownload: from the owner to a proxy (else from a proxy up to the owner)
        // bAllElements: every element whatever its time stamp (owner handing over to a new owner)
        public bool WriteContentToStream(GUtMemoryStream pStream, GScConnectedSyncObj pConedSyncObj, bool bAll, bool bDownload, bool bGuaranteed, bool bAllElements, GDsStubTypeID StubID, ref int[] vChangeLog, int iFreqID)
        {
            // A full update writes the subclass header first; if that fails, no element is
            // written.
            if (bAll)
            {
                if (!_FirstTimeSerialTo(pStream))
                    return false;
            }

            // Reserves 16 bits for the count and remembers where they are, since the count is
            // known only after the loop.
            int iPosCount = (int)pStream.GetPosBit();
            pStream.Write((uint)0, 16);

            List<int> vWritten = new List<int>();
            GUtStdList<_GScConnectedSyncElement> listConnected = pConedSyncObj.GetTimeStampList();

            for (int i = 0; i < _m_listSyncElement.GetSize(); i++)
            {
                GScElement pElement = _m_listSyncElement.PointTo(i);
                // Time-stamp entries are looked up by the same index, and an element with no entry
                // for this peer is skipped.
                _GScConnectedSyncElement pConnElement = listConnected.PointTo(i);
                if (pConnElement == null)
                    continue;

                // A negative iFreqID sends every frequency; otherwise only the elements of that
                // frequency id are sent.
                if (iFreqID >= 0 && pElement.UpdateFrequencyID() != iFreqID)
                    continue;

                if (bDownload)
                {
                    if (!CheckElementDownloadable(pConedSyncObj.SyncLevelDL(), pElement.SyncLevel(), StubID, pElement))
                        continue;
                }
                else
                {
                    if (!CheckElementUploadable(pConedSyncObj.SyncLevelUL(), pElement.SyncLevel(), StubID, pElement))
                        continue;
                }

                // A full update picks elements by their first-time flag and ignores stamps. An
                // ordinary update skips any element whose stamp equals the one this peer last
                // received, unless bAllElements is set.
                if (bAll)
                {
                    if (!pElement.SyncInFirstTime())
                        continue;
                }
                else if (!bAllElements && pConnElement.CurTimeStampG() == pElement.TimeStamp())
                {
                    continue;
                }

                // Position first, then value, so the reader can find the element in its own list.
                pStream.Write((uint)i, 16);
                pElement.SerializeTo(pStream, true);
                // On a stream error the loop stops before recording this element's stamp, and the
                // check below returns false.
                if (pStream.GetLastError(false) != GUtStream.STREAM_OK)
                    break;

                // Recording the stamp keeps the element from being sent to this peer again until
                // its stamp changes.
                pConnElement.CurTimeStampG(pElement.TimeStamp());
                vWritten.Add(i);
            }

            // vChangeLog gets the written positions even when the method then returns false on a
            // stream error.
            vChangeLog = vWritten.ToArray();

            if (pStream.GetLastError(false) != GUtStream.STREAM_OK)
                return false;

            int iPosEnd = (int)pStream.GetPosBit();
            // Goes back to the placeholder, writes the real count, then returns to the end
            // position.
            pStream.Seek(iPosCount, false);
            pStream.Write((uint)vWritten.Count, 16);
            pStream.Seek(iPosEnd, true);

            // An ordinary update that wrote no element returns false, and WriteDownloadStream then
            // rewinds over its header; a full update returns true even with zero elements.
            return bAll || vWritten.Count > 0;
        }

        /// <summary>
        /// Mirrors WriteContentToStream: a count, then position/value pairs. The first unreadable
        /// field or empty position returns false, and elements read before it stay applied.
        /// </summary>
        public bool ReadContentFromStream(GUtMemoryStream pStream, GScConnectedSyncObj pConedSyncObj, bool bAll, bool bDownload, GDsStubTypeID StubID)
        {
            if (bAll)
            {
                if (!_FirstTimeSerialFrom(pStream))
                    return false;
            }

            uint iCount = 0;
            if (!pStream.Read(ref iCount, 16))
                return false;

            GUtStdList<_GScConnectedSyncElement> listConnected = pConedSyncObj.GetTimeStampList();
            GScElement.ValueType theLastValue = new GScElement.ValueType();
            GScElement.ValueType theNewValue = new GScElement.ValueType();

            for (uint n = 0; n < iCount; n++)
            {
                uint iPos = 0;
                if (!pStream.Read(ref iPos, 16))
                    return false;

                // The position indexes this side's own list, so both ends must share the
                // registration order; a null element here aborts the read.
                GScElement pElement = _m_listSyncElement.PointTo((int)iPos);
                if (pElement == null)
                {
                    GUtDebug.Print("GScSyncObj.ReadContentFromStream() error!", string.Format("no element at {0} in SyncObj({1},{2})", iPos, SyncType(), SyncID()));
                    return false;
                }

                bool bIgnore = false;
                // Downloads are always applied. Upload data for an element this peer may not
                // upload is still read through SerializeFrom, so the next position starts after
                // it, and is then skipped.
                if (!bDownload)
                    bIgnore = !CheckElementUploadable(pConedSyncObj.SyncLevelUL(), pElement.SyncLevel(), StubID, pElement);

                // The old value is captured before reading so that a change can be detected.
                pElement.ToValue(theLastValue);
                if (!pElement.SerializeFrom(pStream, bIgnore, true))
                    return false;
                if (bIgnore)
                    continue;

                // the sender has it already
                _GScConnectedSyncElement pConnElement = listConnected.PointTo((int)iPos);
                if (pConnElement != null)
                    pConnElement.CurTimeStampG(pElement.TimeStamp());

                pElement.ToValue(theNewValue);
                // Only a real change fires OnChanged and marks the group. theLastValue is then
                // replaced by a new object, so the one handed to OnChanged is not overwritten by
                // the next element.
                if (!theNewValue.Compare(theLastValue))
                {
                    OnChanged((int)iPos, pElement, theLastValue);
                    if (!_m_vChangedGroupID.Contains(pElement.BelongGroupID()))
                        _m_vChangedGroupID.Add(pElement.BelongGroupID());
                    theLastValue = new GScElement.ValueType();
                }
            }

            return true;
        }

        // one object of an update-changed message body: [size][SyncTypeID][content], as GScMsgUpdateChanged reads it
        public bool WriteDownloadStream(GUtMemoryStream pStream, GScConnectedSyncObj pConnObj, GDsStubTypeID StubID)
        {
            // The size field is as wide as the bit length of GSC_MSGBUF_UPDATECHANGED.
            int iSizeBits = (int)GUtStream.CountBitLen((uint)GScBase.GSC_MSGBUF_UPDATECHANGED);
            int iPosStart = (int)pStream.GetPosBit();
            pStream.Write((uint)0, iSizeBits);
            pConnObj.WriteIDToStream(pStream);

            int[] vChangeLog = null;
            // Writes the download, stamp-filtered content for all frequencies. When nothing is
            // written, the stream is rewound to the start so this object leaves no header behind.
            if (!WriteContentToStream(pStream, pConnObj, false, true, true, false, StubID, ref vChangeLog, -1))
            {
                pStream.Seek(iPosStart, true);
                return false;
            }

            int iPosEnd = (int)pStream.GetPosBit();
            pStream.Seek(iPosStart, false);
            // The stored size is in bits and covers the size field, the id and the content
            // together.
            pStream.Write((uint)(iPosEnd - iPosStart), iSizeBits);
            pStream.Seek(iPosEnd, true);
            return true;
        }

        // the whole object with the format of its elements: [count:16] then each element (GScElement.WriteToStream)
        public bool SerializeAllTo(GUtMemoryStream pStream)
        {
            pStream.Write((uint)_m_listSyncElement.GetSize(), 16);
            for (int i = 0; i < _m_listSyncElement.GetSize(); i++)
            {
                if (!GScElement.WriteToStream(pStream, _m_listSyncElement.PointTo(i), true))
                    return false;
            }
            return pStream.GetLastError(false) == GUtStream.STREAM_OK;
        }

        /// <summary>
        /// Clears the list and rebuilds it from the stream. A failure partway leaves only the
        /// elements read so far.
        /// </summary>
        public bool SerializeAllFrom(GUtMemoryStream pStream)
        {
            uint iCount = 0;
            if (!pStream.Read(ref iCount, 16))
                return false;

            _m_listSyncElement.Reset();
            for (uint i = 0; i < iCount; i++)
            {
                GScElement pElement = GScElement.ReadFromStream(pStream, true);
                if (pElement == null)
                    return false;
                pElement._SetSyncObj(this);
                _m_listSyncElement.AddList(pElement);
            }
            return true;
        }

        // copy the values of the elements that stand at the same position in pSource
        public bool SyncFrom(GScSyncObj pSource, bool bCheckClassType)
        {
            if (pSource == null)
                return false;

            // Only the shorter of the two lists is copied. With bCheckClassType, a type mismatch
            // stops the copy and returns false, leaving earlier positions already copied.
            int iCount = Math.Min(_m_listSyncElement.GetSize(), pSource._m_listSyncElement.GetSize());
            for (int i = 0; i < iCount; i++)
            {
                GScElement pElement = _m_listSyncElement.PointTo(i);
                GScElement pSrcElement = pSource._m_listSyncElement.PointTo(i);
                if (bCheckClassType && pElement.ClassType() != pSrcElement.ClassType())
                    return false;
                // UpdateElement finds the target by pSrcElement's own position, which is i for
                // elements added through _AddElement.
                UpdateElement(pSrcElement, false);
            }
            return true;
        }

        // set the element at the position of pSource to its value, whatever the sync role
        public void UpdateElement(GScElement pSource, bool bCheckSendChangeNow)
        {
            // A position with no element, or with an element of another class, is ignored.
            GScElement pElement = _m_listSyncElement.PointTo(pSource.GetPositionInList());
            if (pElement == null || pElement.ClassType() != pSource.ClassType())
                return;

            // Copies the value through a temporary stream sized to the source's bit length in
            // bytes plus 1024; for example, 40 bits give 5 + 1024 = 1029 bytes.
            GUtMemoryStream theStream = new GUtMemoryStream((pSource.GetBitLen() + 7) / 8 + 1024);
            pSource.SerializeTo(theStream, false);
            theStream.Seek(0, false);

            GScElement.ValueType theLastValue = new GScElement.ValueType();
            pElement.ToValue(theLastValue);
            pElement.SerializeFrom(theStream, false, false);

            GScElement.ValueType theNewValue = new GScElement.ValueType();
            pElement.ToValue(theNewValue);
            // OnChanged fires only on a real difference, as for incoming data, but no group id is
            // recorded here.
            if (!theNewValue.Compare(theLastValue))
                OnChanged(pElement.GetPositionInList(), pElement, theLastValue);
        }

        /// <summary>
        /// Maps a class type to a new empty element; an unknown type returns null.
        /// </summary>
        public static GScElement _NewElement(int iClassType)
        {
            switch (iClassType)
            {
            case GScElement.CLSTP_INTEGER:
                return new GScInteger();
            case GScElement.CLSTP_FLOAT:
                return new GScFloat();
            case GScElement.CLSTP_STRING:
                return new GScString(false);
            case GScElement.CLSTP_STRINGW:
                return new GScString(true);
            case GScElement.CLSTP_LONGLONG:
                return new GScLongLong();
            case GScElement.CLSTP_BOOL:
                return new GScBool();
            }
            return null;
        }

        public GUtStdList<GScElement> _SyncElementList()
        {
            return _m_listSyncElement;
        }

        // called by GScElement.Update()
        internal void _SetDirty(GScElement pElement)
        {
            // A frequency id above the number of configured frequencies falls back to 0 before the
            // stamp is advanced.
            int iFreqID = pElement.UpdateFrequencyID();
            if (GetSyncSystem() != null && iFreqID > GetSyncSystem().GetSyncObjectUpdateFrequency().Length)
                iFreqID = 0;
            _CountTimeStamp(iFreqID);
        }

        // tell the listeners which groups the other end changed
        public void _FlushChangedLists()
        {
            // Copies and clears before calling out, so groups added by OnGroupChanged handlers
            // wait for the next flush instead of changing the list being walked.
            int[] vGroups = _m_vChangedGroupID.ToArray();
            _m_vChangedGroupID.Clear();
            foreach (int iGroupID in vGroups)
            {
                OnGroupChanged(iGroupID);
            }
        }

        // no streaming while the role is being switched
        public bool _GetInnerCanUpdateChanged()
        {
            return _m_iSwitchSyncRoleState == SR_STATE_NO_SWITCH;
        }

        /// function: SwitchSyncRole()
        /// a proxy asks its owner to hand over; an owner asks the proxy at StubID to take over
        public bool SwitchSyncRole(GDsStubTypeID StubID, int iSyncLevelDL, int iSyncLevelUL)
        {
            // Refuses without a sync system or while another switch is pending.
            if (m_pSyncSystem == null || _m_iSwitchSyncRoleState != SR_STATE_NO_SWITCH)
                return false;

            GDsStub pStub;
            GScMsgConnect pMsg;
            // A proxy sends the request through the stub it is connected to and ignores StubID; an
            // owner sends it to StubID.
            if (SyncRole() == SR_PROXY)
            {
                pStub = GetStub(ConnectSyncStubTypeID());
                pMsg = new GScMsgSwitchSyncRoleFromProxy();
            }
            else
            {
                pStub = GetStub(StubID);
                pMsg = new GScMsgSwitchSyncRoleFromOwner();
            }
            if (pStub == null)
                return false;

            pMsg.m_iSyncTypeID = SyncTypeID();
            pMsg.m_iSyncLevelDL = (uint)iSyncLevelDL;
            pMsg.m_iSyncLevelUL = (uint)iSyncLevelUL;
            pMsg.m_iSyncTimeStamp = TimeStamp(0);
            if (!pStub.SendMsg(pMsg))
                return false;

            // The switching state starts only after the message has gone out. The timer restarts
            // at zero, and _SwitchSyncRoleProcess adds elapsed time to it until the switch
            // completes or times out.
            _SwitchSyncRoleState(SR_STATE_SWITCHING);
            _m_fSwitchSyncRoleTime = 0;
            m_pSyncSystem._RegisterSyncRoleSwitchingSyncBase(this);
            return true;
        }

        /// <summary>
        /// Completes a switch: sets the role and connected stub (kept only for a proxy), and sets
        /// the levels on both this object and the connection record. It then marks the object
        /// connected and leaves the switching state before OnSyncRoleSwitched runs.
        /// </summary>
        internal void _SwitchSyncRole(int eRole, GDsStubTypeID StubID, int iSyncLevelDL, int iSyncLevelUL, GScConnectedSyncObj pConnectedSyncObj)
        {
            _SyncRole(eRole);
            if (eRole == SR_PROXY)
                _m_ConnectSyncStubID = new GDsStubTypeID(StubID);
            else
                _m_ConnectSyncStubID = new GDsStubTypeID();

            _m_iConnectSyncLevelDL = iSyncLevelDL;
            _m_iConnectSyncLevelUL = iSyncLevelUL;
            if (pConnectedSyncObj != null)
                pConnectedSyncObj.SyncLevel(iSyncLevelDL, iSyncLevelUL);

            _ConnectionState(CON_STATE_CONNECTED);

            if (m_pSyncSystem != null)
                m_pSyncSystem._UnRegisterSyncRoleSwitchingSyncBase(this);
            _SwitchSyncRoleState(SR_STATE_NO_SWITCH);

            OnSyncRoleSwitched();
        }

        internal void _SwitchSyncRoleState(int eState)
        {
            _m_iSwitchSyncRoleState = eState;
        }

        /// <summary>
        /// Once the accumulated time reaches MAX_SWITCH_SYNCROLE_WAITING_TIME, the switch is
        /// dropped. OnSwitchSyncRoleFailed then gets SW_SR_START_FROM_OWNER_WAIT_TIMEOUT whichever
        /// side started it.
        /// </summary>
        internal void _SwitchSyncRoleProcess(float fTimePass)
        {
            if (_m_iSwitchSyncRoleState == SR_STATE_NO_SWITCH)
                return;

            _m_fSwitchSyncRoleTime += fTimePass;
            if (_m_fSwitchSyncRoleTime >= GScBase.MAX_SWITCH_SYNCROLE_WAITING_TIME)
            {
                if (m_pSyncSystem != null)
                    m_pSyncSystem._UnRegisterSyncRoleSwitchingSyncBase(this);
                _SwitchSyncRoleState(SR_STATE_NO_SWITCH);
                OnSwitchSyncRoleFailed(GScBase.SW_SR_START_FROM_OWNER_WAIT_TIMEOUT);
            }
        }

        // what the first full update carries before the elements
        protected virtual bool _FirstTimeSerialTo(GUtMemoryStream pStream)
        {
            return true;
        }

        /// <summary>
        /// Must read exactly what _FirstTimeSerialTo writes, since ReadContentFromStream calls it
        /// at the same point of a full update.
        /// </summary>
        protected virtual bool _FirstTimeSerialFrom(GUtMemoryStream pStream)
        {
            return true;
        }

        /// <summary>
        /// The connect request carries this object's requested levels and the stamp from
        /// TimeStamp(0).
        /// </summary>
        protected override bool _SendConnect(GDsStub pStub)
        {
            GScMsgConnect msgConnect = new GScMsgConnect();
            msgConnect.m_iSyncTypeID = this.SyncTypeID();
            msgConnect.m_iSyncLevelDL = (uint)ConnectSyncLevelDL();
            msgConnect.m_iSyncLevelUL = (uint)ConnectSyncLevelUL();
            msgConnect.m_iSyncTimeStamp = this.TimeStamp(0);

            return pStub.SendMsg(msgConnect);
        }

        protected override bool _SendDisconnect(GDsStub pStub)
        {
            // Without a sync system, no disconnect is sent and the method returns false.
            if (this.GetSyncSystem() == null)
                return false;

            GScMsgDisconnect msgDisconnect = new GScMsgDisconnect();
            msgDisconnect.m_iSyncTypeID = this.SyncTypeID();
            msgDisconnect.m_eDisconnectRslt = GScBase.DISCONNECT_USER_CALL;
            msgDisconnect.m_iSyncTimeStamp = this.TimeStamp(0);

            return pStub.SendMsg(msgDisconnect);
        }

        /// <summary>
        /// Refuses once SYNC_ELEMENT_COUNT_MAX elements exist. Otherwise the new position is the
        /// current size, so positions run 0, 1, 2… in registration order.
        /// </summary>
        bool _AddElement(GScElement pElement)
        {
            if (_m_listSyncElement.GetSize() >= GScBase.SYNC_ELEMENT_COUNT_MAX)
                return false;

            pElement._SetPositionInList(_m_listSyncElement.GetSize());
            pElement._SetSyncObj(this);
            _m_listSyncElement.AddList(pElement);
            return true;
        }
    }
}
