/*
 * Keeps the per-stub side of the sync system: which sync objects and sync maps are connected to
 * one stub, which timestamps the peer has seen, and when their updates are pushed.
 * InsertConnectedSyncBase registers objects and maps, and a newly inserted object is also queued
 * in a pending set so that the next main flush sends it a full first-time update. Update drives
 * several timers, one main timer and one per configured object update frequency, and each expired
 * timer calls FlushMsg with its index. Index 0 sends the pending full updates, the changed updates
 * and the map messages, and other indices send only changed updates. A failed send undoes the
 * serialization and sets a flag that blocks further sends until the next FlushMsg clears it.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network {
    public class GScSyncStub {
        private GScMsgFirstTimeUpdateAll m_msgFirstTimeUpdateAll = new GScMsgFirstTimeUpdateAll();
        private GScMsgUpdateChanged m_msgUpdateChanged = new GScMsgUpdateChanged();
        private GScMapMsgInsertContainers m_msgInserContainers = new GScMapMsgInsertContainers();

        /// <summary>
        /// Every connected sync object, keyed by SyncTypeID; SendUpdateChangedMsg serializes
        /// changed updates from this whole set.
        /// </summary>
        private Dictionary<int, GScConnectedSyncBase> _m_smapConnectedSyncObjMap = new Dictionary<int, GScConnectedSyncBase>();
        /// <summary>
        /// Objects inserted as new that still need their first full update; SendFirstUpdateAllMsg
        /// removes entries once nothing of theirs is left streaming.
        /// </summary>
        private Dictionary<int, GScConnectedSyncBase> _m_smapSyncObjMapOnConnected;

        /// <summary>
        /// Connected sync maps keyed by SyncTypeID, flushed only by _FlushSyncMap on the main
        /// index.
        /// </summary>
        private Dictionary<int, GScConnectedSyncBase> _m_smapConnectedSyncMapMap = new Dictionary<int, GScConnectedSyncBase>();
        GDsStubTypeID _m_SyncStubID;

        GScSyncSystem _m_pSyncSystem;

        /// <summary>
        /// Each pair holds the time accumulated so far (first) and the interval (second); index 0
        /// is the main timer and index i uses the system's frequency i-1.
        /// </summary>
        GUtPair<float, float>[]     m_fFlushTimes;          // most frequent update is for each synchronize object
        /// <summary>
        /// Counts consecutive changed-update flushes that found the std stub's send buffer full
        /// with a long queue; reset to 0 on any other outcome.
        /// </summary>
        byte _m_btSkipUpdateChangedCount;
        bool _m_bSendFailed;
        /// <summary>
        /// Stub set by BindStub; when null, sends look the stub up in the sync system by this
        /// stub's type ID.
        /// </summary>
        GDsStub _m_pTheStub;
        bool _m_bSyncbaseChanged;

        bool m_bSentWhenGroupUpdate = false;

        public GScSyncStub(GDsStubTypeID StubID, GScSyncSystem pSyncSystem, float fTimeInternal) {
            _m_SyncStubID = StubID;
            _m_pSyncSystem = pSyncSystem;
            _m_btSkipUpdateChangedCount = 0;
            _m_bSendFailed = false;
            _m_pTheStub = null;
            _m_bSyncbaseChanged = false;

            _m_smapSyncObjMapOnConnected = new Dictionary<int, GScConnectedSyncBase>();
            float[] theFreqs = pSyncSystem.GetSyncObjectUpdateFrequency();
            // One slot more than the frequency list, because slot 0 holds the main interval passed
            // in as fTimeInternal.
            m_fFlushTimes = new GUtPair<float, float>[theFreqs.Length + 1];
            
            // random the time
            System.Random randGen = new System.Random();

            // Each timer starts at a random phase below its interval, e.g. interval 0.2 with
            // NextDouble 0.4 starts at 0.08 and first flushes after 0.12 more seconds, which
            // spreads the first flushes of stubs created together.
            m_fFlushTimes[0] = new GUtPair<float, float>((float)randGen.NextDouble() * fTimeInternal, fTimeInternal);
            for(int i = 1; i < m_fFlushTimes.Length; ++i) {
                m_fFlushTimes[i] = new GUtPair<float, float>((float)randGen.NextDouble() * theFreqs[i-1], theFreqs[i-1]);
            }
        }

        ~GScSyncStub() {
        }

        public int StubID() { return _m_SyncStubID.GetStubID(); }
        public int StubType() { return _m_SyncStubID.GetStubType(); }
        public GDsStubTypeID StubTypeID() { return _m_SyncStubID; }
        public GScSyncSystem GetSyncSystem() { return _m_pSyncSystem; }

        /// <summary>
        /// Sum of connected objects and connected maps; the pending first-update set is not counted
        /// because its entries are also in the object map.
        /// </summary>
        public int NumConnectedSyncBase() { return _m_smapConnectedSyncObjMap.Count + _m_smapConnectedSyncMapMap.Count; }

        /// <summary>
        /// Returns the connected entry for the given object or map, creating it if absent, or null
        /// when the class type is neither object nor map.
        /// </summary>
        public GScConnectedSyncBase InsertConnectedSyncBase(GScSyncBase pSyncBase) {
            _m_bSyncbaseChanged = true;
            if(pSyncBase.ClassType() == (int)EGUtClassType.EScSyncObj) {
                GScSyncObj pSyncObj = (GScSyncObj)pSyncBase;

                GScConnectedSyncBase pSyncObjConnected = null;
                _m_smapConnectedSyncObjMap.TryGetValue(pSyncObj.SyncTypeID(), out pSyncObjConnected);
                if(pSyncObjConnected != null) {
                    // An existing entry is reset in place and is not queued again for a first full
                    // update.
                    pSyncObjConnected.Reset(pSyncObj, true);
                }
                else {
                    pSyncObjConnected = new GScConnectedSyncObj(pSyncObj);
                    _m_smapConnectedSyncObjMap.Add(pSyncObjConnected.SyncTypeID(), pSyncObjConnected);
                    // New objects go into both maps so the next main flush sends them a full
                    // update before they receive changed updates.
                    _m_smapSyncObjMapOnConnected.Add(pSyncObjConnected.SyncTypeID(), pSyncObjConnected);
                }

                return pSyncObjConnected;
            }
            else if(pSyncBase.ClassType() == (int)EGUtClassType.EScSyncMap) {
                GScSyncMap pSyncMap = (GScSyncMap)pSyncBase;

                GScConnectedSyncBase pSyncObjConnected = null;
                _m_smapConnectedSyncMapMap.TryGetValue(pSyncMap.SyncTypeID(), out pSyncObjConnected);
                if(pSyncObjConnected != null) {
                    pSyncObjConnected.Reset(pSyncMap, true);
                }
                else {
                    pSyncObjConnected = new GScConnectedSyncMap(pSyncMap);
                    _m_smapConnectedSyncMapMap.Add(pSyncObjConnected.SyncTypeID(), pSyncObjConnected);
                }

                return pSyncObjConnected;
            }
            else {
                return null;
            }
        }
        /// <summary>
        /// Unsubscribes this stub from the sync system for that type ID, then drops the entry from
        /// the object or map set (and from the pending set for objects).
        /// </summary>
        public void DeleteConnectedSyncBase(GScSyncBase pSyncBase) {
            int theSyncTypeID = pSyncBase.SyncTypeID();
            if(_m_pSyncSystem != null) {
                _m_pSyncSystem._DelSubscriber(theSyncTypeID, this);
            }

            if(pSyncBase.ClassType() == (int)EGUtClassType.EScSyncObj) {
                _m_smapConnectedSyncObjMap[theSyncTypeID] = null;
                _m_smapConnectedSyncObjMap.Remove(theSyncTypeID);

                _m_smapSyncObjMapOnConnected.Remove(theSyncTypeID);
            }
            else if(pSyncBase.ClassType() == (int)EGUtClassType.EScSyncMap) {
                _m_smapConnectedSyncMapMap[theSyncTypeID] = null;
                _m_smapConnectedSyncMapMap.Remove(theSyncTypeID);
            }
        }

        public GScConnectedSyncBase FindConnectedSyncBase(GScSyncBase pSyncBase) {
            if(pSyncBase == null) {
                return null;
            }
            GScConnectedSyncBase ret = null;
            if(pSyncBase.ClassType() == (int)EGUtClassType.EScSyncObj) {
                _m_smapConnectedSyncObjMap.TryGetValue(pSyncBase.SyncTypeID(), out ret);
            
            }
            else if(pSyncBase.ClassType() == (int)EGUtClassType.EScSyncMap) {
                _m_smapConnectedSyncMapMap.TryGetValue(pSyncBase.SyncTypeID(), out ret);
            }
            return ret;
        }
        /// <summary>
        /// Unlike the overload above, this one searches only connected objects, never connected
        /// maps.
        /// </summary>
        public GScConnectedSyncBase FindConnectedSyncBase(int theTypeID) {
            GScConnectedSyncBase ret;
            _m_smapConnectedSyncObjMap.TryGetValue(theTypeID, out ret);
            return ret;
        }
        public Dictionary<int, GScConnectedSyncBase> ConnectedSyncObjMap() { return _m_smapConnectedSyncObjMap; }
       // set & check is send failed

        public void SetSendFailed(bool bSendFailed) {
            _m_bSendFailed = bSendFailed;
        }
        public bool IsSendFailed() {
            return _m_bSendFailed;
        }

        /// <summary>
        /// Sends full state for every pending object, possibly over several messages; does nothing
        /// when the pending set is empty.
        /// </summary>
        public void SendFirstUpdateAllMsg(GDsStub pStub) {
            if(_m_smapSyncObjMapOnConnected.Count == 0) {
                return;
            }

            m_msgFirstTimeUpdateAll.AttachConedSyncObjMap(_m_smapSyncObjMapOnConnected);
            m_msgFirstTimeUpdateAll.SetFinish(false);
            // Serialize fills one message at a time and sets the finish flag when all objects are
            // written; a false result means nothing was produced for this pass, so no send
            // happens.
            while(!m_msgFirstTimeUpdateAll.GetFinish()) {
                if(m_msgFirstTimeUpdateAll.Serialize(this) == true) {
                    if(pStub.SendMsg(m_msgFirstTimeUpdateAll) == false) {
                        m_msgFirstTimeUpdateAll.ClearSendStream();
                        // On a failed send the serialization is rolled back and the loop stops,
                        // leaving the failure flag for _FlushSyncObj to see.
                        m_msgFirstTimeUpdateAll.UndoSerializeTo();
                        SetSendFailed(true);
                        break;
                    }
                    else {
                        m_msgFirstTimeUpdateAll.CleanUpSendingMessage(0);
                    }
                }
                m_msgFirstTimeUpdateAll.ClearSendStream();
            }

            // clean-up the container    
            GScConnectedSyncBase[] theConnectedSyncObjs = new GScConnectedSyncBase[_m_smapSyncObjMapOnConnected.Count];
            // The values are copied to an array first because entries are removed from the same
            // dictionary inside the loop, which is not allowed while enumerating it.
            _m_smapSyncObjMapOnConnected.Values.CopyTo(theConnectedSyncObjs, 0);
            foreach(GScConnectedSyncBase pConnBase in theConnectedSyncObjs) {
                GScConnectedSyncObj pConnObj = (GScConnectedSyncObj)pConnBase;
                // Objects with a streaming message still open on channel 0 stay pending so the
                // next main flush continues them.
                if(pConnObj.HaveStreamingMessage(0) == true) {
                    continue;
                }

                _m_smapSyncObjMapOnConnected.Remove(pConnBase.SyncTypeID());
            }

            m_msgFirstTimeUpdateAll.DetachConedSyncObjMap();
        }

        /// <summary>
        /// A virtual stub is unwrapped to the std stub it wraps; any other stub is cast directly,
        /// so it must already be a GDsStdStub.
        /// </summary>
        private static GDsStdStub _GetStdStub(GDsStub pStub) {
            GDsStdStub pStdStub = null;
            if(pStub.ClsType() == (int)EGUtClassType.EDsVirStub) {
                GDsVirStub pVirStub = (GDsVirStub)pStub;
                pStdStub = pVirStub.GetStdStub();
            }
            else {
                pStdStub = (GDsStdStub)pStub;
            }

            return pStdStub;
        }

        /// <summary>
        /// Sends changed updates for every connected object at the given frequency index, then
        /// tracks whether the underlying std stub's send buffer is backing up.
        /// </summary>
        public void SendUpdateChangedMsg(GDsStub pStub, int iFlushID) {
            m_msgUpdateChanged.AttachConedSyncObjMap(ConnectedSyncObjMap());

            bool bSendProceed = false;
            SendMsgUpdateChange(m_msgUpdateChanged, ref bSendProceed, iFlushID);

            // The warning fires on the flush after the counter passes 16, that is after 17
            // consecutive backed-up flushes, and the counter restarts from 0.
            if(_m_btSkipUpdateChangedCount > 16) {
                GUtDebug.Print("GScSyncStub::SendUpdateChangedMsg() warning!",
                    string.Format("Send buffer full more than {0} times when update changed !(stubID:{1})", _m_btSkipUpdateChangedCount, pStub.StubID())
                );
                _m_btSkipUpdateChangedCount = 0;
                return;
            }

            // need to test flow control
            GDsStdStub pStdStub = _GetStdStub(pStub);
            if(pStdStub == null) {
                GUtDebug.Print("GScSyncStub::SendUpdateChangedMsg() warning!",
                    string.Format("StdStub NULL, can't send messages !(VirStubID:{1})", _m_btSkipUpdateChangedCount, pStub.StubID())
                );
                return;
            }

            // A flush counts as backed up only if something was actually serialized this time and
            // the std stub reports a full buffer with more than 30 queued messages.
            if(bSendProceed && pStdStub.IsSendBufFull() && pStdStub.GetSendQueueSize() > 30) {
                _m_btSkipUpdateChangedCount++;
            }
            else {
                _m_btSkipUpdateChangedCount = 0;
            }
        }

        public Dictionary<int, GScConnectedSyncBase> ConnectedSyncMapMap() { return _m_smapConnectedSyncMapMap; }

        // main updates
        public void Update(float fTimepass) {
            int i = 0;
            // The loop changes fields through the copied array, so its entries are the same pair
            // objects as in m_fFlushTimes and the accumulated time persists.
            GUtPair<float, float>[] tempPairs = new GUtPair<float, float>[m_fFlushTimes.Length];
            m_fFlushTimes.CopyTo(tempPairs, 0);

            foreach(GUtPair<float, float> pFreq in tempPairs) {
                pFreq.first += fTimepass;
                // Example: interval 0.1, accumulated 0.08, fTimepass 0.05 gives 0.13, so this
                // timer flushes and keeps 0.03; at most one flush per timer per call, with any
                // extra time carried over.
                if(pFreq.first >= pFreq.second) {
                    // flush
                    FlushMsg(i);
                    pFreq.first -= pFreq.second;
                }
                ++i;
            }
        }

        /// <summary>
        /// iFlushID is the timer index, 0 for the main timer; values above 0 skip the first full
        /// updates and the maps.
        /// </summary>
        public void FlushMsg(int iFlushID) {
            // Each flush starts with a clear failure flag, so a send that failed on an earlier
            // flush does not block this one.
            SetSendFailed(false);
            GDsStub pStub = _m_pTheStub;
            if(pStub == null) {
                pStub = GetSyncSystem().GetStub(StubTypeID());
            }
            if(pStub == null) {
                return;
            }

            // update changed
            _FlushSyncObj(pStub, iFlushID);

            // for maps we only push it in the 1st frequency counter
            if(iFlushID <= 0) {
                _FlushSyncMap(pStub);
            }
        }

        public float FlushTimeInterval() {
            return m_fFlushTimes[0].second; 
        }
        /// <summary>
        /// Advances only the main timer and reports whether it reached its interval; callers that
        /// drive timing this way call NextFlushTime after flushing.
        /// </summary>
        public bool IsOnFlushTime(float fTimePass) {
            // main frequency 
            m_fFlushTimes[0].first += fTimePass;
            return m_fFlushTimes[0].first >= m_fFlushTimes[0].second;
        }
        public float GetFlushTime() {
            return m_fFlushTimes[0].first; 
        }
        /// <summary>
        /// Subtracts one main interval and keeps the remainder; the fTimePass argument is not used.
        /// </summary>
        public void NextFlushTime(float fTimePass) {
            m_fFlushTimes[0].first -= m_fFlushTimes[0].second;
        }
        public void ResetFlushTime() {
            m_fFlushTimes[0].first = 0.0f; 
        }

        /// <summary>
        /// Binds the stub used for sends and sizes the changed-update send stream to 90% of the
        /// available link buffer; a null stub or a zero size leaves things unchanged.
        /// </summary>
        public void BindStub(GDsStub pStub ) {
            if(pStub == null) { return;}
            _m_pTheStub = pStub;
            int i32buffsize = pStub.GetLinkBufferSize();
            GDsStdStub pStdStub = _GetStdStub(pStub);
            if(pStdStub != null && pStdStub != pStub) {
                // For a virtual stub only 30% of the wrapped std stub's buffer is used, e.g. a
                // 10000 link buffer gives 3000 and a send stream of 2700.
                i32buffsize = (int)(pStdStub.GetLinkBufferSize() * 0.3f);
            }
            if(i32buffsize == 0) { return;}
            m_msgUpdateChanged.GetSendStream().CreateBuffer((int)(i32buffsize * 0.9f));
        }

        public string DumpTypeID() {
            string sDump = string.Empty;

            sDump = string.Format("{0},{1}", StubType(), StubID());

            return sDump;
        }

        /// <summary>
        /// Records the peer's timestamp for this object or map at index 0 only; unknown entries are
        /// ignored.
        /// </summary>
        public void UpdateTimeStamp(GScSyncBase pSyncbase, ushort wTimestamp) {
            GScConnectedSyncBase pConn = FindConnectedSyncBase(pSyncbase);
            if(pConn != null) {
                // upgrade peer's info.
                pConn.SetTimeStampG(wTimestamp, 0);
            }
        }
        public void CountUpDownElements(GScConnectedSyncObj pConnObj, ref int iUpCount, ref int iDownCount) {
            GScSyncObj pSyncObj = (GScSyncObj)GetSyncSystem().FindSyncBase(pConnObj.SyncTypeID(), (int)EGUtClassType.EScSyncObj);
            if(pSyncObj != null) {
                pSyncObj.CountUpDownElements(pConnObj, StubTypeID(), ref iUpCount, ref iDownCount);
            }
        }

        /// <summary>
        /// For each source entry whose type ID is also connected here, copies every timestamp
        /// index, one per frequency plus the main one, matching the size of m_fFlushTimes.
        /// </summary>
        public void UpdateObjTimeStamp(Dictionary<int, GScConnectedSyncBase> pmapConnectedSyncObjMap) {
            foreach(GScConnectedSyncBase syncObjMap_ele in pmapConnectedSyncObjMap.Values) {
                GScConnectedSyncObj pMyDesConnObj = (GScConnectedSyncObj)FindConnectedSyncBase(syncObjMap_ele.SyncTypeID());
                GScConnectedSyncObj pSourceConnObj = (GScConnectedSyncObj)syncObjMap_ele;

                if(pMyDesConnObj != null && pSourceConnObj != null) {
                    int iSyncFreqArrayLength = GetSyncSystem().GetSyncObjectUpdateFrequency().Length;
                    int i = 0;
                    for(; i < iSyncFreqArrayLength + 1; ++i) {
                        pMyDesConnObj.SetTimeStampG(pSourceConnObj.GetTimeStampG(i), i);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the source element's timestamp onto the connected element at the same list
        /// position; an unknown object or a position with no connected element is ignored.
        /// </summary>
        public void UpdateObjectElementTimeStamp(int objTypeID, GScElement pSourceElement) {
            GScConnectedSyncBase pSyncBase = FindConnectedSyncBase(objTypeID);
            if(pSyncBase == null) { return; }

            GUtStdList<_GScConnectedSyncElement> pListElement = ((GScConnectedSyncObj)pSyncBase).GetTimeStampList();
            _GScConnectedSyncElement pConnectedEle = pListElement.PointTo(pSourceElement.GetPositionInList());
            if(pConnectedEle == null) {
                return;
            }
            pConnectedEle.CurTimeStampG(pSourceElement.TimeStamp());
        }

        /// <summary>
        /// Replaces the changed-update send stream's content with the given stream, ready for
        /// SendUpdateChangeMsg.
        /// </summary>
        public void AttachUpdateChangeMsg (GUtMemoryStream pStream) {
            m_msgUpdateChanged.ClearSendStream();
            m_msgUpdateChanged.GetSendStream().Write(pStream, -1, false);
        }

	    /// <summary>
	    /// Looks the stub up in the sync system by type ID rather than using the bound stub, and
	    /// returns false when none is found.
	    /// </summary>
	    public bool SendUpdateChangeMsg () {
		    GDsStub	pStub = _m_pSyncSystem.GetStub(StubTypeID());
		    if (pStub != null) { 
			    return pStub.SendMsg (m_msgUpdateChanged);
		    }
		    return false;
	    }

        /// <summary>
        /// Writes an 8-bit object count followed by the download data of each listed object that
        /// has a connected entry and writes data; returns whether any object was written.
        /// </summary>
        public bool	WriteUpdateChange (List<int> theObjs, GUtMemoryStream pStream) {
		    int ipos = (int)pStream.GetPosBit();
		    // write down the number of count
		    pStream.Write((uint)0, 8);            // for count down
		    int iremainCount = 0;

            foreach(int objID in theObjs) {
                GScSyncObj pSyncObj = (GScSyncObj)_m_pSyncSystem.FindSyncBase(objID, (int)EGUtClassType.EScSyncObj);
			    if (pSyncObj != null) {
				    GScConnectedSyncObj pConnObj = (GScConnectedSyncObj)FindConnectedSyncBase(pSyncObj);
				    if (pConnObj != null) {
					    if (pSyncObj.WriteDownloadStream (pStream, pConnObj, StubTypeID()) == true) {
						    ++iremainCount;
					    }
				    }
			    }
            }


            // Backpatches the count and restores the write position, e.g. five IDs with three
            // written leave a header of 3 followed by those three objects' data.
            if (iremainCount > 0) {
			    int ipos1 = (int)pStream.GetPosBit();
			    pStream.Seek(ipos, false);
			    pStream.Write ((uint)iremainCount, 8);
			    pStream.Seek(ipos1, false);
            } else {
                // With nothing written the position returns to before the header, so the stream is
                // left as it was.
                pStream.Seek (ipos, false); // wipe out my header
            }
            return iremainCount > 0;
        }

        /// <summary>
        /// Rebuilds the send stream from scratch for the listed objects and sends it only when at
        /// least one object produced data.
        /// </summary>
        public void UpdateChangeByList (List<int> theObjs) {
            GUtMemoryStream pSendStream = m_msgUpdateChanged.GetSendStream();
            pSendStream.Reset();
            if (WriteUpdateChange(theObjs, pSendStream)) {
                SendUpdateChangeMsg();
            }
        }	

        public void SendMsgUpdateChange(Dictionary<int, GScConnectedSyncBase> pmapSyncObjMapOnConnected) {
            m_msgUpdateChanged.AttachConedSyncObjMap(pmapSyncObjMapOnConnected);
            
            bool bSendProceed = false;
            SendMsgUpdateChange(m_msgUpdateChanged, ref bSendProceed, 0);
        }

        /// <summary>
        /// Same serialize-send loop as the first full update, but on channel 1 cleanup;
        /// bSendProceed becomes true once any pass produced a message, and both attached containers
        /// are detached at the end.
        /// </summary>
        public void SendMsgUpdateChange(GScMsgUpdateChanged pMsg, ref bool bSendProceed, int iFlushID) {
            pMsg.SetFinish(false);
            while(!pMsg.GetFinish()) {
                // The frequency index is set on every pass so each message is tagged with the
                // timer that triggered it.
                pMsg.SyncFreqID(iFlushID);
                if(pMsg.Serialize(this) == true) {
                    bSendProceed = true;
                    if(SendMsg(pMsg) == false) {
                        pMsg.ClearSendStream();
                        pMsg.UndoSerializeTo();
                        SetSendFailed(true);
                        break;
                    }
                    pMsg.CleanUpSendingMessage(1);
                }
                pMsg.ClearSendStream();
            }

            // cleanup
            pMsg.DetachConedSyncObjMap();
            pMsg.DetachConedSyncObjVector();
        }

        /// <summary>
        /// Uses the bound stub when set, otherwise the stub found by type ID.
        /// </summary>
        public bool SendMsg(GDsMsg pMsg) {
            return (_m_pTheStub ?? GetSyncSystem().GetStub(StubTypeID())).SendMsg(pMsg);
        }

        /// <summary>
        /// An element is dirty when the peer's recorded timestamp at its list position differs from
        /// the element's current one; an unconnected object or a missing position counts as not
        /// dirty.
        /// </summary>
        public bool IsElementDirty(GScSyncObj pSyncObj, GScElement pElement) {
            GScConnectedSyncBase pConnectedBase = FindConnectedSyncBase(pSyncObj);
            if(pConnectedBase == null) {
                return false;
            }

            GScConnectedSyncObj pConnectedObj = (GScConnectedSyncObj)pConnectedBase;
            GUtStdList<_GScConnectedSyncElement> pListConnectSyncElement = pConnectedObj.GetTimeStampList();
            _GScConnectedSyncElement pConnectSyncEle = pListConnectSyncElement.PointTo(pElement.GetPositionInList());
            if(pConnectSyncEle == null) {
                return false;
            }

            return !(pConnectSyncEle.CurTimeStampG() == pElement.TimeStamp());
        }

        /// <summary>
        /// The full first update runs only on the main index, and changed updates are skipped when
        /// the first update's send failed in this flush.
        /// </summary>
        protected void _FlushSyncObj(GDsStub pStub, int iFlushID) {
            if(IsSendFailed() == false && iFlushID <= 0) {
                SendFirstUpdateAllMsg(pStub);
            }

            if(IsSendFailed() == false) {
                SendUpdateChangedMsg(pStub, iFlushID);
            }
        }

        /// <summary>
        /// Walks every connected map: an unsynchronized map is brought up to date and then
        /// announced with a connected message, while a synchronized map gets its pending
        /// modifications serialized.
        /// </summary>
        internal void _FlushSyncMap (GDsStub pStub) {
            foreach(GScConnectedSyncBase mapmap_ele in _m_smapConnectedSyncMapMap.Values) {
                GScConnectedSyncMap pConnectedSyncMap = (GScConnectedSyncMap)mapmap_ele;
                
                if(!pConnectedSyncMap.IsSynchronized()) {
                    GScSyncMap pSyncMap = (GScSyncMap)pConnectedSyncMap.GetSyncBase();
                    if(pSyncMap == null) {
                        GUtDebug.Print("GScSyncStub::_FlushSyncMap", "error sync map & conn sync map mismatch");
                        continue;
                    }
                    // 1. sync the sync data 
                    if(pStub.StubTypeID() != pSyncMap.ConnectSyncStubTypeID()) {
                        if(pConnectedSyncMap.GetTimeStampG(0) != pSyncMap.TimeStamp(0)) {
                            // updated to the newest in the begin, should not get here
                            GScMapMsgInsertContainers msgInsertCont = new GScMapMsgInsertContainers();
                            msgInsertCont.Serialize(pStub, this, pConnectedSyncMap);
                        }

                        // 2. send connected msg 
                        if(pConnectedSyncMap.ModifiedList().Count == 0) {
                            // after first synchronized
                            GScMapMsgConnected pmsgConnected = new GScMapMsgConnected();
                            // Sent only when the modified list is empty, so the map is marked
                            // synchronized only after all pending changes have gone out; otherwise
                            // it is checked again on the next main flush.
                            pmsgConnected.m_iSyncTypeID = pConnectedSyncMap.SyncTypeID();
                            pStub.SendMsg(pmsgConnected);
                            pConnectedSyncMap.IsSynchronized(true);
                        }
                    }
                    else {
                        pConnectedSyncMap.IsSynchronized(true);
                    }
                }
                else {
                    // 3. send modify msg (set) 
                    m_msgInserContainers.ClearSendStream();
                    // The shared insert message is cleared and reused on each flush for maps that
                    // are already synchronized.
                    m_msgInserContainers.Serialize(pStub, this, pConnectedSyncMap);
                }
            }
        }
    }
}
