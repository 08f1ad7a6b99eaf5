/*
 * Manages the real transport stubs of one connection type. Stubs are built around transport links
 * and given the manager's compression, encryption, send-period and timeout settings, and they can
 * be looked up by peer address across the running, connected and connecting collections kept by
 * the base class. Each Run call first gives the subclass a pass over its connecting stubs and then
 * runs the base update. The connector subclass opens outgoing links in ConnectTo and drives them
 * with _RunTryToConnect. The acceptor subclass owns one listening link, pulls accepted links from
 * it each frame and drives them with _RunAccepting. Virtual stub managers attach through a map
 * keyed by registration ID.
 */
using System;
using System.Collections.Generic;


namespace GLib.Network
{
	public abstract class GDsStdStubManager : GDsStubManager , IDisposable 
	{
		/// <summary>
		/// Send period handed to every stub created afterwards by _CreateStub. Existing stubs only
		/// pick up a new value through SetSendPacketTimePeriod with bOriginalStubsToo.
		/// </summary>
		private float                                   m_fSendPacketTimeInterval = 0;  // send packet immediately

		/// <summary>
		/// Both flags are copied into each new link and stub at creation. SetEncrypt only affects
		/// stubs created later, while SetCompress can also push its value to existing stubs.
		/// </summary>
		internal bool							m_bCompress      = false;
		internal bool							m_bEncrypt       = true;	
		/// <summary>
		/// Position the ID allocator resumes from, so successive automatic registrations continue
		/// from where the previous one stopped.
		/// </summary>
		private  int                            m_iLastAvailableVirStubManagerRegID = 0;
		/// <summary>
		/// Virtual stub managers keyed by the registration ID they were given. Dispose sets this to
		/// null.
		/// </summary>
		private  Dictionary<int, GDsVirStubManager>     m_mapVirStubManager;        // reg         

		public GDsStdStubManager ( int iBufferSize , GDsSerializableFactory p1 , GDsMsgHandler p2, int iProtocol, int eStubManagerType )
            : base(iBufferSize, p1, p2, iProtocol, eStubManagerType, GDS_SM_CLS_TYPE_STD)
		{
            m_mapVirStubManager = new Dictionary<int, GDsVirStubManager>();
		}

		~GDsStdStubManager ()
		{ 
			Dispose ();
		}

		/// <summary>
		/// Unregisters every virtual manager, which also clears each one's back-reference, then
		/// drops the map. Because the map becomes null, a later call such as the one from the
		/// finalizer does nothing.
		/// </summary>
		public void Dispose()
		{
			if (m_mapVirStubManager != null)
			{
                // Values are copied into a list first because _UnRegisterVirStubManager removes
                // entries from the map, and changing a dictionary while enumerating it throws.
                List<GDsVirStubManager>.Enumerator iter = new List<GDsVirStubManager>(m_mapVirStubManager.Values).GetEnumerator();
                while (iter.MoveNext())
				{
                    _UnRegisterVirStubManager(iter.Current);
				}
				m_mapVirStubManager.Clear();
				m_mapVirStubManager = null;
			}
		}

		public void 	SetEncrypt(bool b){ m_bEncrypt = b;}
		public bool   GetEncrypt(){return m_bEncrypt;}
		public bool   GetCompress(){return m_bCompress;}
        /// <summary>
        /// Looks the key up in the registration map and returns null when nothing is registered
        /// under it.
        /// </summary>
        public GDsVirStubManager FindVirStubManager(int iConnectionType)
		{
            GDsVirStubManager ret = null;
			if (m_mapVirStubManager.TryGetValue(iConnectionType, out ret))
			{
				return ret;
			}
			return null;
		}
		
		/// <summary>
		/// Builds the stub through the subclass's _NewStub, which also registers it with the
		/// manager. It then attaches the link and copies in the manager's current message factory,
		/// compression, encryption, send period and connection timeout, so the stub keeps these
		/// values until a setter pushes new ones.
		/// </summary>
		internal virtual GDsStdStub _CreateStub(GDsTransportLayerLink pLink)
		{
            GDsStdStub stub = (GDsStdStub)_NewStub();

			// overbuffer value transfer to   link
			pLink . OverBufferWarning(m_iOverBufferWarning , m_iTimeOverBufferDisconnect);
			stub . AssignLink(pLink);
			stub . SetMsgFactory( m_MsgFactory );
			stub . SetCompress(m_bCompress);
			stub . SetEncryption(m_bEncrypt);
			stub . SetSendPacketTimePeriod(m_fSendPacketTimeInterval);
			stub . SetConnectionTimeOut (m_fConnectionTimeoutTimeInterval);
		

			return stub;
		}

		protected virtual void _RunAllConnectingStubs(int iSkip,  float fTimePass){}

		/// <summary>
		/// Stores the period for future stubs. With bOriginalStubsToo it also updates every
		/// connecting, connected and running stub; each is cast to GDsStdStub, so a stub of another
		/// class in those collections raises InvalidCastException.
		/// </summary>
		public void SetSendPacketTimePeriod(float fSec, bool bOriginalStubsToo)
		{
			m_fSendPacketTimeInterval = fSec;

			if (bOriginalStubsToo)
			{
                foreach (GDsStdStub pStub in m_listConnectingStubs)
					pStub.SetSendPacketTimePeriod(fSec);
		
                foreach (GDsStdStub pStub in m_listConnectedStubs)
					pStub.SetSendPacketTimePeriod(fSec);
		
                Dictionary<int , GDsStub>.Enumerator iter = m_mapRunningStubs.GetEnumerator();
                while (iter.MoveNext())
				{
                    ((GDsStdStub)(iter.Current.Value)).SetSendPacketTimePeriod(fSec);
				}
			}
		}

		/// <summary>
		/// The push to existing stubs covers connected and running stubs only. Stubs still in the
		/// connecting list keep the value they were created with.
		/// </summary>
		public void SetCompress (bool b, bool bOriginalStubsToo)
		{
			m_bCompress = b;
			if (bOriginalStubsToo) 
			{
                foreach (GDsStdStub pStub in m_listConnectedStubs)
					pStub .SetCompress(b);

				Dictionary<int , GDsStub>.Enumerator iter = m_mapRunningStubs.GetEnumerator();
                while (iter.MoveNext())
				{
                    ((GDsStdStub)(iter.Current.Value)).SetCompress(b);
				}
			}

		}

		/// <summary>
		/// Matches on IP only: the string is parsed with port 0 and only the IP parts are compared,
		/// so two peers on one host with different ports both match. Running stubs are searched
		/// first, then connected, then connecting, and the first match wins.
		/// </summary>
		public GDsStdStub GetStdStub(string sAddr)
		{
            string sIP = new GDsAddress(sAddr, 0u).IP();

			// running
			foreach (KeyValuePair<int , GDsStub> pKV in m_mapRunningStubs )
			{
                if (((GDsStdStub)pKV.Value).GetPeerAddr().IP() == sIP)
                {
					return (GDsStdStub)pKV.Value;
				}
			}
			// connected
            foreach (GDsStub pStub in m_listConnectedStubs)
			{
                if (((GDsStdStub)pStub).GetPeerAddr().IP() == sIP)
                {
					return (GDsStdStub)pStub;
				}
			}
			
			// connecting
            foreach (GDsStub pStub in m_listConnectingStubs)
			{
                if (((GDsStdStub)pStub).GetPeerAddr().IP() == sIP)
                {
					return (GDsStdStub)pStub;
				}
			}
			
			return null;
		}
        
		/// <summary>
		/// Same search order as the string overload, but compares the full address with IsEqual.
		/// </summary>
		public GDsStdStub GetStdStub(GDsAddress sAddr)
		{
			// running
			foreach (KeyValuePair<int , GDsStub> pKV in m_mapRunningStubs )
			{
				if( ((GDsStdStub)pKV.Value).GetPeerAddr().IsEqual(sAddr) )
				{
					return (GDsStdStub)pKV.Value;
				}
			}

			// connected
            foreach (GDsStub pStub in m_listConnectedStubs)
			{
				if( ((GDsStdStub)pStub).GetPeerAddr().IsEqual(sAddr))
				{
					return (GDsStdStub)pStub;
				}
			}

			// connecting
            foreach (GDsStub pStub in m_listConnectingStubs)
			{
				if( ((GDsStdStub)pStub).GetPeerAddr().IsEqual(sAddr))
				{
					return (GDsStdStub)pStub;
				}
			}

			return null;
		}

		public string StubName()
		{
			return m_sRegisteredStubName;
		}

		// update , check 
		public override void Run( int iSkip, float fTimePass)
		{
			// The connecting-stub pass runs only while the manager is enabled. The base update
			// below runs either way.
			if(Enable())
			{
				// overwrite by each type (Connector / Acceptor)
				// iSkip means the update is skipped from the previous iSkip frames
				_RunAllConnectingStubs(iSkip, fTimePass);
			}

			base.Run(iSkip, fTimePass);
		}

		/// <summary>
		/// Checks only whether the manager's current registration ID is a key, not whether that key
		/// maps to this same object.
		/// </summary>
		private bool _IsRegisteredVirStubManager(GDsVirStubManager pVirStubManager)
		{
            int iRegID = pVirStubManager._GetRegVirStubManagerID();
			if (m_mapVirStubManager.ContainsKey(iRegID))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Does nothing when the manager's current ID is already a key. An iRegID of zero asks the
		/// allocator for a key unused in the map, resuming from the remembered position. A nonzero
		/// iRegID is used as given, and if another manager already holds it, Dictionary.Add throws.
		/// </summary>
		internal void _RegisterVirStubManager(int iRegID, GDsVirStubManager pVirStubManager)
		{
			if ( !_IsRegisteredVirStubManager(pVirStubManager) )
			{
				// generate registered id
				if (iRegID == 0)
				{
                    GUtIDAllocatorDictionary<GDsVirStubManager> gen_VirStubID = new GUtIDAllocatorDictionary<GDsVirStubManager>(m_mapVirStubManager, 1, 255 , 0 );
					gen_VirStubID.SetLastAvailableID(m_iLastAvailableVirStubManagerRegID);
					iRegID = gen_VirStubID.GetUnusedID();
					m_iLastAvailableVirStubManagerRegID = gen_VirStubID.GetLastAvailableID();
				}

				pVirStubManager._SetStdStubManager(iRegID, this);
				m_mapVirStubManager.Add(iRegID, pVirStubManager);
			}
			else
			{
				// error already register
			}
		}

		/// <summary>
		/// Clears the back-reference by setting ID zero and a null manager, then removes the entry.
		/// Removing an ID that is not in the map does nothing.
		/// </summary>
		public void _UnRegisterVirStubManager(GDsVirStubManager pVirStubManager)
		{
			int regID = pVirStubManager._GetRegVirStubManagerID();
			pVirStubManager._SetStdStubManager(0 , null);
			m_mapVirStubManager.Remove(regID);
		}

        /// <summary>
        /// Returns the field itself, so changes made through the result change the registration map
        /// directly.
        /// </summary>
        internal Dictionary<int, GDsVirStubManager> _VirStubManagerMap()
		{
			return m_mapVirStubManager;
		}
	}

	/// <summary>
	/// Outgoing side: every stub it creates is marked as the connecting side and is advanced by
	/// _RunTryToConnect.
	/// </summary>
	public class GDsConnectorStdStubManager : GDsStdStubManager
	{
		public GDsConnectorStdStubManager( int iBufferSize , GDsSerializableFactory p1 , GDsMsgHandler p2, int iProtocol)
            : base (iBufferSize, p1, p2, iProtocol, GDS_SM_TYPE_CONNECTOR)
		{
			 
		}

		~GDsConnectorStdStubManager()
		{
		}

		/// <summary>
		/// Reuses the stub already matching the exact address unless bForceCreateNewStub is set. A
		/// new stub gets a freshly allocated link configured with the manager's compression,
		/// encryption and over-buffer limits, and is started with Connect(false). An existing stub
		/// is set up again and passed bForceReconnect, which makes Connect disconnect it first.
		/// </summary>
		public void ConnectTo( GDsAddress addr , bool bAutoReconnect,bool bRepeatTryConnect, bool bForceReconnect, bool bShowConnectErrMsg, bool bForceCreateNewStub)
		{
			GDsStdStub stub = null;
			if (bForceCreateNewStub)
			{
				stub = null;
			}
			else
			{
				// find the stub
				stub = GetStdStub(addr);
			}

			if (stub == null)
			{
				// create a new stub
				GDsTransportLayerLink pLink = GDsTransportLayer.Instance.AllocateLink(m_iProtocol, m_iBufferSize);
				pLink.SetCompress(m_bCompress);
				pLink.SetEncryption(m_bEncrypt);
				pLink.OverBufferWarning(m_iOverBufferWarning , m_iTimeOverBufferDisconnect);

				stub = _CreateStub(pLink);
				stub._SetupConnection( addr , bAutoReconnect, bRepeatTryConnect, bShowConnectErrMsg, m_fConnectingTimeoutTimeInterval, m_bEnableTimeout);
				stub.Connect(false);	//  -> tcp/udp protocol
			}
			else
			{
				// connect by an existing stub
				stub._SetupConnection( addr , bAutoReconnect, bRepeatTryConnect, bShowConnectErrMsg, m_fConnectingTimeoutTimeInterval, m_bEnableTimeout);
				stub.Connect(bForceReconnect);
			}
		}

		protected override void _RunAllConnectingStubs(int iSkip , float fTimePass)
		{
            // Runs over a snapshot array, so changes to the connecting list made while stubs run
            // do not break the loop.
            foreach (GDsStub pStub in m_listConnectingStubs.ToArray())
			 {
				 pStub._RunTryToConnect(iSkip, fTimePass);
			 }
		}

		/// <summary>
		/// The stub is registered before it is returned, so _CreateStub always receives a
		/// registered stub.
		/// </summary>
		internal override GDsStub _NewStub()
		{
			GDsStdStub stub = new GDsStdStub (m_sRegisteredStubName, m_iRegisteredStubType);
			stub .ConnectSide(true);		// Connecting side
			RegisterStub(stub);
			return stub;
		}
	}

	public class GDsAcceptorStdStubManager : GDsStdStubManager
	{
		/// <summary>
		/// Address the listener was last bound to; reset to a default address when binding fails.
		/// </summary>
		private GDsAddress						m_addr = new GDsAddress();
		private GDsTransportLayerLink				m_pListenerLink = null;
         /// <summary>
         /// When false, no new links are pulled, but stubs already accepted still run their
         /// handshake step.
         /// </summary>
         private bool                            m_bEnableAccept = true;

		public GDsAcceptorStdStubManager( int iBufferSize , GDsSerializableFactory p1 , GDsMsgHandler p2, int iProtocol)
            : base(iBufferSize, p1, p2, iProtocol, GDS_SM_TYPE_ACCEPTOR)
		{}

		/// <summary>
		/// Returns the listening link to the transport layer if one is still held.
		/// </summary>
		~GDsAcceptorStdStubManager()
		{
			if (m_pListenerLink != null)
			{
				GDsTransportLayer.Instance.RecycleLink(m_pListenerLink);
				m_pListenerLink = null;
			}
		}

		/// <summary>
		/// Returns true without change when the address is identical and no force is requested.
		/// Otherwise every stub is disconnected and the old listener recycled before a new link is
		/// allocated, configured and bound. If binding fails, the address and link are reset and
		/// false is returned, and _AcceptStubs only logs until a later AcceptAt succeeds.
		/// </summary>
		public bool AcceptAt(GDsAddress addr, bool bForceReconnect)
		{
			if (bForceReconnect)
			{
				// update new address
				// disconnect all the connection

				DisconnectAllStubs(false);
				
				GDsTransportLayer.Instance.RecycleLink(m_pListenerLink);
				m_pListenerLink = null;
			}
			else
			{
				// no update address nor bind port, return;
				if (m_addr.IsIdentical(addr, true))
					return true;
				else
				{
					// update address
					// disconnect all the connections
					DisconnectAllStubs(false);
				
					// release previous link
					GDsTransportLayer.Instance.RecycleLink(m_pListenerLink);
					m_pListenerLink = null;
				}
			}

			// generate new address
            m_addr = new GDsAddress(addr);

			// config new link
			m_pListenerLink = GDsTransportLayer.Instance.AllocateLink( m_iProtocol , m_iBufferSize);
				
			m_pListenerLink .SetEncryption(m_bEncrypt);
			m_pListenerLink .SetCompress(m_bCompress);
				
			// overbuffer warning
			m_pListenerLink . OverBufferWarning(m_iOverBufferWarning , m_iTimeOverBufferDisconnect);


			// bind
            bool bListenSucc = m_pListenerLink.BindAndListen(m_addr);
			// check press of previous operation
			if ( !bListenSucc)
			{
				// fail, revoke all changes
                m_addr = new GDsAddress();
				GDsTransportLayer.Instance.RecycleLink(m_pListenerLink);
				m_pListenerLink = null;
				return false;
			}
			return true;
				
		}

		
        GDsAddress GetListenAddress()
		{
			if (m_pListenerLink == null)
			{
				GUtDebug.Print(string.Empty, "Warning, GDsAcceptorStdStubManager::GetListenAddress(), getting address when link not initialized, address might be incorrect");
			}
			// Prefers the live link's local address over the stored one.
			return m_pListenerLink != null ? m_pListenerLink.GetLocalAddr() : m_addr;
		}
		internal override GDsStdStub _CreateStub(GDsTransportLayerLink pLink)
		{
			GDsStdStub stubRet =  base._CreateStub(pLink);
			return stubRet;
		}

		// accept new connection for acceptor manager
		private void _AcceptStubs(int iSkip, float fTimePass)
		{
			if (m_pListenerLink == null)
			{
				GUtDebug.Print(string.Empty, "GDsAcceptorStdStubManager::_AcceptStubs, m_pListenerLink is NULL ..");
				GUtDebug.Print(string.Empty, "Please restart your program, or check your config ");
				return;
			}

			// Limits intake to three links per call: after the third, the loop breaks before
			// calling Accept again and the rest wait for the next frame. With five pending links,
			// one frame takes three and the next takes two.
			int    iChecked = 0;
			GDsTransportLayerLink pAcceptedLink = m_pListenerLink.Accept();
			while ( pAcceptedLink != null )
			{
				GDsStdStub accepted_stub = _CreateStub ( pAcceptedLink );
				if (accepted_stub != null)
				{
					// Connect(false) moves the new idle stub into the connecting state; the
					// handshake then continues in _RunAccepting.
					accepted_stub . Connect(false);
				}

				iChecked ++;
				if (iChecked >=	3) 
				{
					string stmTemp = string.Format("Accept more than listen queue size({0}), skip until next frame" , 3);
					GUtDebug.Print("GDsAcceptorStdStubManager::_AcceptStubs" , stmTemp);
					// next time again
					break;
				}
				
				pAcceptedLink = m_pListenerLink . Accept();
			}
		}

		/// <summary>
		/// New links are accepted first, then each stub in a snapshot of the connecting list runs
		/// its accepting step.
		/// </summary>
		protected override void _RunAllConnectingStubs(int iSkip, float fTimePass)
		{
            if (m_bEnableAccept)
            {
                _AcceptStubs(iSkip, fTimePass);
            }

			// acceptor has to handle pre-connected-stub 
			GDsStub[] pStubToRunArray = m_listConnectingStubs.ToArray();

			foreach (GDsStub pStub in pStubToRunArray)
			{
				pStub._RunAccepting(iSkip, fTimePass);
			}
		}

		internal override GDsStub _NewStub()
		{
			GDsStdStub stub = new GDsStdStub (m_sRegisteredStubName, m_iRegisteredStubType);
			stub .ConnectSide(false);		// Accepting side
			RegisterStub(stub);
			return stub;
		}
	}
}
