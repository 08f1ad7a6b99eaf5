/*
 * A sync object holding containers keyed by int id. Insert, Erase and Detach are refused on a
 * proxy. Each accepted change records the id in the inserted or erased set of each subscriber's
 * connected map, skipping the stub that is this map's connect target, and bumps timestamp group 0.
 * Connect and disconnect messages carry the sync key and that timestamp, so TimeStamp(0) must
 * exist when they are sent.
 */
namespace GLib.Network
{
    public abstract class GScSyncMap
        : GScSyncBase
    {
        System.Collections.Generic.Dictionary<int, GScContainer> m_pContainerMap;

        public GScSyncMap()
            : base()
        {
            m_pContainerMap = new System.Collections.Generic.Dictionary<int, GScContainer>();
        }

        ~GScSyncMap()
        {
            // Runs only when the garbage collector finalizes the map, so this unregister and its
            // disconnects happen at no fixed time.
            this.UnRegisterSyncTypeID();
        }

        public override int ClassType()
        {
            return (int)GScClsType.scSCHER_CLS_TP_SYNCMAP;
        }

        public abstract GScContainer NewContainer();

	    /// function: Insert() 
        public bool Insert(int iContainerID, GScContainer pContainer)
        {
            // Proxies cannot change the map. A duplicate id makes Dictionary.Add in _Insert throw
            // ArgumentException.
            if (SyncRole() == GScSyncBase.SYNCROLE_PROXY)
                return false;
            return _Insert(iContainerID, pContainer, true);
        }

	    /// function: Erase() 
        public bool Erase(int iContainerID)
        {
            // Id 0 is rejected here and in Detach.
            if (iContainerID == 0)
                return false;

            if (SyncRole() == GScSyncBase.SYNCROLE_PROXY)
                return false;
            return _Erase(iContainerID, true);
        }

	    /// function: Erase() 
        public bool Erase(GScContainer pContainer)
        {
            // Only a container whose back-reference points at this map can be erased through it.
            if (pContainer._GetSyncMap() != this)
                return false;

            return Erase(pContainer.ContainerID());
        }

	    /// function: Detach() 
        public bool Detach(int iContainerID)
        {
            if (iContainerID == 0)
                return false;

            if (SyncRole() == GScSyncBase.SYNCROLE_PROXY)
                return false;

            GScContainer pContainer = null;
            m_pContainerMap.TryGetValue(iContainerID, out pContainer);
            // A missing container, or one linked to another map, returns false before anything is
            // removed; a detached id still reaches subscribers as erased.
            if (pContainer != null && pContainer._GetSyncMap() == this)
            {
                pContainer._SetSyncMap(null);
            }
            else
                return false;
            return _Detach(iContainerID);
        }

	    /// function: Detach() 
        public bool Detach(GScContainer pContainer)
        {
            if (pContainer.ContainerID() == 0)
                return false;

            if (SyncRole() == GScSyncBase.SYNCROLE_PROXY)
                return false;

            if (pContainer != null && pContainer._GetSyncMap() == this)
            {
                pContainer._SetSyncMap(null);
            }
            else
                return false;
            return _Detach(pContainer.ContainerID());
        }

	    /// function: Find() 
        public GScContainer Find(int iContainerID)
        {
            GScContainer pContainer = null;
            m_pContainerMap.TryGetValue(iContainerID, out pContainer);
            return pContainer;
        }

	    /// function: Size() 
        public int Size()
        {
            // Returns zero when ReplaceContainerMap installed null.
            return m_pContainerMap != null ? m_pContainerMap.Count : 0;
        }

        public  System.Collections.Generic.Dictionary<int, GScContainer> GetContainerMap()
	    {
		    return m_pContainerMap;
	    }

        public System.Collections.Generic.Dictionary<int, GScContainer> ReplaceContainerMap(System.Collections.Generic.Dictionary<int, GScContainer> pContainerMap, bool bAutoDelMap)
	    {
            // Swaps in the given map and returns the old one; container back-references are not
            // relinked, and no inserted or erased ids are recorded.
            System.Collections.Generic.Dictionary<int, GScContainer> pOldContainerMap = m_pContainerMap;

		    m_pContainerMap = pContainerMap;

		    return pOldContainerMap;
	    }

	    public override void OnConnected()
	    {;}

	    public override void OnDisconnected(int eDisconnectRslt)
	    {;}

        public virtual void OnDirty(GScContainer pContainer)
	    {;}

        public virtual void OnContainerInserted(GScContainer pContainer)
	    {;}

        public virtual void OnContainerChanged(GScContainer pContainer)
	    {;}

        public virtual void OnErase(GScContainer pContainer)
	    {;}

        public virtual void OnErased(int iContainerID)
	    {;}

        protected override bool _SendConnect(GDsStub pStub)
	    {
            GScMapMsgConnect msgConnect = new GScMapMsgConnect();
		    msgConnect.m_iSyncTypeID = this.SyncTypeID();
            msgConnect.m_iSyncTimeStamp = this.TimeStamp(0);

            bool bRslt = pStub.SendMsg(msgConnect);
		    return bRslt;
        }

	    protected override bool _SendDisconnect(GDsStub pStub)
	    {
		    // Without a sync system, nothing is sent and false is returned.
		    if (this.GetSyncSystem() == null)
			    return false;

		    GScMapMsgDisconnect msgDisconnect = new GScMapMsgDisconnect();
            msgDisconnect.m_iSyncTypeID = this.SyncTypeID();
            msgDisconnect.m_iSyncTimeStamp = this.TimeStamp(0);

            return pStub.SendMsg(msgDisconnect);
	    }

	    // 仅供GScContainer时供自呼叫用
        internal void _SetDirty(GScContainer pContainer, bool bAll)
	    {
            // bAll also notifies the connect target's stub, which the plain insert path skips.
            _InsertToAllInsertedIDSet(pContainer.ContainerID(), bAll);
            OnDirty(pContainer);
	    }

        // internal functions def
        internal bool _Insert(int iContainerID, GScContainer pContainer, bool bInsertToAll)
        {
            // Add runs first, so a duplicate id throws before the container is renumbered or
            // linked.
            m_pContainerMap.Add(iContainerID, pContainer);
            pContainer.ContainerID(iContainerID);
            pContainer._SetSyncMap(this);

            _InsertToAllInsertedIDSet(iContainerID, false);

            return true;
        }

        internal bool _Erase(int iContainerID, bool bToOtherEnd)
        {
            // The container is unlinked before removal; a successful removal records the id as
            // erased.
            GScContainer container = null;
            m_pContainerMap.TryGetValue(iContainerID, out container);
            if (container != null)
            {
                container._SetSyncMap(null);
            }
            if (m_pContainerMap.Remove(iContainerID))
            {
                _InsertToAllErasedIDSet(iContainerID);
                return true;
            }
            return false;
        }

        private bool _Detach(int iContainerID)
        {
            if (m_pContainerMap.Remove(iContainerID))
            {
                _InsertToAllErasedIDSet(iContainerID);
                return true;
            }
            return false;
        }

        private void _InsertToAllInsertedIDSet(int iContainerID, bool bAll)
        {

            if (GetSyncSystem() == null)
                return;

            var subscribers = GetSyncSystem().GetSubscribers(SyncTypeID());

	        if (subscribers != null)
	        {
                foreach (GScSyncStub subscriber in subscribers.Values)
                {

                    // The subscriber whose stub id equals this map's connect target is skipped
                    // unless bAll is set. The cast throws InvalidCastException if the found
                    // connected record is not a map one.
                    if (bAll ||
                        (GDsStubTypeID)ConnectSyncStubTypeID() != (GDsStubTypeID)subscriber.StubTypeID())
                    {
						GScConnectedSyncMap pConnectedSyncMap = (GScConnectedSyncMap) subscriber.FindConnectedSyncBase(this);

                        if (pConnectedSyncMap != null)
                        {
                           pConnectedSyncMap.InsertToInsertedIDSet(iContainerID);
                        }
                    }
                }
	        }

            // Group 0 is bumped even when no subscriber was notified.
            _CountTimeStamp(0);
        }

        private void _InsertToAllErasedIDSet(int iContainerID)
        {
            if (this.GetSyncSystem() == null)
                return;

            var subscribers = GetSyncSystem().GetSubscribers(this.SyncTypeID());

	        if (subscribers != null)
	        {
                foreach (GScSyncStub subscriber in subscribers.Values)
                {

                    // Erasures are never recorded for the connect target's stub; there is no bAll
                    // override here.
                    if((GDsStubTypeID)ConnectSyncStubTypeID() != (GDsStubTypeID)subscriber.StubTypeID())
                    {
						GScConnectedSyncMap pConnectedSyncMap =
							(GScConnectedSyncMap)subscriber.FindConnectedSyncBase(this);

						if (pConnectedSyncMap != null)
						{
                            pConnectedSyncMap.InsertToErasedIDSet(iContainerID);
						}
                    }
                }

         	}

            _CountTimeStamp(0);
        }
    	protected System.Collections.Generic.Dictionary<int, GScContainer> _GetContainerMap()
        {
            return m_pContainerMap;
        }
    };
}
