/*
 * Base for objects kept in step across stubs, holding a combined sync type/id key, an owner or
 * proxy role, a connection state and per-frequency-group timestamps. SetSyncSystem must run before
 * Connect or Disconnect(GDsStubTypeID), which use the system without a null check.
 * RegisterSyncTypeID then adds the object to that system. Connect makes the object a proxy and
 * registers it as connecting. Repeated _ConnectProcess calls with elapsed time send the connect
 * after a delay, retry and time out. _Disconnect is the shared teardown.
 */
namespace GLib.Network
{
    public abstract class GScSyncBase
    {
        public const int CLS_TP_OBJ = 1;
        public const int CLS_TP_MAP = 2;

            public const int SYNCROLE_OWNER = 0;
            public const int SYNCROLE_PROXY = 1;

            public const int CON_STATE_DISCONNECTED = 0;
            public const int CON_STATE_ATTEMPT_CONNECT = 1;
            public const int CON_STATE_CONNECTING = 2;
            public const int CON_STATE_CONNECTED = 3;

            /// <summary>
            /// Short aliases for the role and connection-state constants above.
            /// </summary>
            public const int SR_OWNER = SYNCROLE_OWNER;
            public const int SR_PROXY = SYNCROLE_PROXY;
            public const int CS_CONNECTING = CON_STATE_CONNECTING;
            public const int CS_CONNECTED = CON_STATE_CONNECTED;

            public static class META_CLASS
            {
                public const int prop_NormalObj = CLS_TP_OBJ;
                public const int prop_MapObj = CLS_TP_MAP;
            }

            /// <summary>
            /// Switch-result and disconnect-reason codes mapped onto GScBase values.
            /// </summary>
            public const int SW_SR_NOT_PROXY = GScBase.SW_SR_NOT_PROXY;
            public const int SW_SR_NOT_OWNER = GScBase.SW_SR_NOT_OWNER;
            public const int SW_SR_NOT_FOUND = GScBase.SW_SR_NO_SYNCOBJ;

            public const int DR_NOT_FOUND = GScBase.DISCONNECT_NO_SYNCOBJ;
            public const int DR_DENY_CONNECT = GScBase.DISCONNECT_NO_SYNCMAP;
            public const int DR_CONNECTION_BROKEN = GScBase.DISCONNECT_SYSTEM_CALL;

            public const int SR_STATE_NO_SWITCH = 0;
            public const int SR_STATE_SWITCHING = 1;

            public const int SYNC_LEVEL_DL_MAX = GScBase.SYNC_ELEMENT_LEVEL_MAX;
            public const int SYNC_LEVEL_UL_NONE = 0;

    	protected GScSyncSystem m_pSyncSystem;
        int _m_iSyncTypeID;
        int _m_eSyncRole;
        protected GDsStubTypeID _m_ConnectSyncStubID;
        int _m_eConnectionState;
        float _m_fConnectingTime;
        float _m_fAttemptConnectTime;
        float _m_fAttemptConnectingTimeInteval;
        /// <summary>
        /// One rolling counter per frequency group, sized in SetSyncSystem; 0xFFFF marks a group
        /// that has not been counted yet.
        /// </summary>
        ushort[] _m_wTimeStamp;
        /// <summary>
        /// Per-group counts read by GetFreqGroupCount; SetSyncSystem resizes the array to the group
        /// count.
        /// </summary>
        internal int[] m_vFreqGroupCount;
        static int _m_iSyncBaseCounter;

        public abstract int ClassType();
        public abstract void OnConnected();
        public abstract void OnDisconnected(int eDisconnectRslt);

        /// function: _SendConnect()
        protected abstract bool _SendConnect(GDsStub pStub);

        /// function: _SendDisconnect()
        protected abstract bool _SendDisconnect(GDsStub pStub);


        public GScSyncBase()
        {
    		m_pSyncSystem = null;
            
	    	_m_iSyncTypeID	= 0;
            _m_eSyncRole = 0;
            _m_ConnectSyncStubID = new GDsStubTypeID();
            _m_eConnectionState = 0;
            _m_fConnectingTime = 0;
		    _m_fAttemptConnectTime = 0;
		    _m_fAttemptConnectingTimeInteval = 0;
            _m_wTimeStamp = null;
        }

        ~GScSyncBase()
        { 
        }

	    /// function: SetSyncSystem() 
        public void SetSyncSystem(GScSyncSystem pSyncSystem)
        {
			// A null system only clears the pointer and keeps the old arrays. Otherwise the
			// timestamps are rebuilt to the frequency table length plus one, so a 3-entry table
			// gives 4 groups all set to 0xFFFF. Array.Resize keeps any existing group counts.
			m_pSyncSystem	= pSyncSystem;

            if (m_pSyncSystem == null)
                return;

			_m_wTimeStamp = null;

            // Freq = 0表示不适用于频率表，先GC不处理，但之后可能有其他用途。
			int	iGroupNum	= this.GetSyncSystem().GetSyncObjectUpdateFrequency().Length + 1;	
            _m_wTimeStamp = new ushort[iGroupNum];

			for(int i = 0; i < iGroupNum; i++)
				_m_wTimeStamp[i] = 0xFFFF;

            System.Array.Resize(ref m_vFreqGroupCount, iGroupNum);
        }

	    /// function: GetSyncSystem() 
        public GScSyncSystem GetSyncSystem()
        {
			return m_pSyncSystem;
        }

	    /// function: SyncType() 
        public int SyncType()
        {
			return GScBase.GetSyncType(_m_iSyncTypeID);
        }

        /// function: SyncID() 
        public int SyncID()
        {
            return GScBase.GetSyncID(_m_iSyncTypeID);
        }

        /// function: SyncTypeID() 
        public int SyncTypeID()
        {
            return _m_iSyncTypeID;
        }

        /// function: RegisterSyncTypeID() 
        /// register synchronization type and id
        public void RegisterSyncTypeID(int iSyncTypeID)
        {
		    // Splits the combined key and goes through the two-part overload, so the same
		    // unregister-first path applies.
		    int iSyncType = GScBase.GetSyncType(iSyncTypeID);
            int iSyncID = GScBase.GetSyncID(iSyncTypeID);

		    RegisterSyncTypeID(iSyncType, iSyncID);
        }

        /// function: RegisterSyncTypeID() 
        /// register synchronization type and id
        public void RegisterSyncTypeID(int iSyncType, int iSyncID)
        {


            // A nonzero key means the object is already registered, so re-registering first
            // disconnects everything and drops the old key.
            if (_m_iSyncTypeID != 0)
            {
			    UnRegisterSyncTypeID();
            }

    		_m_iSyncTypeID	= GScBase.GetSyncTypeID(iSyncType, iSyncID);

            // Registration with the system happens only here; attaching a system later through
            // SetSyncSystem does not register the object.
            if (m_pSyncSystem != null)
            {
				m_pSyncSystem._RegisterSyncBase(this);
            }

		    _OnSyncTypeIDRegistered();
        }

        /// function: UnRegisterSyncTypeID() 
        public void UnRegisterSyncTypeID()
        {
            // Zero marks the object as unregistered, so a second call does nothing.
            if (_m_iSyncTypeID != 0)
            {
    			// 这样会呼叫对方的OnDisconnected()
			    DisconnectAll();

                if (m_pSyncSystem != null)
                {
				    m_pSyncSystem._UnRegisterSyncBase(this); 
                }
			    _m_iSyncTypeID	= 0;
            }
        }


        /// function: SyncRole() 
        public int SyncRole() 
        {
            return _m_eSyncRole;
        }

	    /// function: GetStub() 
        public GDsStub GetStub(GDsStubTypeID stubID)
        {
            if (m_pSyncSystem != null)
            {

                return m_pSyncSystem.GetStub(stubID);
            }

            return null;
        }

	    /// function: TimeStamp() 
        public ushort TimeStamp(int iFreqID)
        {
            // Throws if the array was never built or iFreqID is past its end.
            return _m_wTimeStamp[iFreqID];
        }

	    /// function: InitTimeStamp() 
        public void InitTimeStamp(ushort wTimeStamp, int iFreqID)
        {
            // Allocates only when no array exists; an existing shorter array throws for a larger
            // iFreqID.
            if (_m_wTimeStamp == null)
            {
                _m_wTimeStamp = new ushort[iFreqID + 1];
            }

            _m_wTimeStamp[iFreqID] = wTimeStamp;

            if (m_pSyncSystem == null)
                return;

            System.Collections.Generic.Dictionary<GScSyncStub, GScSyncStub> pSubscriberMap =
                m_pSyncSystem.GetSubscribers(this.SyncTypeID());

	    	if (pSubscriberMap == null)
		    	return;

            // Each subscriber stub receives the new stamp for this object.
            foreach (GScSyncStub pStub in pSubscriberMap.Values)
            {
                 pStub.UpdateTimeStamp(this, wTimeStamp); 
            }
        }

	    /// function: ConnectionState() 
        public int ConnectionState()
        {
            return _m_eConnectionState;
        }

	    /// function: ConnectSyncStubTypeID() 
        public GDsStubTypeID ConnectSyncStubTypeID()
        {
            return _m_ConnectSyncStubID;
        }

	    /// function: Connect() 
        public bool Connect(GDsStubTypeID syncStubID, float fDelayTime)
        {

            // Proceeds only when disconnected or when no target is assigned; otherwise it returns
            // false and changes nothing.
            if (ConnectionState() == GScSyncBase.CON_STATE_DISCONNECTED
                || !ConnectSyncStubTypeID().IsAssigned())
            {
                _SyncRole(GScSyncBase.SYNCROLE_PROXY);

                _m_ConnectSyncStubID = new GDsStubTypeID(syncStubID);

                // Timers restart so that the first attempt waits fDelayTime; after that,
                // _ConnectProcess uses the fixed retry interval.
                _ConnectionState(GScSyncBase.CON_STATE_ATTEMPT_CONNECT);
                _m_fConnectingTime = 0;
                _m_fAttemptConnectingTimeInteval = fDelayTime;
                _m_fAttemptConnectTime = 0;

                // Throws if no sync system is attached.
                m_pSyncSystem._RegisterConnectingSyncBase(this);

                return true;
            }

            return false;
        }


	    /// function: Disconnect() 
        public void Disconnect()
        {
            // Sends the disconnect to the target, or to every connected stub for an owner, and
            // fires OnDisconnected only if this object is a proxy.
            _Disconnect((int)GScErrCode.scSCHER_DISR_TRY_DISCONN, true, true, null, false);	
        }

	    /// function: DisconnectAll() 
        public void DisconnectAll()
        {
            // bAll messages every stub holding a connection record for this object and always
            // hands the role back to owner.
            _Disconnect((int)GScErrCode.scSCHER_DISR_TRY_DISCONN, true, true, null, true);	
        }

	    /// function: Disconnect() 
        public void Disconnect(GDsStubTypeID StubID)
        {
			GDsStub pStub = m_pSyncSystem.GetStub(StubID);

		    Disconnect(pStub);
        }

	    /// function: Disconnect() 
        public void Disconnect(GDsStub pStub)
        {
            // Only this stub is sent a disconnect, and OnDisconnected is not called.
            _Disconnect((int)GScErrCode.scSCHER_DISR_TRY_DISCONN, true, false, pStub, false);
        }

	    /// function: IsConnected() 
        public bool IsConnected(GDsStubTypeID StubID)
        {
            if (m_pSyncSystem != null)
                return m_pSyncSystem.IsConnected(this, StubID);
            return false;
        }

        public bool IsConnected()
        {

			return IsConnected(ConnectSyncStubTypeID());
        }

        public int GetFreqGroupCount(int iFreqID)
        {
            // Ids past the end return 0; a negative id or a missing array throws.
            if (iFreqID < m_vFreqGroupCount.Length)
                return m_vFreqGroupCount[iFreqID];
		    return 0;
        }

        public string DumpTypeID()
        {
            string tmp = string.Format("{0},{1}", SyncType(), SyncID());
            return tmp;

        }

        public string DumpSubscriber()
        {
            // Each subscriber's id is followed by a comma, including a trailing one; the result is
            // empty without a system or subscribers.
            string tmp = string.Empty;

            if (m_pSyncSystem != null)
            {
                var sub = m_pSyncSystem.GetSubscribers(this.SyncTypeID());
                if (sub != null)
                {
                    foreach (GScSyncStub sync in sub.Values)
                    {
                        tmp += string.Format("{0},",sync.DumpTypeID());
                    }
                }
            }

            return tmp;
        }

        //internal functions
        /// function: _ConnectProcess() 
        internal void _ConnectProcess(float fTimePass)
        {
            // Advances the connect state machine by fTimePass seconds. Connecting time accumulates
            // in both the attempt and connecting states. For example, Connect with delay 0.5 and
            // ticks of 0.2 makes the attempt on the third tick, at attempt time 0.6. After each
            // attempt, sent or not, the next one waits MAX_SYNCMAP_ATTEMPT_CONNECT_TIME.
            if (m_pSyncSystem == null)
                return;

            // Once connected, the object is removed from the system's connecting set and nothing
            // else runs.
            if (ConnectionState() == CON_STATE_CONNECTED)
            {
                if (m_pSyncSystem != null)
                    m_pSyncSystem._UnRegisterConnectingSyncBase(this);
                return;
            }

            // Owners never connect; the call only logs.
            if (SyncRole() == SYNCROLE_OWNER)
            {
                GUtDebug.Print("GScSyncBase::_ConnectProcess() warning!", "Can't run connection process when Obj's SyncRole is owner !");
                return;
            }

            _m_fConnectingTime += fTimePass;

            if (_m_fConnectingTime >= GScBase.MAX_SYNCMAP_CONNECTING_TIME)
            {

                _m_fConnectingTime = 0;

                if (m_pSyncSystem != null)
                    m_pSyncSystem._UnRegisterConnectingSyncBase(this);
                GUtDebug.Print("SyncObj", string.Format("Connecting time is over {0} second, set disconnect(timeout..)", GScBase.MAX_SYNCMAP_CONNECTING_TIME));
                // A timeout tears down without sending messages but still fires OnDisconnected for
                // the proxy, then forces the disconnected state.
                _Disconnect((int)GScErrCode.scSCHER_DISC_CONN_TIMEOUT, false, true, null, false);
                _ConnectionState((int)GScSyncBase.CON_STATE_DISCONNECTED);
                return;
            }

            if (ConnectionState() == CON_STATE_ATTEMPT_CONNECT)
            {
                _m_fAttemptConnectTime += fTimePass;

                if (_m_fAttemptConnectTime >= _m_fAttemptConnectingTimeInteval)
                {
                    // The state moves to connecting only if the stub exists, a connected record
                    // was created and the connect message was sent; otherwise it stays in the
                    // attempt state and retries.
                    GDsStub pStub = GetStub(ConnectSyncStubTypeID());
                    if (pStub != null)
                    {
						GScConnectedSyncBase pConnectedSyncBase = m_pSyncSystem._CreateConnectedSyncBase(this, ConnectSyncStubTypeID());

						if ((pConnectedSyncBase != null) &&
							(_SendConnect(pStub)))
						{
                            _ConnectionState((int)GScSyncBase.CON_STATE_CONNECTING);
						}
                    }

                	_m_fAttemptConnectingTimeInteval =  GScBase.MAX_SYNCMAP_ATTEMPT_CONNECT_TIME;
                    _m_fAttemptConnectTime = 0;
                }
            }
        }


        /// function: _Disconnect() 
        internal void _Disconnect(int eDisconnectRslt, bool bSendMsg, bool bCallback, GDsStub pStubEx, bool bAll)
        {
            // With bSendMsg, the recipients depend on the case. All connected stubs get the
            // disconnect when bAll is set or for an owner with no stub given; only pStubEx gets it
            // when a stub is given; otherwise the proxy's target does. The target id is cleared
            // when its stub was messaged. Connection records and the connecting and role-switching
            // registrations are then dropped, and state and role are updated.
            if (m_pSyncSystem == null)
                return;

			// This is evaluated before the role can change below, so an object that was a proxy on
			// entry still gets its callback after turning owner.
			bCallback = bCallback && (SyncRole() == SYNCROLE_PROXY);

            if (bSendMsg)
            {
                if (bAll || ((SyncRole() == SYNCROLE_OWNER) && (pStubEx == null)))
                {
					// Sends run over a copy of the stub map's values, so the loop does not
					// enumerate the live map.
					GScSyncStub[] aSyncStubList = new GScSyncStub[m_pSyncSystem.SyncStubMap().Count];
					
					m_pSyncSystem.SyncStubMap().Values.CopyTo(aSyncStubList, 0);

                    foreach (GScSyncStub pSyncStub in aSyncStubList)
                    {
                        if (pSyncStub.FindConnectedSyncBase(this) != null)
                        {
							GDsStub pStub = GetStub(pSyncStub.StubTypeID());

                    		if (pStub != null)
                    		{
								_SendDisconnect(pStub);
                    		}
                        }
                    }

                    _m_ConnectSyncStubID = new GDsStubTypeID();
                }
                else if (pStubEx != null)
                {
                    _SendDisconnect(pStubEx);
                    GDsStub pStub = GetStub(ConnectSyncStubTypeID());
                    if (pStub == pStubEx)
                    {
                        _m_ConnectSyncStubID = new GDsStubTypeID();
                    }
                }
                else if (SyncRole() == SYNCROLE_PROXY)
                {
                    GDsStub pStub = GetStub(ConnectSyncStubTypeID());
                    if (pStub != null)
                    {
						_SendDisconnect(pStub);
                    }
                    _m_ConnectSyncStubID = new GDsStubTypeID();
                }
            }

            m_pSyncSystem._DeleteConnectedSyncBase(this, pStubEx, bAll);

			m_pSyncSystem._UnRegisterConnectingSyncBase(this);
			m_pSyncSystem._UnRegisterSyncRoleSwitchingSyncBase(this);// 用在Map切换

			// A proxy that is already disconnected stops here, with no role change and no
			// callback.
			if ((SyncRole() == SYNCROLE_PROXY) && (ConnectionState() == CON_STATE_DISCONNECTED))
				return;

			if (SyncRole() == SYNCROLE_PROXY)
			{
				// A proxy becomes disconnected only when it has no target or no remaining
				// connections.
				if (!ConnectSyncStubTypeID().IsAssigned()
					|| (m_pSyncSystem.CountConnection(this) == 0))
				{
					_ConnectionState(GScSyncBase.CON_STATE_DISCONNECTED);
				}
			}

        	if (pStubEx != null)
        	{
                GDsStubTypeID pStubID = new GDsStubTypeID(pStubEx.StubType(), pStubEx.StubID());
                if (pStubID.CompareTo(ConnectSyncStubTypeID()) == 0)
                {
					_SyncRole(SYNCROLE_OWNER);
					_OnDisconnectOwner();
                }
        	}
        	// Disconnecting everything, or a proxy dropping its own target, hands ownership back
        	// to this object.
        	if (bAll || ((SyncRole() == SYNCROLE_PROXY) && (pStubEx == null)))
        	{
				_SyncRole(SYNCROLE_OWNER);
				_OnDisconnectOwner();
        	}

	    	if (bCallback)
		        OnDisconnected(eDisconnectRslt);
        }

        /// function: _ConnectionState() 
        internal void _ConnectionState(int eState)
        {
            // Any state other than attempting or connecting drops the object from the system's
            // connecting set.
            _m_eConnectionState = eState;
            if (_m_eConnectionState != CON_STATE_CONNECTING &&
                _m_eConnectionState != CON_STATE_ATTEMPT_CONNECT)
            {    
                if (m_pSyncSystem != null)
                    m_pSyncSystem._UnRegisterConnectingSyncBase(this);
			}
        }

	    protected virtual void _OnDisconnectOwner()
	    {;}

		internal void _SetSyncSystem(GScSyncSystem pSyncSystem)
		{
			// Sets only the pointer; unlike SetSyncSystem, it leaves timestamps and group counts
			// as they are.
			m_pSyncSystem = pSyncSystem;

		} 

		protected void _SyncRole(int eRole)
		{
			_m_eSyncRole = eRole;

		}

        internal void _CountTimeStamp(int iFreqID)
        {
            // Wraps past 65530 to 0, and the initial 0xFFFF overflows to 0 on the first count. So
            // 65530 becomes 65531 and then 0, while a fresh group starts at 0.
            if (_m_wTimeStamp == null)
                return;

            _m_wTimeStamp[iFreqID]++;

            if (_m_wTimeStamp[iFreqID] > 65530)
                _m_wTimeStamp[iFreqID] = 0;
        }

		protected virtual void _OnSyncTypeIDRegistered()
		{;}
    };
}
