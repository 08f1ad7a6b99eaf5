/*
 * Moves named byte blocks between stubs in pieces. On the sending side, SendBlock or an accepted
 * remote query puts the data in m_SendPool by name, queues a CBlockProcessItem task and sends a
 * create message. Update then drives _Sending, which cuts pieces and sends them under a per-stub
 * bytes-per-second cap. On the receiving side, the create message sets up an empty item in
 * m_ReceivePool under the stub type and name, and piece messages fill it; once complete, it goes
 * to the callback registered by QeuryRemote or else to OnReceiveBlock. _EnableNextProcess moves
 * waiting tasks to sending until m_iSending reaches m_iMaxProcessCount.
 */
using System;
using System.Collections.Generic;

// block system
namespace GLib.Network
{
    public class GDsBlockSystem : GDsSystem
    {
        /// <summary>
        /// When the stub disconnects, iBytes is -1; when GetPiece reports no more pieces, it is 0.
        /// </summary>
        public delegate void FnOnBlockSent(string sname, GDsStub stub, int iBytes);
        /// <summary>
        /// The item passed is the send-pool entry, created empty if the name was not pooled, and it
        /// is set up before its BlockSize and BufferSize are read; true accepts the query.
        /// </summary>
        public delegate bool FnOnQueryBlock(GDsBlockItem item, string sName);
        /// <summary>
        /// bKeepData starts false; setting it true keeps the completed item in the receive pool and
        /// keeps a callback registered for the name.
        /// </summary>
        public delegate void FnOnReceivedBlock(GDsBlockItem item, ref bool bKeepData, GDsStub stub);

        /// <summary>
        /// Keyed by name only, so tasks sending the same name to different stubs share one item;
        /// _RemoveSendBlock drops it only when no task uses the name.
        /// </summary>
        private Dictionary<string, GDsBlockItem> m_SendPool;
        /// <summary>
        /// Grouped by stub type id, then by block name; an inner dictionary is removed once it
        /// becomes empty after a delivery.
        /// </summary>
        private SortedDictionary<GDsStubTypeID, Dictionary<string, GDsBlockItem>> m_ReceivePool;
        /// <summary>
        /// One-second timer; when it fires, the per-second counters in _Sending start over.
        /// </summary>
        private GUtTimer m_ctSeconds;
        /// <summary>
        /// List order decides which waiting task _EnableNextProcess promotes first.
        /// </summary>
        private List<CBlockProcessItem> m_pProcessObjects;
        /// <summary>
        /// Per stub type id, maps a queried name to its callback; an entry also stops QeuryRemote
        /// from asking for the same name twice.
        /// </summary>
        private SortedDictionary<GDsStubTypeID, Dictionary<string, FnOnReceivedBlock>> m_Events;

        /// <summary>
        /// Counts _Sending calls since the last timer reset; divided by the loop rate, it gives the
        /// elapsed part of the current second.
        /// </summary>
        private int m_iFramePerRun;
        private int m_iMaxProcessCount;
        /// <summary>
        /// Number of tasks put in STATE_SENDING and not yet ended.
        /// </summary>
        private int m_iSending;

        /// <summary>
        /// Bytes sent to each stub since the last timer reset, checked against speed times quota.
        /// </summary>
        private Dictionary<GDsStub, int> m_FlowMonitor;

        // events
        public FnOnQueryBlock OnQueryBlock;
        public FnOnReceivedBlock OnReceiveBlock;

        public GDsBlockSystem()
        {
            m_ctSeconds = new GUtTimer(1.0f);
            m_iFramePerRun = 0;
            m_iMaxProcessCount = 10;
            m_iSending = 0;
            m_pProcessObjects = new List<CBlockProcessItem>();
            m_SendPool = new Dictionary<string, GDsBlockItem>();
            m_ReceivePool = new SortedDictionary<GDsStubTypeID, Dictionary<string, GDsBlockItem>>(GDsStubTypeID.GetComparer);
            m_Events = new SortedDictionary<GDsStubTypeID, Dictionary<string, FnOnReceivedBlock>>(GDsStubTypeID.GetComparer);
            m_FlowMonitor = new Dictionary<GDsStub, int>();
        }
        ~GDsBlockSystem() { }
        /// <summary>
        /// Each task bound to the stub gets OnBlockSent with -1 and is removed; its send block is
        /// dropped if no other task uses the name. The loop runs over a copy because items are
        /// removed from the list.
        /// </summary>
        public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
            // some process belong to this stub is outto block
            // post OnBlockSend
            CBlockProcessItem[] needToRemove = m_pProcessObjects.ToArray();
            foreach(CBlockProcessItem item in needToRemove)
            {
                if(item.TheStub == pStub)
                {
                    string sname = item.SourceName();
                    if (item.OnBlockSent != null)
                    {
                        item.OnBlockSent(sname, pStub, -1);
                    }
                    // Only sending tasks hold a slot in m_iSending, so only those give one back.
                    if (item.State() == (int)CBlockProcessItem.STATE_SENDING)
                    {
                        m_iSending--;
                    }
                    m_pProcessObjects.Remove(item);
                    // Runs after the removal, so the freed slot can go to a waiting task, which
                    // may be on another stub.
                    _EnableNextProcess();
                    _RemoveSendBlock(sname);
                }
            }
            _RemoveDataFlow(pStub);
        }
        public override string SystemName() { return "BlockSystem"; }
        public override int SystemID() { return 120; }

        /// <summary>
        /// Registers theFn under the stub type and name, then asks the remote for the block. If the
        /// name is already registered, nothing is sent and the first callback stays in place; the
        /// method returns true either way.
        /// </summary>
        public bool QeuryRemote(string sName, FnOnReceivedBlock theFn, GDsStub pStub)
        {
            if (!m_Events.ContainsKey(pStub.StubTypeID()))
            {
                m_Events.Add(pStub.StubTypeID(), new Dictionary<string, FnOnReceivedBlock>());
            }
            if (m_Events[pStub.StubTypeID()].ContainsKey(sName))
            {
                return true;
            }
            m_Events[pStub.StubTypeID()].Add(sName, theFn);
            GDsBkQueryBlock msg = new GDsBkQueryBlock();
            msg.m_sQueryName = sName;
            pStub.SendMsg(msg);
            return true;
        }

        public void Update(float fTimePass)
        {
            _Sending(fTimePass);
        }
        /// <summary>
        /// Sends a local buffer; an existing pool entry with the same name is reused and set up
        /// again with the new data. iSpeed is a per-second cap, and 0 or less means no cap.
        /// </summary>
        public void SendBlock(GDsStub pStub, string sName, byte[] pData, int iSize, bool bCopy, int iBlockSize, int iSpeed, FnOnBlockSent fn)
        {
            if (!m_SendPool.ContainsKey(sName))
            {
                m_SendPool.Add(sName, new GDsBlockItem());
            }
            GDsBlockItem pItem = m_SendPool[sName];
            pItem.Setup(sName, pData, iSize, iBlockSize, bCopy);
            CBlockProcessItem theTask = new CBlockProcessItem();
            theTask.SourceName(sName);
            theTask.BlockSize(iBlockSize);
            theTask.Speed(iSpeed);
            theTask.TheStub = pStub;
            theTask.OnBlockSent = fn;
            // The byte total comes from the item's BufferSize after Setup, not from iSize.
            theTask.ByteNeedSend(pItem.BufferSize());
            m_pProcessObjects.Add(theTask);
            _EnableNextProcess();
            // The create message goes out at once, even if the task is still waiting, so the
            // receiver sets up its item before any piece arrives.
            GDsBkCreateBlock msg = new GDsBkCreateBlock();
            msg.m_sQueryName = sName;
            msg.m_iBlockSize = (uint)iBlockSize;
            msg.m_iTotalSize = (uint)iSize;
            pStub.SendMsg(msg);
        }

        public int MaxProcessCount()
        {
            return m_iMaxProcessCount;
        }

        /// <summary>
        /// Lowering the limit does not stop tasks that are already sending.
        /// </summary>
        public void MaxProceesCount(int ival)
        {
            m_iMaxProcessCount = ival;
        }
        /// <summary>
        /// Prints each task's progress, then the totals. aState is indexed by the state value, so
        /// wait, sending and fail are taken as 0, 1 and 2. For example, 512 of 2048 bytes prints
        /// 25.
        /// </summary>
        private void Dump()
        {
            int iFail = 0;
            int iWait = 0;
            string[] aState = new string[] { "W", "S", "F" };
            foreach(CBlockProcessItem item in m_pProcessObjects)
            {
                switch(item.State())
                {
                    case CBlockProcessItem.STATE_FAIL: iFail++; break;
                    case CBlockProcessItem.STATE_WAIT: iWait++; break;
                }
                GUtDebug.Print(
                    string.Format("SourceName {0} state: {1} {2}/{3} ({4})",
                                    item.SourceName(),
                                    aState[item.State()],
                                    item.ByteTotalSent(),
                                    item.ByteNeedSend(),
                                    (float)item.ByteTotalSent() / (float)item.ByteNeedSend() * 100.0f
                                    ));
            }
            int iCount = m_pProcessObjects.Count;
            GUtDebug.Print(string.Format(" sending {0}, waiting {1}, fail {2} total {3}", m_iSending, iWait, iFail, iCount));
        }

        /// <summary>
        /// Registers the five block message types; the query-piece and end-block handlers do
        /// nothing.
        /// </summary>
        protected override bool _Initialize()
        {
            RegisterMsg(new GDsBkQueryBlock(), _OnRecvQueryBlock);
            RegisterMsg(new GDsBkCreateBlock(), _OnRecvCreateBlock);
            RegisterMsg(new GDsBkQueryPiece(), _OnRecvQueryPiece);
            RegisterMsg(new GDsBkPiece(), _OnRecvPiece);
            RegisterMsg(new GDsBkEndBlock(), _OnRecvEndBlock);
            return true;
        }
        /// <summary>
        /// Handles a remote query. If OnQueryBlock accepts it, a task is queued with no speed set
        /// and the reply carries the item's sizes. If it refuses, the pooled entry is dropped when
        /// unused and the reply carries a nonzero result.
        /// </summary>
        private void _OnRecvQueryBlock(GDsMsg pMsg, GDsStub pStub)
        {
            GDsBkQueryBlock theMsg = (GDsBkQueryBlock)pMsg;
            if (!m_SendPool.ContainsKey(theMsg.m_sQueryName))
            {
                m_SendPool.Add(theMsg.m_sQueryName, new GDsBlockItem());
            }
            GDsBlockItem pItem = m_SendPool[theMsg.m_sQueryName];
            if (OnQueryBlock(pItem, theMsg.m_sQueryName))
            {
                CBlockProcessItem p = new CBlockProcessItem();
                p.SourceName(theMsg.m_sQueryName);
                p.BlockSize(pItem.BlockSize());
                p.TheStub = pStub;
                p.ByteNeedSend(pItem.BufferSize());
                m_pProcessObjects.Add(p);
                _EnableNextProcess();
                GDsBkCreateBlock resp = new GDsBkCreateBlock();
                resp.m_sQueryName = theMsg.m_sQueryName;
                resp.m_iBlockSize = (uint)pItem.BlockSize();
                resp.m_iTotalSize = (uint)pItem.BufferSize();
                pStub.SendMsg(resp);
            }
            else
            {
                _RemoveSendBlock(theMsg.m_sQueryName);
                GDsBkCreateBlock resp = new GDsBkCreateBlock();
                resp.m_sQueryName = theMsg.m_sQueryName;
                resp.m_iResult = 9999;
                pStub.SendMsg(resp);
            }
        }
        private void _OnRecvCreateBlock(GDsMsg pMsg, GDsStub pStub)
        {
            GDsBkCreateBlock theMsg = (GDsBkCreateBlock)pMsg;
            // A nonzero result means the query was refused; removing the callback lets a later
            // QeuryRemote ask again.
            if (theMsg.m_iResult != 0)
            {
                Dictionary<string, FnOnReceivedBlock> subDictEvent = null;
                if (m_Events.TryGetValue(pStub.StubTypeID(), out subDictEvent))
                {
                    subDictEvent.Remove(theMsg.m_sQueryName);
                }
                return;
            }
            Dictionary<string, GDsBlockItem> pDict = null;
            if (!m_ReceivePool.TryGetValue(pStub.StubTypeID(), out pDict))
            {
                // not found dictionary
                pDict = new Dictionary<string, GDsBlockItem>();
                m_ReceivePool.Add(pStub.StubTypeID(), pDict);
            }
            if (!pDict.ContainsKey(theMsg.m_sQueryName))
            {
                pDict.Add(theMsg.m_sQueryName, new GDsBlockItem());
            }
            GDsBlockItem pItem = pDict[theMsg.m_sQueryName];
            // Creates or resets the receive item with no data, using the announced total and block
            // size, so the pieces can fill it.
            pItem.Setup(theMsg.m_sQueryName, null, (int)theMsg.m_iTotalSize, (int)theMsg.m_iBlockSize, false);
        }
        private void _OnRecvQueryPiece(GDsMsg pMsg, GDsStub pStub)
        {
        }
        /// <summary>
        /// Fills the item announced by a create message; pieces for unknown names are ignored,
        /// though an empty dictionary for the stub type is still created.
        /// </summary>
        private void _OnRecvPiece(GDsMsg pMsg, GDsStub pStub)
        {
            GDsBkPiece theMsg = (GDsBkPiece)pMsg;

            Dictionary<string, GDsBlockItem> pDict = null;
            if (!m_ReceivePool.TryGetValue(pStub.StubTypeID(), out pDict))
            {
                // not found dictionary
                pDict = new Dictionary<string, GDsBlockItem>();
                m_ReceivePool.Add(pStub.StubTypeID(), pDict);
            }
            if (!pDict.ContainsKey(theMsg.m_sQueryName))
            {
                return;
            }
            GDsBlockItem pItem = pDict[theMsg.m_sQueryName];
            if (pItem != null)
            {
                // The piece's serial tells Fill where it goes; the message's block size is not
                // used here.
                pItem.Fill(theMsg.m_Buff, theMsg.m_Buff.Length, (int)theMsg.m_iSerial, false);
                // A registered callback for the name takes precedence over OnReceiveBlock.
                if (pItem.IsCompleted())
                {
                    Dictionary<string, FnOnReceivedBlock> subDictEvent = null;
                    bool bEventFound = false;
                    if (m_Events.TryGetValue(pStub.StubTypeID(), out subDictEvent))
                    {
                        bEventFound = subDictEvent.ContainsKey(theMsg.m_sQueryName);
                    }
                    bool bKeepData = false;
                    if (bEventFound)
                    {
                        m_Events[pStub.StubTypeID()][theMsg.m_sQueryName](pItem, ref bKeepData, pStub);
                    }
                    else
                    {
                        OnReceiveBlock(pItem, ref bKeepData, pStub);
                    }
                    // Unless the handler asked to keep the data, the callback and the item are
                    // released, and an empty per-type dictionary is removed too.
                    if (!bKeepData)
                    {
                        if (bEventFound)
                        {
                            m_Events[pStub.StubTypeID()].Remove(theMsg.m_sQueryName);
                        }
                        m_ReceivePool[pStub.StubTypeID()].Remove(theMsg.m_sQueryName);
                        if (m_ReceivePool[pStub.StubTypeID()].Count == 0)
                        {
                            m_ReceivePool.Remove(pStub.StubTypeID());
                        }
                    }
                }
            }
        }
        private void _OnRecvEndBlock(GDsMsg pMsg, GDsStub pStub)
        {
        }

        // internal usage
        private bool _RemoveSendBlock(string sname)
        {
            int iCount = 0;
            foreach(CBlockProcessItem item in m_pProcessObjects)
            {
                if(item.SourceName() == sname)
                {
                    iCount++;
                }
            }

            if(iCount == 0)
            {
                m_SendPool.Remove(sname);
                return true;
            }
            return false;
        }

        // internal usage 
        private void _Sending(float fTimepass)
        {
            bool bReset = false;
            // When the timer fires, the frame count, the flow monitor and each sending task's sent
            // bytes all start over.
            if (m_ctSeconds.OnTime())
            {
                m_ctSeconds.Reset(false);
                bReset = true;
                m_iFramePerRun = 0;
            }

            float fRPS = GetParentApp().GetSysLoopRPS();
            // fQuota is the elapsed part of the second. At a loop rate of 30 with 15 frames since
            // the reset, it is 0.5, so at speed 1000 a stub may reach 500 bytes. On the first
            // frame after a reset it is 0, so capped tasks send nothing in that frame.
            float fQuota = (float)m_iFramePerRun / fRPS;
            if(bReset)
            {
                m_FlowMonitor.Clear();
            }
            // Loops over a copy because finished tasks are removed inside the loop.
            foreach (CBlockProcessItem item in m_pProcessObjects.ToArray())
            {
                CBlockProcessItem pProcess = item;
                if (pProcess.State() != (int)CBlockProcessItem.STATE_SENDING)
                {
                    continue;
                }
                if (bReset)
                {
                    pProcess.ResetSentBytes();
                }
                GDsStub pStub = pProcess.TheStub;
                GDsBlockItem pItem = null;
                m_SendPool.TryGetValue(pProcess.SourceName(), out pItem);
                if (pItem != null)
                {
                    byte[] pOut = null;
                    int iOutSize = 0;
                    // while
                    int iSpeed = pProcess.Speed();
                    while (true)
                    {
                        if (iSpeed > 0)
                        {
                            // The flow counter is per stub and shared by all its tasks, but it is
                            // compared against this task's own speed.
                            if (_GetDataFlowSize(pStub) >= iSpeed * fQuota)
                            {
                                break;
                            }
                        }
                        
                        int iSerial = pProcess.ProcessSerial();
                        // True with a negative size removes the task without calling OnBlockSent;
                        // false means all pieces are sent, and OnBlockSent gets 0.
                        if (pItem.GetPiece(pProcess.BlockSize(), iSerial, ref pOut, ref iOutSize))
                        {
                            if (iOutSize >= 0)
                            {
                                GDsBkPiece msg = new GDsBkPiece();
                                msg.m_sQueryName = pProcess.SourceName();
                                msg.m_iSerial = (uint)pProcess.ProcessSerial();
                                msg.m_iBlockSize = (uint)pProcess.BlockSize();
                                Array.Resize(ref msg.m_Buff, iOutSize);
                                Array.Copy(pOut, 0, msg.m_Buff, 0, iOutSize);
                                // On a failed send the serial is not advanced, so the same piece
                                // is tried again next frame.
                                if (pStub.SendMsg(msg))
                                {
                                    // success
                                    pProcess.IncProcessSerial();
                                }
                                else
                                {
                                    break; // skip this item
                                }

                                pProcess.IncBytesSent(iOutSize);
                                pProcess.IncSendCount();
                                _IncDataFlowSize(pStub, iOutSize);
                            }
                            else
                            {
                                m_pProcessObjects.Remove(pProcess);
                                _RemoveSendBlock(pProcess.SourceName());
                                _EnableNextProcess();
                                m_iSending--;
                                break;
                            }
                        }
                        else
                        {
                            if (pProcess.OnBlockSent != null)
                            {
                                pProcess.OnBlockSent(pProcess.SourceName(), pStub, 0);
                            }
                                
                            string sname = pProcess.SourceName();
                            m_pProcessObjects.Remove(pProcess);
                            _RemoveSendBlock(sname);
                            _EnableNextProcess();
                            m_iSending--;
                            break;
                        }
                    } // while
                }
                else
                {
                    // block not found
                    pProcess.State(CBlockProcessItem.STATE_FAIL);
                }
            }
            // Counted after the loop, so the next frame's quota includes this frame.
            m_iFramePerRun++;
        }

        /// <summary>
        /// Walks the list in order and moves waiting tasks to sending, at most one per stub per
        /// call, until the limit is reached. For example, with a limit of 10, 9 sending and two
        /// waiting tasks on different stubs, only the first is promoted.
        /// </summary>
        private void _EnableNextProcess()
        {
            if (m_iSending >= m_iMaxProcessCount)
            {
                return;
            }

            HashSet<GDsStub> aSet = new HashSet<GDsStub>();

            foreach (CBlockProcessItem item in m_pProcessObjects)
            {
                if (item.State() == CBlockProcessItem.STATE_WAIT && !aSet.Contains(item.TheStub))
                {
                    aSet.Add(item.TheStub);
                    item.State(CBlockProcessItem.STATE_SENDING);
                    ++m_iSending;
                }
                if (m_iSending >= m_iMaxProcessCount)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Adds the sent bytes to the stub's total for the current second, starting a new entry on
        /// its first piece.
        /// </summary>
        private void _IncDataFlowSize(GDsStub stub, int iBytes)
        {
            int iSize = 0;
            if(m_FlowMonitor.TryGetValue(stub, out iSize))
            {
                m_FlowMonitor[stub] = iSize + iBytes;
            }
            else
            {
                m_FlowMonitor.Add(stub, iBytes);
            }
        }
        private int _GetDataFlowSize(GDsStub stub)
        {
            int iSize = 0;
            if (m_FlowMonitor.TryGetValue(stub, out iSize))
            {
                return iSize;
            }
            return 0;
        }
        /// <summary>
        /// Drops the disconnected stub's counter so the dictionary does not keep that stub.
        /// </summary>
        private void _RemoveDataFlow(GDsStub stub)
        {
            m_FlowMonitor.Remove(stub);
        }
    }
}
