/*
 * Tracks network stubs through their connection lifecycle across a connecting list, a connected
 * list, a running map keyed by StubID and a recycled dictionary, alongside an inner-ID map and a
 * registry map whose IDs come from an allocator. Stubs report transitions through
 * OnStubStateChanged, which moves them between these collections; a disconnect puts the stub into
 * the recycled dictionary with a delete or reconnect action, raises OnEventDisconnectMsg and may
 * pass a GDsMsgStubDisconnected to the message handler. Each enabled Run first drains the recycled
 * stubs, reconnecting some and unregistering the rest, then runs the connected stubs and then the
 * running stubs. Dispose disconnects every registered stub, drains the recycled ones and nulls all
 * collections.
 */
using System;
using System.Collections.Generic;
using GLib;

namespace GLib.Network
{
    /// <summary>
    /// Abstract base: _NewStub returns null here, so stub creation is left to derived managers.
    /// </summary>
    public abstract class GDsStubManager : IDisposable
    {
        /// <summary>
        /// Values for the eStubManagerType constructor argument, returned by StubManagerType().
        /// </summary>
        public const int GDS_SM_TYPE_INVALID = 0;
        public const int GDS_SM_TYPE_ACCEPTOR = 1;
        public const int GDS_SM_TYPE_CONNECTOR = 2;

        /// <summary>
        /// Values for the eStubManagerClsType constructor argument, returned by
        /// StubManagerClsType().
        /// </summary>
        public const int GDS_SM_CLS_TYPE_INVALID = 0;
        public const int GDS_SM_CLS_TYPE_STD = 1;
        public const int GDS_SM_CLS_TYPE_VIR = 2;

        /// <summary>
        /// Holds stubs in CONNECTING or CONNECTING_WAIT; _StateToConnecting adds them only when
        /// coming from DISCONNECTED, and _StateToConnected or _StateToDisconnected removes them.
        /// </summary>
        internal List<GDsStub> m_listConnectingStubs;
        /// <summary>
        /// Holds stubs that finished connecting but are not yet running; _StateToRunning moves them
        /// into m_mapRunningStubs.
        /// </summary>
        internal List<GDsStub> m_listConnectedStubs;
        /// <summary>
        /// Used as a set, with each stub as both key and value; the stub itself carries its recycle
        /// action, and Add throws if the same stub is recycled twice before the next drain.
        /// </summary>
        internal Dictionary<GDsStub, GDsStub> m_listRecycledStubs;
        /// <summary>
        /// Keyed by StubID, so two running stubs may not share an ID; _StateToRunning disconnects a
        /// newcomer whose ID is already present.
        /// </summary>
        internal Dictionary<int, GDsStub> m_mapRunningStubs;

        //Stub inner ID map
        SortedDictionary<GDsStubInnerID, GDsStub> m_mapInnerStubsMap;

        //Stub registry map
        Dictionary<int, GDsStub> m_mapRegisteredStubsMap;
        int m_eStubManagerType;
        int m_eStubManagerClsType;
        /// <summary>
        /// RegisterStub draws registry IDs from it; UnRegisterStub treats registry ID 0 as "not
        /// registered".
        /// </summary>
        GUtIDAllocatorDictionary<GDsStub> m_regIDAllocator;

        /// <summary>
        /// May be null, in which case HandleMsg drops messages and returns false.
        /// </summary>
        internal GDsMsgHandler m_MsgHandler;
        internal GDsSerializableFactory m_MsgFactory;
        internal int m_iProtocol;
        internal float m_fConnectionTimeoutTimeInterval;
        internal float m_fConnectingTimeoutTimeInterval;
        internal bool m_bEnableTimeout;
        internal string m_sRegisteredStubName;
        internal int m_iRegisteredStubType;
        internal int m_iConnectionType;
        bool m_bEnable;
        internal int m_iBufferSize;
        internal int m_iOverBufferWarning;
        internal int m_iTimeOverBufferDisconnect;

        /// <summary>
        /// GetRouterSystem looks up systems through this app, so it returns null until a parent is
        /// set.
        /// </summary>
        private GDsApp m_ParentApp;

        public delegate void FnDisconnectEvent(GDsStub stub);
        /// <summary>
        /// Raised for every disconnect transition, before the manager decides whether to dispatch a
        /// disconnected message.
        /// </summary>
        public event FnDisconnectEvent OnEventDisconnectMsg;

        /// <summary>
        /// p1 is the message factory and p2 the message handler; the manager starts enabled, with
        /// timeouts on at 1200 and 300, an over-buffer warning of 1024000 and an over-buffer
        /// disconnect value of 120.
        /// </summary>
        public GDsStubManager(int iBufferSize, GDsSerializableFactory p1, GDsMsgHandler p2, int iProtocol, int eStubManagerType, int eStubManagerClsType)
        {
            m_listConnectingStubs = new List<GDsStub>();
            m_listConnectedStubs = new List<GDsStub>();
            m_listRecycledStubs = new Dictionary<GDsStub, GDsStub>();
            m_mapRunningStubs = new Dictionary<int, GDsStub>();
            // Ordered and looked up with GDsStubInnerID.GetComparer, so keys match by that
            // comparer.
            m_mapInnerStubsMap = new SortedDictionary<GDsStubInnerID, GDsStub>( GDsStubInnerID.GetComparer );
            m_mapRegisteredStubsMap = new Dictionary<int, GDsStub>();
            m_eStubManagerType = eStubManagerType;
            m_eStubManagerClsType = eStubManagerClsType;
            // The allocator is given the registry map itself, so it works on the same dictionary
            // RegisterStub and UnRegisterStub change.
            m_regIDAllocator = new GUtIDAllocatorDictionary<GDsStub>( m_mapRegisteredStubsMap, 1, 65535, 0 );
            m_MsgFactory = p1;
            m_MsgHandler = p2;
            m_iProtocol = iProtocol;
            m_fConnectionTimeoutTimeInterval = 1200f;
            m_fConnectingTimeoutTimeInterval = 300f;
            m_bEnableTimeout = true;
            m_iRegisteredStubType = 0;
            m_iConnectionType = 0;
            m_bEnable = true;
            m_iBufferSize = iBufferSize;
            m_iOverBufferWarning = 1024000;
            m_iTimeOverBufferDisconnect = 120;
            m_ParentApp = null;
            m_sRegisteredStubName = null;
            OnEventDisconnectMsg = null;
        }

        ~GDsStubManager()
        {
            // no Dispose() here: on the finalizer thread its disconnect events run into apps and managers already collected
        }

        /// <summary>
        /// Order matters: auto-reconnect is turned off and stubs disconnected before the recycled
        /// stubs are drained, and only then are the collections nulled. Only DisconnectAllStubs and
        /// _DestroyDisConnected check for null, so other members must not be called after Dispose.
        /// </summary>
        public void Dispose()
        {
            //prevent from sending new messages
            DisconnectAllStubs(false);
            // Processes whatever is already in the recycled dictionary, unregistering stubs marked
            // for deletion and calling Connect on those marked for reconnect.
            _DestroyDisConnected();
            if (null != m_listConnectingStubs)
            {
                m_listConnectingStubs.Clear();
                m_listConnectingStubs = null;
            }
            if (null != m_listConnectedStubs)
            {
                m_listConnectedStubs.Clear();
                m_listConnectedStubs = null;
            }
            if (null != m_listRecycledStubs)
            {
                m_listRecycledStubs.Clear();
                m_listRecycledStubs = null;
            }
            if (null != m_mapRunningStubs)
            {
                m_mapRunningStubs.Clear();
                m_mapRunningStubs = null;
            }

            if (null != m_mapInnerStubsMap)
            {
                m_mapInnerStubsMap.Clear();
                m_mapInnerStubsMap = null;
            }
            if (null != m_mapRegisteredStubsMap)
            {
                m_mapRegisteredStubsMap.Clear();
                m_mapRegisteredStubsMap = null;
            }
            m_regIDAllocator = null;
        }

        /// <summary>
        /// Decides whether a disconnect is reported to the message handler. For either recycle
        /// action it reports when the stub's last state ranks at or above DISCONNECTED, or at or
        /// above CONNECTING with disconnect reason 2. These checks rely on the numeric order of the
        /// GSS_STATE constants. Any other recycle action raises only the event and sends no
        /// message.
        /// </summary>
        void _EventDisconnectMsg(GDsStub pStub)
        {
            if (null != OnEventDisconnectMsg)
            {
                OnEventDisconnectMsg(pStub);
            }

            bool bNotifyDisconnect = false;
            if (pStub.RecycleAction() == GDS_STUB_MANAGER.GDS_SR_DEL_STUB)
            {
                if (pStub.LastStubState() >= GDS_STUB.GSS_STATE_DISCONNECTED)
                {
                    bNotifyDisconnect = true;
                }
                else if ((pStub.LastStubState() >= GDS_STUB.GSS_STATE_CONNECTING) && (pStub.LastDisconnectReason() == 2))
                {
                    bNotifyDisconnect = true;
                }
            }
            else if (pStub.RecycleAction() == GDS_STUB_MANAGER.GDS_SR_RECONNECT)
            {
                if (pStub.LastStubState() >= GDS_STUB.GSS_STATE_DISCONNECTED)
                {
                    bNotifyDisconnect = true;
                }
                else if ((pStub.LastStubState() >= GDS_STUB.GSS_STATE_CONNECTING) && (pStub.LastDisconnectReason() == 2))
                {
                    bNotifyDisconnect = true;
                }
            }

            // The message carries the stub's last disconnect reason and goes through HandleMsg, so
            // it is silently lost when no handler is set.
            if (true == bNotifyDisconnect)
            {
                GDsMsgStubDisconnected pMsg = new GDsMsgStubDisconnected();
                pMsg.m_iReason = pStub.LastDisconnectReason();
                HandleMsg(pMsg, pStub);
            }
        }

        public int StubManagerType()
        {
            return m_eStubManagerType;
        }

        public int StubManagerClsType()
        {
            return m_eStubManagerClsType;
        }

        public void ConnectionType(int iConnectionType)
        {
            m_iConnectionType = iConnectionType;
        }

        public int ConnectionType()
        {
            return m_iConnectionType;
        }

        public bool Enable()
        {
            return m_bEnable;
        }

        /// <summary>
        /// While false, Run does nothing at all: no stub runs and recycled stubs are neither
        /// reconnected nor unregistered.
        /// </summary>
        public void Enable(bool b)
        {
            m_bEnable = b;
        }

        public void SetParentApp(GDsApp appParent)
        {
            m_ParentApp = appParent;
        }

        public GDsApp GetParentApp()
        {
            return m_ParentApp;
        }

        /*
         Returns the stub name register name of the stub at the registry.
         */
        public string RegisteredStubName()
        {
            return m_sRegisteredStubName;
        }

        /*
         Sets the stub name register name of the stub so it can be identified when establishing the connection.
         * s - stub registry name
         */
        public void RegisteredStubName(string s)
        {
            m_sRegisteredStubName = s;
        }

        /*
         * Called when the stub state is changed.
         */
        public void OnStubStateChanged(GDsStub stub, int iOrgState, int iCurState)
        {
            if (iOrgState == iCurState)
            {
                return;
            }

            switch (iCurState)
            {
            case GDS_STUB.GSS_STATE_DISCONNECTED:
                _StateToDisconnected(stub, iOrgState);
                break;
            case GDS_STUB.GSS_STATE_CONNECTING:
                _StateToConnecting(stub, iOrgState);
                break;
            case GDS_STUB.GSS_STATE_CONNECTED:
                _StateToConnected(stub, iOrgState);
                break;
            case GDS_STUB.GSS_STATE_RUNNING:
                _StateToRunning(stub, iOrgState);
                break;
            case GDS_STUB.GSS_STATE_CONNECTING_WAIT:
                _StateToConnectingWait(stub, iOrgState);
                break;
            }
        }

        /*
         Whether the stub manager has a message handler
         */
        public bool HandleMsg(GDsMsg msg, GDsStub stub)
        {
            if (null == m_MsgHandler)
            {
                return false;
            }

            //UnDispatched messages are auto-disappeared.
            m_MsgHandler.HandleMsg(msg, stub);
            return true;
        }

        /*
         Returns the stub message factory
         */
        public GDsSerializableFactory GetMsgFactory()
        {
            return m_MsgFactory;
        }

        /*
         Returns the stub map with registry as a key.
         */
        public Dictionary<int, GDsStub> GetRunningStubMap()
        {
            return m_mapRunningStubs;
        }

        /*
         Returns the number of stubs in the map list
         */
        public int GetRunningStubMapSize()
        {
            return m_mapRunningStubs.Count;
        }

        /*
         * Searches for a stub by the registry
         * stub finded, or None when the stub is not found.
         */
        public GDsStub FindRunningStub(int iStubID)
        {
            GDsStub pStub = null;
            m_mapRunningStubs.TryGetValue(iStubID, out pStub);
            return pStub;
        }

        /*
         Returns the number of stubs in the connected stub list
         */
        public int GetConnectedStubListSize()
        {
            return m_listConnectedStubs.Count;
        }

        public List<GDsStub> GetConnectedStubList()
        {
            return m_listConnectedStubs;
        }

        /*
         Searches for a stub with a registry
         * The stub found.
         */
        public GDsStub FindConnectedStub(int iStubID)
        {
            foreach (GDsStub pStub in m_listConnectedStubs)
            {
                if (pStub.StubID() == iStubID)
                {
                    return pStub;
                }
            }
            return null;
        }

        /*
         Returns the number of stubs in the connecting stub list
         */
        public int GetConnectingStubListSize()
        {
            return m_listConnectingStubs.Count;
        }

        public List<GDsStub> GetConnectingStubList()
        {
            return m_listConnectingStubs;
        }

        /*
         Returns the number of stubs in the recycled stub list
         */
        public int GetRecycledStubListSize()
        {
            return m_listRecycledStubs.Count;
        }

        /*
         Returns the stub with the stub registry.
         */
        public GDsStub GetStub(int iStubID)
        {
            GDsStub pStub = null;

            if (iStubID != 0)
            {
                if (false == m_mapRunningStubs.TryGetValue(iStubID, out pStub))
                {
                    pStub = FindConnectedStub(iStubID);
                }
                if (null == pStub)
                {
                    pStub = FindConnectingStub(iStubID);
                }
            }
            else
            {
                pStub = FindConnectedStub(iStubID);
                if (null == pStub)
                {
                    pStub = FindConnectingStub(iStubID);
                }
            }
            return pStub;
        }

        /*
         Returns the first stub of the actively running stub list.
         */
        public GDsStub FirstStub()
        {
            if (m_mapRunningStubs.Count != 0)
            {
                // Returns on the first iteration, giving whichever entry the Dictionary enumerates
                // first.
                foreach (var pair in m_mapRunningStubs)
                {
                    return pair.Value;
                }
            }
            else if (m_listConnectedStubs.Count != 0)
            {
                return m_listConnectedStubs[0];
            }
            return null;
        }

        /*
         Returns the stub with the stub inner ID, doesn't include the ConnectingStubList.
         */
        public GDsStub GetStubByInnerID(GDsStubInnerID innerID)
        {
            return FindStubByInnerID(innerID);
        }

        /*
         Returns the stub with the stub registry ID.
         */
        public GDsStub GetStubByRegID(int iStubRegID)
        {
            return FindStubByRegisteredID(iStubRegID);
        }

        public int GetBufferSize()
        {
            return m_iBufferSize;
        }

        /*
         * iSkip - skip intervals in number, 0 means no skips.
         * fTimePass - elapsed time in seconds, 0 means takes kUTIntervalTime.
         */
        public virtual void Run(int iSkip, float fTimePass)
        {
            //Check if the manager is enable.
            if (m_bEnable == true)
            {
                //Delete disconnected stubs first.
                _DestroyDisConnected();
                //Update all stub data.
                _RunAllConnectedStubs(iSkip, fTimePass);
                _RunAllRunningStubs(iSkip, fTimePass);
            }
        }

        protected void _RunAllConnectedStubs(int iSkip, float fTimePass)
        {
            // Iterates a copy because a stub's _Run can change its state, which removes it from
            // this list, and changing a List during foreach throws.
            GDsStub[] retStubList = m_listConnectedStubs.ToArray();
            foreach (var pStub in retStubList)
            {
                pStub._Run(iSkip, fTimePass);
            }
        }

        protected void _RunAllRunningStubs(int iSkip, float fTimePass)
        {
            // Copies the keys, then re-checks each with TryGetValue so a stub removed by another
            // stub's _Run earlier in the loop is skipped.
            int[] ary = new int[m_mapRunningStubs.Count];
            m_mapRunningStubs.Keys.CopyTo(ary, 0);
            foreach (var key in ary)
            {
                GDsStub pRunStub = null;
                if (m_mapRunningStubs.TryGetValue(key, out pRunStub))
                {
                    pRunStub._Run(iSkip, fTimePass);
                }
            }
        }

        /*
         Searches for a stub with a registry
         * The stub found.
         */
        public GDsStub FindConnectingStub(int iStubID)
        {
            if (iStubID == 0)
            {
                return null;
            }

            foreach (GDsStub pStub in m_listConnectingStubs)
            {
                if (pStub.StubID() == iStubID)
                {
                    return pStub;
                }
            }
            return null;
        }

        /*
         Puts a stub into the stub map,
         */
        public void RegisterStubInnerID(GDsStubInnerID innerID, GDsStub pStub)
        {
            if (pStub.StubInnerID().IsAssigned())
            {
                UnRegisterStubInnerID(pStub);
            }
            m_mapInnerStubsMap.Add(innerID, pStub);
            pStub.StubInnerID(innerID);
        }

        /*
         Delete a inner ID of stub from stub map.
         */
        public void UnRegisterStubInnerID(GDsStub pStub)
        {
            if (pStub.StubInnerID().IsAssigned())
            {
                m_mapInnerStubsMap.Remove(pStub.StubInnerID());
                pStub.StubInnerID(new GDsStubInnerID());
            }
        }

        /*
         Returns the recycled stub list
         */
        public Dictionary<GDsStub, GDsStub> GetRecycledStubList()
        {
            return m_listRecycledStubs;
        }

        /*
         Searches for a stub with a registry
         * The stub found.
         */
        public GDsStub FindRecycledStub(int iStubID)
        {
            foreach (KeyValuePair<GDsStub, GDsStub> kv in m_listRecycledStubs)
            {
                GDsStub pStub = kv.Key;
                if (pStub.StubID() == iStubID)
                {
                    return pStub;
                }
            }
            return null;
        }

        /*
         * eReycleAction - destroy or recycle
         */
        public bool AddToRecycledStub(GDsStub stub, int eReycleAction)
        {
            stub.RecycleAction(eReycleAction);

            switch (eReycleAction)
            {
            case GDS_STUB_MANAGER.GDS_SR_DEL_STUB:
            case GDS_STUB_MANAGER.GDS_SR_RECONNECT:
                break;
            default:
                GUtDebug.Print(string.Format("AddToRecycledStub added an unhanded recycle stub action: {0}, stub state: {1}, last state: {2}", eReycleAction, stub.StubState(), stub.LastStubState()));
                break;
            }

            m_listRecycledStubs.Add(stub, stub);

            return true;
        }

        /*
         Returns the stubs in the inner map.
         */
        public int GetInnerStubMapSize()
        {
            return m_mapInnerStubsMap.Count;
        }

        /*
         Returns the stubs in the inner map.
         */
        public SortedDictionary<GDsStubInnerID, GDsStub> GetInnerStubMap()
        {
            return m_mapInnerStubsMap;
        }

        /*
         Searches for a stub by INNER ID
         * Returns the stub found.
         */
        public GDsStub FindStubByInnerID(GDsStubInnerID innerID)
        {
            GDsStub pStub = null;
            m_mapInnerStubsMap.TryGetValue(innerID, out pStub);
            return pStub;
        }

        /*
         Returns the size of registered stubs
         */
        public int GetRegisteredStubMapSize()
        {
            return m_mapRegisteredStubsMap.Count;
        }

        /*
         Returns the map of registered stubs
         */
        public Dictionary<int, GDsStub> GetRegisteredStubMap()
        {
            return m_mapRegisteredStubsMap;
        }

        /*
         Searches for a stub with the registry
         * Returns the stub found.
         */
        public GDsStub FindStubByRegisteredID(int iRegID)
        {
            GDsStub pStub = null;
            m_mapRegisteredStubsMap.TryGetValue(iRegID, out pStub);
            return pStub;
        }

        /// <summary>
        /// Acceptor managers and stubs with auto-reconnect off take the first branch and are queued
        /// for deletion. Connector stubs with auto-reconnect on take the second branch and are
        /// queued for reconnect. Example: a connector stub with auto-reconnect on going RUNNING to
        /// DISCONNECTED is removed from the running map by StubID and recycled with
        /// GDS_SR_RECONNECT, so the next Run resets its ID and calls Connect(false).
        /// </summary>
        protected void _StateToDisconnected(GDsStub stub, int iOrgState)
        {
            if ((StubManagerType() == GDS_STUB_MANAGER.GDS_SM_TYPE_ACCEPTOR) || (false == stub.AutoReconnect()))
            {
                bool bExist = false;

                int eReason = 0;

                // An original state outside the three handled here leaves eReason at 0, which is
                // passed unchanged to AddToRecycledStub.
                if (iOrgState == GDS_STUB.GSS_STATE_CONNECTING || iOrgState == GDS_STUB.GSS_STATE_CONNECTING_WAIT)
                {
                    bExist = GetConnectingStubList().Remove(stub);
                    if ((StubManagerType() == GDS_STUB_MANAGER.GDS_SM_TYPE_ACCEPTOR) && (true == stub.AutoReconnect()))
                    {
                        eReason = GDS_STUB_MANAGER.GDS_SR_DEL_STUB;
                    }
                    else
                    {
                        eReason = GDS_STUB_MANAGER.GDS_SR_DEL_STUB;
                    }
                }
                else if (iOrgState == GDS_STUB.GSS_STATE_CONNECTED)
                {
                    bExist = GetConnectedStubList().Remove(stub);
                    eReason = GDS_STUB_MANAGER.GDS_SR_DEL_STUB;
                }
                else if (iOrgState == GDS_STUB.GSS_STATE_RUNNING)
                {
                    // Removal is by StubID, so the stub's ID must still be the one it had when it
                    // entered the running map.
                    bExist = GetRunningStubMap().Remove(stub.StubID()) ? true : false;
                    eReason = GDS_STUB_MANAGER.GDS_SR_DEL_STUB;
                }
                else
                {
                    //Wrong original state -- It's caused that the stub is not in correct list.
                }
                // A failed removal is only logged; the stub is still recycled and the disconnect
                // still reported.
                if (!bExist)
                {
                    int iLastState = stub.LastStubState();
                    GUtDebug.Print(string.Format("GDsStubManager_OnStubStateChanged Fail.. Stub Type: {0}, Stub ID: {1}, OldState: {2} --> NewState: {3}, LastState: {4}", stub.StubType(), stub.StubID(), iOrgState, GDS_STUB.GSS_STATE_DISCONNECTED, iLastState));
                }

                AddToRecycledStub(stub, eReason);
                // Runs after recycling, so _EventDisconnectMsg reads the recycle action set just
                // above.
                _EventDisconnectMsg(stub);
            }
            else
            {
                bool bExist = false;

                if (iOrgState == GDS_STUB.GSS_STATE_CONNECTING || iOrgState == GDS_STUB.GSS_STATE_CONNECTING_WAIT)
                {
                    bExist = GetConnectingStubList().Remove(stub);
                }
                else if (iOrgState == GDS_STUB.GSS_STATE_CONNECTED)
                {
                    bExist = GetConnectedStubList().Remove(stub);
                }
                else if (iOrgState == GDS_STUB.GSS_STATE_RUNNING)
                {
                    bExist = GetRunningStubMap().Remove(stub.StubID()) ? true : false;
                }
                else
                {
                    //Wrong original state -- It's caused that the stub is not in correct list.
                }
                if (!bExist)
                {
                    int iLastState = stub.LastStubState();
                    GUtDebug.Print(string.Format("GDsStubManager_OnStubStateChanged Fail.. Stub Type: {0}, Stub ID: {1}, OldState: {2} --> NewState: {3}, LastState: {4}", stub.StubType(), stub.StubID(), iOrgState, GDS_STUB.GSS_STATE_DISCONNECTED, iLastState));
                }

                AddToRecycledStub(stub, GDS_STUB_MANAGER.GDS_SR_RECONNECT); 	//Put the stub into the recycled connect list
                _EventDisconnectMsg(stub);
            }
        }

        /// <summary>
        /// Works through the registry map, so only registered stubs are disconnected. Passing false
        /// first turns off each stub's auto-reconnect, which sends its disconnect through the
        /// delete branch of _StateToDisconnected.
        /// </summary>
        public void DisconnectAllStubs(bool bAllowReconnect)
        {
            // Covers calls made after Dispose has nulled the map.
            if (null == m_mapRegisteredStubsMap)
                return;

            foreach (var kv in m_mapRegisteredStubsMap)
            {
                GDsStub p = kv.Value;
                if (!bAllowReconnect) p.AutoReconnect(false);
                p.Disconnect(GDS_STUB.GSDR_QUIT, 0, true);
            }
        }

        public virtual int StubType()
        {
            return m_iRegisteredStubType;
        }

        /*
         Sets a message factory for the stubs from the stub manager. Please remane
         that a stub without any message factory cannot do serialization
         * pFactory.
         */
        public void SetMsgFactory(GDsSerializableFactory pFactory)
        {
            m_MsgFactory = pFactory;
        }

        /*
         Sets a message handler to the GDsMsg
         */
        public void SetMsgHandler(GDsMsgHandler pHandler, bool bChainOrgHandler)
        {
            if (bChainOrgHandler && pHandler != null)
            {
                pHandler.ChainParentMsgHandler(m_MsgHandler);
            }
            m_MsgHandler = pHandler;
        }

        /// <summary>
        /// With chaining, pHandler becomes the parent of the current handler, or becomes the
        /// handler itself when none is set; without chaining it simply replaces the current
        /// handler.
        /// </summary>
        public void SetParentMsgHandler(GDsMsgHandler pHandler, bool bChainOrgHandler)
        {
            if (bChainOrgHandler)
            {
                if (null != m_MsgHandler)
                {
                    m_MsgHandler.ChainParentMsgHandler(pHandler);
                }
                else
                {
                    m_MsgHandler = pHandler;
                }
            }
            else
            {
                m_MsgHandler = pHandler;
            }
        }

        /*
         Gets the message handler.
         */
        public GDsMsgHandler GetMsgHandler()
        {
            return m_MsgHandler;
        }

        /// <summary>
        /// Recycled stubs are not counted.
        /// </summary>
        public int GetTotalNumStubs()
        {
            return GetRunningStubMapSize() + GetConnectedStubListSize() + GetConnectingStubListSize();
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the router-system ID is registered to a
        /// system of another type.
        /// </summary>
        public GDsRouterSystem GetRouterSystem()
        {
            if (null == GetParentApp())
            {
                return null;
            }
            return (GDsRouterSystem)GetParentApp().GetSystem(GDS_SYSTEM_ID.GSI_ROUTER_SYSTEM);
        }

        /*
         Creates a new stub
         * Returns the new stub
         */
        internal virtual GDsStub _NewStub()
        {
            return null;
        }

        /*
         Destroys disconnected stubs
         */
        protected void _DestroyDisConnected()
        {
            if (null == m_listRecycledStubs)
            {
                return;
            }
            if (m_listRecycledStubs.Count == 0)
            {
                return;
            }

            GDsStub[] keyAry = new GDsStub[m_listRecycledStubs.Count];
            m_listRecycledStubs.Keys.CopyTo(keyAry, 0);
            foreach (var p in keyAry)
            {
                GDsStub pStub = p;

                if (pStub.RecycleAction() == GDS_STUB_MANAGER.GDS_SR_DEL_STUB)
                {
                    //Destroy the stub -- do not handle it as now.
                }
                else if (pStub.RecycleAction() == GDS_STUB_MANAGER.GDS_SR_RECONNECT)
                {
                    pStub.ResetStubID();
                    pStub.Connect(false);
                    continue;
                }
                else
                {
                    GUtDebug.Print("_DestroyDisConnected", "unhandled stub...");
                }
                //If it's destroyed, remove it from the registered ID.
                UnRegisterStub(pStub);
            }

            // Empties the dictionary even of reconnect-marked stubs whose Connect did not remove
            // them.
            m_listRecycledStubs.Clear();
        }

        /*
         Registers a stub. The registry will automatically allocates an available ID for a stub.
         * pStub - the stub will be registered.
         */
        public void RegisterStub(GDsStub pStub)
        {
            int iReg = m_regIDAllocator.GetUnusedID();
            GetRegisteredStubMap().Add(iReg, pStub);
            pStub._SetStubRegistry(iReg, this);
        }

        /*
         Unregisters specified stub.
         * pStub - stub
         */
        public void UnRegisterStub(GDsStub pStub)
        {
            if (pStub.StubRegID() != 0)
            {
                pStub.AutoReconnect(false);
                //Disconnect manually and directly.
                pStub.Disconnect(GDS_STUB.GSDR_OZER_QUIT, 0, true);
                GetRegisteredStubMap().Remove(pStub.StubRegID());
                pStub._SetStubRegistry(0, null);
            }

            UnRegisterStubInnerID(pStub);
        }

        /*
         Handle the disconnected stub.
         */
        protected void _StateToConnecting(GDsStub stub, int iOrgState)
        {
            if (iOrgState == GDS_STUB.GSS_STATE_DISCONNECTED)
            {
                m_listRecycledStubs.Remove(stub);
                GetConnectingStubList().Add(stub);		//Add to connection stub lists.	
            }
            else if (iOrgState == GDS_STUB.GSS_STATE_CONNECTING_WAIT)
            {
                //reason : timeout reconnect
            }
            else
            {
                GUtDebug.Print(string.Format("GDsStubManager::_OnStubStateChanged() error ! The Org State: {0} is incorrect...", iOrgState));
            }
        }

        internal void _SetParentApp(GDsApp app)
        {
            m_ParentApp = app;
        }

        internal int _GetRegisteredStubType()
        {
            return m_iRegisteredStubType;
        }

        internal void _SetRegisteredStubType(int iRegisteredStubType)
        {
            m_iRegisteredStubType = iRegisteredStubType;
        }

        /// <summary>
        /// The stub is moved only if it was in the connecting list; otherwise nothing changes, and
        /// iOrgState is not consulted.
        /// </summary>
        protected void _StateToConnected(GDsStub stub, int iOrgState)
        {
            if (stub.ShowConnectErrMsg())
            {
                GUtDebug.Print("A stub has been connected...");
            }
            //Trace: It may be a stub be continued connect...
            if (m_listConnectingStubs.Remove(stub))
            {
                m_listConnectedStubs.Add(stub);		//Add to connected stub lists.
            }
        }

        /// <summary>
        /// Promotion happens only from CONNECTED and only for a stub found in the connected list. A
        /// StubID already in the running map gets the stub disconnected with GSDR_NETERR instead.
        /// </summary>
        protected void _StateToRunning(GDsStub stub, int iOrgState)
        {
            if (iOrgState == GDS_STUB.GSS_STATE_CONNECTED)
            {
                if (m_listConnectedStubs.Remove(stub))
                {
                    if (m_mapRunningStubs.ContainsKey(stub.StubID()))
                    {
                        //error processing, it maybe cause from handler delay, 
                        GUtDebug.Print(string.Format("Insert running stub - {0}#{1} fail, delete stub", stub.StubName(), stub.StubID()));
                        stub.Disconnect(GDS_STUB.GSDR_NETERR, 0, true);
                    }
                    else
                    {
                        m_mapRunningStubs.Add(stub.StubID(), stub);
                        GUtDebug.Print(string.Format("An connected stub ({0}#{1}) has completed hand-shaking", stub.StubName(), stub.StubID()));
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the stub in the connecting list, where _StateToDisconnected and
        /// _StateToConnecting expect to find it.
        /// </summary>
        protected void _StateToConnectingWait(GDsStub stub, int iOrgState)
        {
        }

    } ///GDsStubManager
}
