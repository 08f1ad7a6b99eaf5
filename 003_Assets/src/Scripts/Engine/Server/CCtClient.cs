/*
 * Client side of a login chain that ends in a game world. A login server sends a server manager
 * address, and the client connects to it and sends its identity. The server manager's identity
 * reply gives the gamebase ID, and the client then opens a virtual gamebase connection routed over
 * the server manager's stub manager. Later address messages open region and community connections,
 * and a region's identity reply loads the scene and reports stage ready. IDs and the login code
 * live in shared fields that each address or identity message overwrites, so the order of messages
 * decides what is sent. An HTTP mode stores addresses instead of connecting, and a cell standalone
 * mode adds a direct cell server link.
 */
using System;
using System.Collections.Generic;

using GLib;
using GLib.Network;

namespace Zalrivio.Server
{

/// <summary>
/// Runs as a CApp whose frame loop also drains the entity system's delayed loads. Every connection
/// except the cell server one is created in the constructor; the cell server connection exists only
/// after EnableCellStandalone.
/// </summary>
public class CCtClient : CApp
	{
	// Const Values
	public const Int32 CLIENT_STATE_OK					= 0;
	public const Int32 CLIENT_STATE_TRANSLATE_REGION	= 1;
	
	/// <summary>
	/// Values of m_iLoginMode that GetLoginServiceServerStub switches on; any other value falls
	/// back to the master login stub.
	/// </summary>
	public const Int32 LOGIN_SERVICE_IN_MASTER = 1;
	public const Int32 LOGIN_SERVICE_IN_SLAVE = 2;

	// Connection types carried by server address messages
	private const Int32 CONNECTION_TYPE_GAMEBASE		= 213;
	private const Int32 CONNECTION_TYPE_SERVER_MANAGER	= 221;
	private const Int32 CONNECTION_TYPE_SLAVE_LOGIN		= 227;
	private const Int32 CONNECTION_TYPE_CELL_SERVER		= 228;
	private const Int32 CONNECTION_TYPE_REGION			= 233;
	private const Int32 CONNECTION_TYPE_COMMUNITY		= 235;

	// Virtual address and channel types
	private const Int32 VIR_TYPE_GAMEBASE_CLIENT				= 231;
	private const Int32 VIR_CHANNEL_GAMEBASE_SERVER_MANAGER	= 232;
	private const Int32 VIR_CHANNEL_SERVER_MANAGER_CLIENT		= 233;
	private const Int32 VIR_TYPE_CELL_SERVER_CLIENT			= 234;

	/// <summary>
	/// Link count passed to Initialize on every connection.
	/// </summary>
	private const Int32 MAX_NUM_CLIENT_LINK = 2;
	
	// Data
	private GDsStdConnection	m_pCellServerFromClientConnection = null;
	private GDsStdConnection	m_pServerManagerFromClientConnection = null;
	private GDsStdConnection	m_pMasterLoginFromClientConnection = null;
	private GDsStdConnection	m_pSlaveLoginFromClientConnection = null;
	private GDsVirConnection	m_pGamebaseFromClientVirConnection = null;
	private GDsVirConnection	m_pRegionFromClientVirConnection = null;
	private GDsVirConnection	m_pCommunityFromClientVirConnection = null;

	/// <summary>
	/// Set from a region's identity reply; DisconnectRegion resets both IDs to 0.
	/// </summary>
	private UInt32				m_iRegionInstanceID = 0;
	/// <summary>
	/// Comes from a region address message or a cell server identity reply. While it is 0, no
	/// identity is sent to a region or to community stubs.
	/// </summary>
	private UInt32				m_ClientID = 0;
	/// <summary>
	/// When nonzero, a server manager identity reply carrying a different ID is rejected; 0 turns
	/// that check off.
	/// </summary>
	private UInt32				m_iBelongServerManagerID = 0;
	/// <summary>
	/// ID from the server manager address message. It is sent as m_iID when the server manager
	/// connects and as the belong-server ID to regions and community servers.
	/// </summary>
	private UInt32				m_SmLoginID = 0;
	private Int32				m_AccountID =0;
	private Int32 				m_LoginSerial = 0;
	private UInt32				m_iRegionID = 0;
	private UInt32				m_iGamebaseID = 0;
	private String				m_sGamebaseName = null;

	/// <summary>
	/// Community stubs that connected but have not yet received the client ID. _SendIDToCommunity
	/// flushes them once m_ClientID is nonzero, so stubs that connect before a region address
	/// arrives wait until then.
	/// </summary>
	private HashSet<GDsVirStub>		m_CommunityStubSet = new HashSet<GDsVirStub>();
	/// <summary>
	/// Sent as m_Config in the identity message to a region; SetConnectRegionConfig replaces its
	/// contents.
	/// </summary>
	private GUtConfiguration	m_cfgConnectedToRegion = new GUtConfiguration();
 
	/// <summary>
	/// Sent in every identity message. It starts random, is replaced by address messages and by the
	/// cell server identity, and _ResetValues sets it to 0.
	/// </summary>
	private Int32				m_iClientLoginCode = 0;

	private Int32				m_ClientState;
	private Int32				m_iDelayLoadPerFrame = 1;
	/// <summary>
	/// Passed to DelayLoadProecss each frame as the per-frame limit.
	/// </summary>
	private Int32				m_iProcessBufferMsgCount = 20;

	private CCtEntitySystem		m_pEntitySystem = null;
    private string              m_sTag = String.Empty;

    private bool	m_bSkipSelectServer = false;

    private bool m_bEnableCellStandalone = false;
    private bool m_bCellStandaloneLite = false;

    /// <summary>
    /// Defaults to the slave login stub.
    /// </summary>
    private Int32 m_iLoginMode = LOGIN_SERVICE_IN_SLAVE;

	//# HTTP base commnunacition use case.
	private Int32 m_httpLoginCodeCellServer = 0;
	// TCP links: in the HTTP mode HttpSendMsgToGamebase/Region send nothing and no region is ever reached
	private Boolean					m_bUseHttpConnection = false;
	private GDsAddress				m_httpGamebase = new GDsAddress();
	private GDsAddress				m_httpCellServer = new GDsAddress();
	private GDsVirAddress				m_httpRegion = new GDsVirAddress();	
	private Int32					m_httpKeepALiveInterval = 300;
	byte[] m_httpEncryptGB1 = new byte[]{0x00, 0x00, 0x00, 0x00};
	byte[] m_httpEncryptGB2 = new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
                                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00}; 
	byte[] m_httpEncryptCell1 = new byte[]{0x00, 0x00, 0x00, 0x00};
	byte[] m_httpEncryptCell2 = new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
	                                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

	/// <summary>
	/// Random.Next(1, 65535) excludes its upper bound, so the initial login code is in 1..65534.
	/// Connections are created and message handlers registered here, so messages that arrive after
	/// construction find their handlers.
	/// </summary>
	public CCtClient(CAppBase pParentApp, float fRPS) : 
				base(pParentApp, fRPS) 
		{			
		m_iClientLoginCode = new System.Random().Next(1,65535);
		_InitAllConnections();
		}
			
	~CCtClient()
		{
		}

    /// <summary>
    /// In HTTP mode this is true once _OnRecvHttpAddress has stored a gamebase address. Otherwise
    /// it depends on the connection state of the virtual gamebase stub in slot 0.
    /// </summary>
    public bool IsConnectedGamebase
        {
        get
            {
			if (m_bUseHttpConnection)
			{
				if (!m_httpGamebase.IsAssigned(false))
				{
					return false;
				}
			}
			else
			{
				GDsStub pStub = GetVirGamebaseStub();
				if (null == pStub)
				{
					return false;
				}
				return pStub.IsConnected();
			}
				
            return true;
            }
        }

	/// <summary>
	/// Requires Initialize to have run, because the entity system is created there. The base frame
	/// runs first, then up to m_iProcessBufferMsgCount buffered loads are processed.
	/// </summary>
	override public void RunOnce(Int32 iSkip, Single fTimePass)
		{
		base.RunOnce(iSkip, fTimePass);
		GetEntitySystem().DelayLoadProecss(m_iProcessBufferMsgCount);
		}
                                    
	/// <summary>
	/// Starts the identity handshake for each link type as it connects, then passes the event to
	/// the base class.
	/// </summary>
	override public void OnConnected(GDsMsg pMsg, GDsStub pStub) 
		{
        switch (pStub.StubType())
			{
			case GDsStdStubTypes._TYPE_CELL_SERVER: 
				{
				GUtDebug.Print("Successfully connect to Cell Server...");
				// Registers the cell server stub under its fixed stub ID.
				SetStubID(GDsStdStubTypes._STUBID_CELLSERVER, pStub, false, null);
				} break;
			case GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER:
				{
				GUtDebug.Print("Successfully connect to MasterLogin Server...");
				} break;
			case GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER:
				{
				GUtDebug.Print("Successfully connect to SlaveLogin Server...");

				} break;
			case GDsStdStubTypes._TYPE_SERVER_MANAGER:
				{
				GUtDebug.Print("Successfully connected with ServerManager...");
				// Sends the server manager ID and login code taken from the server manager address
				// message; the reply is handled in _OnRecvIdentityInfo.
				CMsgIdentityInfo pIdentityInfo = new CMsgIdentityInfo();
				pIdentityInfo.m_iID = m_SmLoginID;
				pIdentityInfo.m_iLoginCode = (UInt32)m_iClientLoginCode;
				
				pStub.SendMsg(pIdentityInfo);				
				} break;	
            case GDsStdStubTypes._TYPE_GAMEBASE:
				{
            	GUtDebug.Print(String.Format("{0} Successfully connect to virtual Gamebase Server...", AccountID));
				// Registers the gamebase stub under the gamebase ID taken from the server
				// manager's identity reply.
				SetStubID((Int32)m_iGamebaseID, pStub, true, null);

				CMsgIdentityInfo pIdentityInfo = new CMsgIdentityInfo();
				pIdentityInfo.m_iID = (UInt32)m_LoginSerial;
				// Reads the server manager stub's ID. SetStubID assigns that ID in
				// _OnRecvIdentityInfo before the gamebase connection is started there.
				pIdentityInfo.m_iBelongServerID = (UInt32)GetServerManagerStub().StubID();
				pIdentityInfo.m_iLoginCode = (UInt32)m_iClientLoginCode;
				pIdentityInfo.m_Config.Set("Act", Convert.ToString(m_AccountID));
				pIdentityInfo.m_Config.Set("Tag", m_sTag);
				pIdentityInfo.m_Config.Set("CVS", "gn");

				pStub.SendMsg(pIdentityInfo);                        
				} break;
			case GDsStdStubTypes._TYPE_COMMUNITY_SERVER:
				{
            	GUtDebug.Print("Successfully connect to virtual Community Server...");
                // Queues the stub and tries to flush right away. If m_ClientID is still 0, it
                // stays queued until a region address arrives.
                m_CommunityStubSet.Add((GDsVirStub)pStub);
                _SendIDToCommunity();
				} break;
			case GDsStdStubTypes._TYPE_REGION:
				{
				// With no client ID yet, the region gets no identity message.
				if (0 != m_ClientID)
					{
					GUtDebug.Print(String.Format("Successfully connect to virtual Region({0}) ...", 
							((GDsVirStub)pStub).GetPeerVirAddress().Dump()));
					GUtDebug.Print("Send ID", String.Format("Client({0}) to Region", m_ClientID));
					CMsgIdentityInfo pIdentityInfo = new CMsgIdentityInfo();
					pIdentityInfo.m_iID = m_ClientID;
					pIdentityInfo.m_iBelongServerID = m_SmLoginID;
					pIdentityInfo.m_iLoginCode = (UInt32)m_iClientLoginCode;
					pIdentityInfo.m_Config = m_cfgConnectedToRegion;
				
					pStub.SendMsg(pIdentityInfo);
					}
				} break;
			}
		base.OnConnected(pMsg, pStub);
		}

	/// <summary>
	/// Hook for subclasses. A nonzero result counts as a loaded world and leads to a stage-ready
	/// message. This base version returns 0, so nothing follows.
	/// </summary>
	public virtual Int32 LoadWorld(UInt32 iID, String sSceneFile, GUtConfiguration conf)
		{
		return 0;
		}

	public Int32 AccountID { get { return m_AccountID; } set { m_AccountID = value; } }
	public UInt32 ClientID { get { return m_ClientID; } set { m_ClientID = value; } }
	public Int32 LoginSerial { get { return m_LoginSerial; } set { m_LoginSerial = value; } }
	
	private Int32 _ClientState { get {return m_ClientState;} set {m_ClientState = value;} }
	private Boolean IsTranslating() { return (CLIENT_STATE_TRANSLATE_REGION) == _ClientState; }

	// Access
	public GDsVirStub GetVirRegionStub()
		{
		if (null == m_pRegionFromClientVirConnection)
			{
			return null;
			}
		return (GDsVirStub)m_pRegionFromClientVirConnection.GetConnectorStub(0);
		}

	public GDsVirStub GetVirGamebaseStub()
		{
		if (null == m_pGamebaseFromClientVirConnection)
			{
			return null;
			}
		return (GDsVirStub)m_pGamebaseFromClientVirConnection.GetConnectorStub(0);
		}
	
	/// <summary>
	/// Looks up a community stub by ID instead of by slot 0.
	/// </summary>
	public GDsVirStub GetCommunityServerStub(Int32 iID)
		{
		if (null == m_pCommunityFromClientVirConnection)
			{
			return null;
			}
		return (GDsVirStub)m_pCommunityFromClientVirConnection.GetConnectorStub(iID);
		}	

    public GDsStdStub GetServerManagerStub()
        {
        if (null == m_pServerManagerFromClientConnection)
            {
            return null;
            }
        return (GDsStdStub)m_pServerManagerFromClientConnection.GetConnectorStub(0);
        }

    public GDsStdStub GetMasterLoginServerStub()
        {
        if (null == m_pMasterLoginFromClientConnection)
            {
            return null;
            }
        return (GDsStdStub)m_pMasterLoginFromClientConnection.GetConnectorStub(0);
        }
        
        public GDsStdStub GetSlaveLoginServerStub()
        {
        if (null == m_pSlaveLoginFromClientConnection)
            {
            return null;
            }
        return (GDsStdStub)m_pSlaveLoginFromClientConnection.GetConnectorStub(0);
        }
        
    /// <summary>
    /// Picks the master or slave login stub according to m_iLoginMode.
    /// </summary>
    public GDsStdStub GetLoginServiceServerStub()
        {
		GDsStdStub pStub = null;
		switch(m_iLoginMode)
			{
			case LOGIN_SERVICE_IN_MASTER:
				pStub = GetMasterLoginServerStub();
				break;
			case LOGIN_SERVICE_IN_SLAVE: 
				pStub = GetSlaveLoginServerStub();
				break;
			default:
				pStub = GetMasterLoginServerStub();
				break;
			} 
		return pStub;
        }
    public Boolean LoginServiceInMaster()        
        {
        return m_iLoginMode == LOGIN_SERVICE_IN_MASTER; 
        }
    public Boolean LoginServiceInSlave()        
        {
        return m_iLoginMode == LOGIN_SERVICE_IN_SLAVE; 
        }
	public CCtEntitySystem GetEntitySystem() { return m_pEntitySystem; }

	// Methods
	public Boolean SendMsgToRegion(GDsMsg pMsg)
		{		
		GDsVirStub pStub = GetVirRegionStub();
		if (null == pStub)
			{
			return false; 
			}

		return pStub.SendMsg(pMsg);
		}

		/// <summary>
		/// In HTTP mode the message is routed to HttpSendMsgToGamebase instead of a stub.
		/// </summary>
		public Boolean SendMsgToGamebase(GDsMsg pMsg)
		{
			if (m_bUseHttpConnection)
			{
				return HttpSendMsgToGamebase(pMsg);
			}

			GDsVirStub pStub = GetVirGamebaseStub();
			if (null == pStub)
			{
				return false;
			}
		
			return pStub.SendMsg(pMsg);
		}
	
	public Boolean SendMsgToCommunity(GDsMsg pMsg, Int32 iID)
		{		
		GDsVirStub pStub = GetCommunityServerStub(iID);
		if (null == pStub)
			{
			return false; 
			}

		return pStub.SendMsg(pMsg);
		}		
		
	public GDsStdConnection GetMasterLoginFromClientConnection() { return m_pMasterLoginFromClientConnection; }
    public GDsStdConnection GetSlaveLoginFromClientConnection() { return m_pSlaveLoginFromClientConnection; }
	public GDsVirConnection GetGamebaseFromClientVirConnection() { return m_pGamebaseFromClientVirConnection; }
	
	private String GetSceneFilename(UInt32 iID)
		{
		String sFilename = string.Empty; 
		return sFilename;
		}

	/// <summary>
	/// With bClearAddress set, stored connect info is cleared first, so reconnects find no saved
	/// addresses. Every link except the cell server is then disconnected, and the IDs, login code
	/// and gamebase name are reset.
	/// </summary>
	public void DisconnectGameWorld(Boolean bClearAddress)
		{
		if (bClearAddress)
			{	
            if (null != m_pGamebaseFromClientVirConnection)
                {
                m_pGamebaseFromClientVirConnection.ClearConnectInfo();
                }
			if (null != m_pCommunityFromClientVirConnection)
				{
				m_pCommunityFromClientVirConnection.ClearConnectInfo();
				}
            if (null != m_pServerManagerFromClientConnection)
                {
                m_pServerManagerFromClientConnection.ClearConnectInfo();
                }
            if (null != m_pRegionFromClientVirConnection)
                {
                m_pRegionFromClientVirConnection.ClearConnectInfo();
                }
            if (null != m_pMasterLoginFromClientConnection)
                {
                m_pMasterLoginFromClientConnection.ClearConnectInfo();
                }
            if (null != m_pSlaveLoginFromClientConnection)
                {
                m_pSlaveLoginFromClientConnection.ClearConnectInfo();
                }
            
			}

        if (null != m_pMasterLoginFromClientConnection)
            {
            m_pMasterLoginFromClientConnection.GetConnector(false).DisconnectAllStubs(false);
            }
            
        if (null != m_pSlaveLoginFromClientConnection)
            {
            m_pSlaveLoginFromClientConnection.GetConnector(false).DisconnectAllStubs(false);
            }
            
		if (null != m_pGamebaseFromClientVirConnection)
			{
			m_pGamebaseFromClientVirConnection.GetConnector(false).DisconnectAllStubs(false);
			}
            
		if (null != m_pCommunityFromClientVirConnection)
			{
			m_pCommunityFromClientVirConnection.GetConnector(false).DisconnectAllStubs(false);
			}
            
		if (null != m_pRegionFromClientVirConnection)
			{
			m_pRegionFromClientVirConnection.GetConnector(false).DisconnectAllStubs(false);
			}

        if (null != m_pServerManagerFromClientConnection)
            {
            m_pServerManagerFromClientConnection.GetConnector(false).DisconnectAllStubs(false);
            }

		_ResetValues();
		}

	public void DisconnectGameWorldWithDelayTime()
		{
		}

	public Boolean DisconnectGameWorldCancel()
		{
		return false;
		}
	
	/// <summary>
	/// The pending set is cleared first so a later flush cannot send to stubs that are being
	/// dropped.
	/// </summary>
	public void DisconnectCommunity()
		{
		m_CommunityStubSet.Clear();
		m_pCommunityFromClientVirConnection.ClearConnectInfo();
		m_pCommunityFromClientVirConnection.GetConnector(false).DisconnectAllStubs(false);
		}
	
	/// <summary>
	/// Passing _STUBID_INVALID makes _DisconnectRegion drop every region stub rather than all but
	/// one.
	/// </summary>
	public void DisconnectRegion(Boolean bClearEntities)
		{
		_DisconnectRegion(GDsStdStubTypes._STUBID_INVALID);
		m_iRegionInstanceID = 0;
		m_iRegionID = 0;
		}
	
	public void DisconnectRegionWithDelayTime()
		{
		}


	public Boolean DisconnectRegionCancel()
		{
		return false;
		}

    /// <summary>
    /// Works only after EnableCellStandalone. An empty IP adds no address and reuses whatever
    /// connect info is already stored.
    /// </summary>
    public void ConnectToCellSA(String sIP, Int32 iPort)
        {
        if (!IsEnableCellStandalone())
            {
            GUtDebug.Print("ConnectToCellSA", "Called in general version");
            return;
            }

        if (sIP != String.Empty)
            {
            GDsAddress addr = new GDsAddress(sIP, (UInt32)iPort);
            m_pCellServerFromClientConnection.InsertConnectInfo(addr);
            }

        m_pCellServerFromClientConnection.Go(false, false, true, false);
        }

	/// <summary>
	/// A non-empty IP replaces the stored master login address; an empty IP reconnects to the
	/// stored one.
	/// </summary>
	public void ConnectToLoginServer(String sIP, Int32 iPort)
		{
		if (sIP != String.Empty)
			{
			m_pMasterLoginFromClientConnection.ClearConnectInfo();
			GDsAddress addr = new GDsAddress(sIP, (UInt32)iPort);
			m_pMasterLoginFromClientConnection.InsertConnectInfo(addr);
			}
		m_pMasterLoginFromClientConnection.Go(false, true, false, false);
		}

	public void ConnectToLoginServer()
		{
		m_pMasterLoginFromClientConnection.Go(false, true, false, false);
		}

	/// <summary>
	/// Empties the stored config before appending, so keys from an earlier call do not survive.
	/// </summary>
	public void SetConnectRegionConfig(GUtConfiguration confEx)
		{
		m_cfgConnectedToRegion.Empty();
		m_cfgConnectedToRegion.AppendConfig(confEx, false, true);
		}

	private GUtConfiguration GetConnectRegionConfig()
		{
		return m_cfgConnectedToRegion;
		}
		
	public UInt32 GetRegionID() { return m_iRegionID; }
	public UInt32 GetRegionInstID() { return m_iRegionInstanceID; }

	public UInt32 GetGamebaseID() { return m_iGamebaseID; }
	public void SetGamebaseID(UInt32 i) { m_iGamebaseID = i; }
	public String GetGamebaseName() { return m_sGamebaseName; }
	public void SetGamebaseName(String s) { m_sGamebaseName = s; }
	
	
	public void CSAReconnectRegion(Int32 iServerID)
		{
		_CSAReconnectRegion(iServerID);
		}

	public void SkipVerionCheck()
		{
		}
	public Boolean IsEnableCellStandalone() { return m_bEnableCellStandalone; }
	public Boolean IsCellStandaloneLite() { return m_bCellStandaloneLite; }
	public void EnableCellStandalone() 	{ _EnableCellStandalone();	}

	public void SetTag(String psTag) {m_sTag = psTag;}
	public String GetTag() {return m_sTag;}

	public Int32 GetClientLoginCode() { return m_iClientLoginCode; }
	public void SetClientLoginCode(Int32 i) { m_iClientLoginCode = i; }
	
	/// <summary>
	/// The entity system is registered before base initialization, so it is in place when RunOnce
	/// calls it.
	/// </summary>
	public override Boolean Initialize()
		{
		m_pEntitySystem = new CCtEntitySystem();
		RegisterSystem(m_pEntitySystem);
		return base.Initialize();
		}

	virtual protected void _PreLoadWorld(Int32 iRegion)
		{
		}

	/// <summary>
	/// Returns false without a region connection; otherwise returns the result of sending
	/// CMsgStageReady to region slot 0.
	/// </summary>
	private Boolean _OnWorldLoaded()
		{
		if (null == m_pRegionFromClientVirConnection)
			{
			return false;
			}
			
		CMsgStageReady pMsg = new CMsgStageReady();
		return SendMsgToRegion(pMsg);
		}

	/// <summary>
	/// _STUBID_INVALID drops all region stubs, and while translating it first sends a self-logout
	/// through slot 0. Any other ID drops every stub except that one, turning off auto-reconnect
	/// first so the dropped stubs do not come back.
	/// </summary>
	private void _DisconnectRegion(Int32 iExceptID)
		{
		GDsStubManager pManager = m_pRegionFromClientVirConnection.GetConnector(false);
		if (GDsStdStubTypes._STUBID_INVALID == iExceptID)
			{
			if (CLIENT_STATE_TRANSLATE_REGION == _ClientState)
				{
				GDsVirStub pStub = (GDsVirStub)m_pRegionFromClientVirConnection.GetConnectorStub(0);
				if (null != pStub)
					{
					pStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_SELF_LOGOUT, 0.0f, true);
					}
				}
			pManager.DisconnectAllStubs(false);
			}
		else
			{
			// Iterates over a snapshot of the stubs, so the loop is unaffected if Disconnect
			// changes the registered map.
			Dictionary<Int32, GDsStub> pStubMap = pManager.GetRegisteredStubMap();
			GDsStub[] pStubList = new GDsStub[pStubMap.Count];
			pStubMap.Values.CopyTo(pStubList, 0);
			foreach(GDsStub pStub in pStubList)
				{
				if(pStub.StubID() != iExceptID)
					{
					pStub.AutoReconnect(false);
					pStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_SELF_LOGOUT, 0.0f, true);
					}
				}
			}
		}

	/// <summary>
	/// Builds a region address message locally and passes it, with a new gamebase-type stub, to
	/// _OnRecvServerManagerAddr. Outside HTTP mode this takes the region branch there. For
	/// iServerID 7, the address is type 234, ID 1, on channel 233 keyed by 7. In HTTP mode a
	/// gamebase-type stub matches neither HTTP branch, so nothing happens.
	/// </summary>
	private void _CSAReconnectRegion(Int32 iServerID)
		{
		if (!IsEnableCellStandalone())
			{
			return;
			}

		CMsgServerAddr pAddr = new CMsgServerAddr();
		UInt32 iID = 1;
		UInt32 iBelongServerID = (UInt32)iServerID;
		GDsVirChannelType virChannelType = 
			new GDsVirChannelType(
					VIR_CHANNEL_SERVER_MANAGER_CLIENT
					, (Int32)iBelongServerID
					);
		GDsVirAddress virAddr = 
			new GDsVirAddress(
					VIR_TYPE_CELL_SERVER_CLIENT
					, (Int32)iID
					, virChannelType
					);
		pAddr.SetAddress(CONNECTION_TYPE_REGION, virAddr);
		pAddr.Setup((Int32)m_ClientID, (Int32)ECheckVersionRetCode.ECTEXT_STR_OLD_VERSION);
		GDsStdStub pStub = new GDsStdStub("CGamebaseServerStub", GDsStdStubTypes._TYPE_GAMEBASE);
		_OnRecvServerManagerAddr(pAddr, pStub);
		}
    
	/// <summary>
	/// Sends client ID and server manager ID to each queued community stub, then empties the queue
	/// so each stub is told once. Nothing is sent, and the queue is kept, while m_ClientID is 0.
	/// </summary>
	private void _SendIDToCommunity()
		{
		if (0 != m_ClientID)
			{
			CMsgIdentityInfo pMsg = new CMsgIdentityInfo();
			pMsg.m_iID = m_ClientID;
			pMsg.m_iBelongServerID = m_SmLoginID;
			
			foreach(GDsVirStub stub in m_CommunityStubSet)
            	{
				stub.SendMsg(pMsg);
				}
			m_CommunityStubSet.Clear(); 
			}
		}
		
	/// <summary>
	/// Each connection gets this app as owner. The four handlers registered here receive messages
	/// from every link.
	/// </summary>
	private void _InitAllConnections()
		{
		m_pGamebaseFromClientVirConnection = new GDsVirConnection(Connections.GamebaseFromClientVirConnection);
		m_pGamebaseFromClientVirConnection.Initialize(MAX_NUM_CLIENT_LINK, this);

		m_pRegionFromClientVirConnection = new GDsVirConnection(Connections.RegionFromClientVirConnection);
		m_pRegionFromClientVirConnection.Initialize(MAX_NUM_CLIENT_LINK, this);

		m_pCommunityFromClientVirConnection = new GDsVirConnection(Connections.CommunityServerFromClientVirConnection);
		m_pCommunityFromClientVirConnection.Initialize(MAX_NUM_CLIENT_LINK, this);
		
        // Local network connections
		m_pMasterLoginFromClientConnection = new GDsStdConnection(Connections.MasterLoginServerFromClientConnection);
		m_pMasterLoginFromClientConnection.Initialize(MAX_NUM_CLIENT_LINK, this);

        m_pSlaveLoginFromClientConnection = new GDsStdConnection(Connections.SlaveLoginServerFromClientConnection);
        m_pSlaveLoginFromClientConnection.Initialize(MAX_NUM_CLIENT_LINK, this);


        m_pServerManagerFromClientConnection = new GDsStdConnection(Connections.ServerManagerFromClientConnection);
		m_pServerManagerFromClientConnection.Initialize(MAX_NUM_CLIENT_LINK, this);

        RegisterMsg(new CMsgServerAddr(), _OnRecvServerManagerAddr);
        RegisterMsg(new CMsgServerVirAddrList(), _OnRecvServeVirAddrList);
        RegisterMsg(new CMsgIdentityInfo(), _OnRecvIdentityInfo);
        RegisterMsg(new CMsgGameWorldTime(), _OnRecvGameWorldTime);
		}

	/// <summary>
	/// Calling this again does nothing, so the cell server connection is created once.
	/// </summary>
	private void _EnableCellStandalone()
		{
		if (m_bEnableCellStandalone)
			{
			return;
			}

		m_bEnableCellStandalone = true;
		
		m_pCellServerFromClientConnection = new GDsStdConnection(Connections.CellServerFromClientConnection);
		m_pCellServerFromClientConnection.Initialize(MAX_NUM_CLIENT_LINK, this);
		}


	/// <summary>
	/// Region links pass false for auto-reconnect; community links take it from the caller.
	/// </summary>
	private void _ConnectToRegion(GDsVirAddress virAddr, Boolean bDisconnectOther)
		{
		_ConnectToVirtualConnection(m_pRegionFromClientVirConnection, virAddr, bDisconnectOther, false);
		}

	private void _ConnectToCommunity(GDsVirAddress virAddr, Boolean bDisconnectOther, Boolean bReconnect)
		{
		_ConnectToVirtualConnection(m_pCommunityFromClientVirConnection, virAddr, bDisconnectOther, bReconnect);
		}
		
	/// <summary>
	/// Every gamebase connect passes true for disconnecting others, whatever the caller gives.
	/// </summary>
	private void _ConnectToGamebase(GDsVirAddress virAddr, Boolean bDisconnectOther)
		{
		_ConnectToVirtualConnection(m_pGamebaseFromClientVirConnection, virAddr, true, false);
		}
	
	/// <summary>
	/// Drops the current slave login link, then builds a config holding the new address and port
	/// for RetrieveConnectionInfo to read. If that read fails, a warning is printed and no
	/// connection is started.
	/// </summary>
	private void _ConnectToSlaveLogin(GDsAddress addrSlaveLoginServer)
		{
       	m_pSlaveLoginFromClientConnection.ClearConnectInfo();
        m_pSlaveLoginFromClientConnection.GetConnector(false).DisconnectAllStubs(false);

        GUtConfiguration conf = new GUtConfiguration();
        conf.Set("SLAVELOGINSERVERCONNECTADDRESS", addrSlaveLoginServer.Addr());
        conf.Set("SLAVELOGINSERVERCONNECTPORT", Convert.ToString(addrSlaveLoginServer.Port()));

        if (!m_pSlaveLoginFromClientConnection.RetrieveConnectionInfo(conf, "SlaveLoginServer", "Client"))
            {
            GUtDebug.Print("ESvCtClient::_ConnectToSlaveLogin Warning !"
                          ,"retrieve Info of Slave Login Server from Client connection fail...");
            }
        else
            {
            m_pSlaveLoginFromClientConnection.Go(false, true, true, true);
            }
		}

	/// <summary>
	/// Keeps only a link to virAddr. Every registered stub with a different peer address loses
	/// auto-reconnect and is logged out. A stub already at virAddr is reconnected only if it has
	/// dropped, with bMsg true. If no stub matches, a new link is opened through the server
	/// manager's stub manager with bMsg false.
	/// </summary>
	private void _ConnectToVirtualConnection(GDsVirConnection pConnection
											, GDsVirAddress virAddr
											, Boolean bDisconnectOther
											, Boolean bAutoReconnect)
		{
		GDsConnectorVirStubManager pManager = (GDsConnectorVirStubManager)pConnection.GetConnector(false);
		pManager.Enable(true);
		Dictionary<Int32, GDsStub> pStubMap = pManager.GetRegisteredStubMap();
		Boolean bAlreadyHasSameConnect = false;

		GDsStub[] pStubList = new GDsStub[pStubMap.Count];
		GDsStub pExistStub = null;
		pStubMap.Values.CopyTo(pStubList, 0);
		foreach(GDsStub pStub in pStubList)
			{
			if(!((GDsVirStub)pStub).GetPeerVirAddress().IsIdentical(virAddr, false))
				{
					pStub.AutoReconnect(false);
					pStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_SELF_LOGOUT, 0, true);
				}
			else
				{
				bAlreadyHasSameConnect = true;
				pExistStub = pStub;
				}
			}
		if(!bAlreadyHasSameConnect)
			{
			Boolean bConnect = true;
			Boolean bMsg = false;
			Boolean bEncrypt = true;
			GDsStdStubManager pManager2 = (GDsStdStubManager)m_pServerManagerFromClientConnection.GetConnector(false);

			pManager.ConnectTo(
				virAddr
				, pManager2
				, bAutoReconnect
				, bConnect
				, bMsg
				, bEncrypt
				, false
				);
			}
		else
			{
			GUtDebug.Print("Reconnect Exist Stub", String.Empty);
			if (!pExistStub.IsConnected())
				{
				Boolean bConnect = true;
				Boolean bMsg = true;
				Boolean bEncrypt = true;
				GDsStdStubManager pManager2 = (GDsStdStubManager)m_pServerManagerFromClientConnection.GetConnector(false);

				pManager.ConnectTo(
					virAddr
					, pManager2
					, bAutoReconnect
					, bConnect
					, bMsg
					, bEncrypt
					, false
					);
				}
			}
		}

	/// <summary>
	/// Clears the IDs, login code and gamebase name; account ID, login serial, server manager login
	/// ID and region instance ID keep their values.
	/// </summary>
	private void _ResetValues()
		{
		m_ClientID = 0;
		m_iRegionID = 0;
		m_iClientLoginCode = 0;
		m_iGamebaseID = 0;
		m_sGamebaseName = String.Empty;
		}

	/// <summary>
	/// A null app means this client's own handler is used. The cell server connection is not
	/// rebound here.
	/// </summary>
	internal void _ResetConnectionMsgHandler(GDsApp pApp, Boolean bChainParent)
		{
		if (pApp == null)
			{
			pApp = this;
			}
		
		// call in order !!!!
		m_pGamebaseFromClientVirConnection.SetMsgHandler(pApp.GetMsgHandler(), bChainParent);
		m_pRegionFromClientVirConnection.SetMsgHandler(pApp.GetMsgHandler(), bChainParent);
		m_pCommunityFromClientVirConnection.SetMsgHandler(pApp.GetMsgHandler(), bChainParent);
		m_pMasterLoginFromClientConnection.SetMsgHandler(pApp.GetMsgHandler(), bChainParent);
		m_pSlaveLoginFromClientConnection.SetMsgHandler(pApp.GetMsgHandler(), bChainParent);		
		m_pServerManagerFromClientConnection.SetMsgHandler(pApp.GetMsgHandler(), bChainParent);		

		return;
		}
		
	private void _OnRecvGameWorldTime(GDsMsg pMsg, GDsStub pStub)
		{
		return;
		}
		
    /// <summary>
    /// Dispatches an identity reply by the type of the stub that sent it. Each branch registers the
    /// stub under an ID and, for some types, moves to the next step of the login chain.
    /// </summary>
    private void _OnRecvIdentityInfo(GDsMsg pMsg, GDsStub pStub)
        {
        CMsgIdentityInfo pIdentityInfo = (CMsgIdentityInfo)pMsg;

        if (pStub.StubType() == GDsStdStubTypes._TYPE_SERVER_MANAGER)
            {
			GUtDebug.Print(String.Format("({0})Recv Identity Info({1}). from Server Manager...{2} gb({3})",
				AccountID, pIdentityInfo.m_iID, m_sTag, pIdentityInfo.m_iBelongServerID));

			// A set expected ID that differs from the reply's ID rejects the reply without
			// registering the stub.
			if (0 != m_iBelongServerManagerID
				&& m_iBelongServerManagerID != pIdentityInfo.m_iID)
                {
	            GUtDebug.Print(
				    String.Format("({0})Recv Identity Info fail({1}), expect {2}", AccountID
								    , pIdentityInfo.m_iID
								    , m_iBelongServerManagerID) 
		                          );
				return;
				}

            // A stub that already has an ID has answered before, so this second reply closes it
            // with a passive logout.
            if (pStub.StubID() != GDsStdStubTypes._STUBID_INVALID)
                {
	            GUtDebug.Print(
				    String.Format("({0})Recv Identity Info fail({1}), receive tiwce ", AccountID
								    , pIdentityInfo.m_iID)
		                          );
                pStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_PASSIVE_LOGOUT, 0, true);
                return;
                }
            SetStubID((Int32)pIdentityInfo.m_iID, pStub, true, null);
            
			// The belong-server ID becomes the gamebase ID. For example, 5 gives the virtual
			// address type 231, ID 5, on channel 232 with no server key, and the gamebase
			// connection is opened to it.
			m_iGamebaseID = pIdentityInfo.m_iBelongServerID;
			GDsVirChannelType virChannelType = 
				new GDsVirChannelType(
						   VIR_CHANNEL_GAMEBASE_SERVER_MANAGER
						 , GDsStdStubTypes._STUBID_INVALID
						 );
			GDsVirAddress virAddr = 
				new GDsVirAddress(
						   VIR_TYPE_GAMEBASE_CLIENT
						 , (Int32)m_iGamebaseID 
						 , virChannelType
						 );
			_ConnectToGamebase(virAddr, true);
            }
        else if (pStub.StubType() == GDsStdStubTypes._TYPE_COMMUNITY_SERVER)
        	{
        	// A community server is registered under the ID it reports.
        	SetStubID((Int32)pIdentityInfo.m_iID, pStub, true, null);
        	}
        else if (pStub.StubType() == GDsStdStubTypes._TYPE_REGION)
            {
			UInt32 iID = pIdentityInfo.m_iID;
			UInt32 iBelongServerID = pIdentityInfo.m_iBelongServerID; 
			GUtDebug.Print(String.Format("Recv Identity Info. from Region...{0}, Inst..{1}", iBelongServerID, pIdentityInfo.m_iID));
			SetStubID((Int32)iID, pStub, true, null);
			// Reports a replaced region instance but still overwrites it with the new reply's
			// values.
			if (m_iRegionInstanceID > 0)
				{
				GUtDebug.Print("Region Information may be clear later");
				}

			m_iRegionInstanceID = iID;
			m_iRegionID = pIdentityInfo.m_iBelongServerID;
			
            _ClientState = CLIENT_STATE_OK;

			// loading scene
			GUtConfiguration conf = pIdentityInfo.m_Config;
			String sSceneName = string.Empty;
			conf.Get("Name", out sSceneName);
			String sSceneFile = string.Empty;
			conf.Get("SceneFile", out sSceneFile);
			String sClient = string.Empty;
			conf.Get("Client", out sClient);
			// The client check runs only when name, scene file and client are all present. A
			// Client value of "42" passes only if m_ClientID is 42; any other value returns before
			// loading. A Client value that is not a number makes Convert.ToUInt32 throw.
			if (sSceneName != string.Empty
					&& sSceneFile != string.Empty
					&& sClient != string.Empty)
				{
				GUtDebug.Print(String.Format("Get Scene information Name:{0}, ID:{1}, File:{2}"
										, sSceneName, iBelongServerID, sSceneFile));

				// check client identity
				if ((UInt32)Convert.ToUInt32(sClient) != m_ClientID)
					{
					GUtDebug.Print("Receive other client's message!!"
									, String.Format(" Self ID: {0}, Remote ID: {1}"
													, m_ClientID, sClient));
					return;
					}				
				}

			String sLoadingFile = string.Empty;
			// A scene name takes priority; without one, the name comes from GetSceneFilename,
			// which returns an empty string.
			if (sSceneName != string.Empty)
				{
				sLoadingFile = sSceneName;
				}
			else
				{
				sLoadingFile = GetSceneFilename(m_iRegionID);
				}

			// A nonzero LoadWorld result sends the stage-ready message to the region.
			if (LoadWorld(m_iRegionID, sLoadingFile, conf) != 0)
				{
				_ClientState = CLIENT_STATE_OK;
				_OnWorldLoaded();
				}
            }
		else if ((pStub.StubType() == GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER)
				|| (pStub.StubType() == GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER))
			{
			// The login server supplies the account ID. Master and slave stubs are both registered
			// under the master login stub ID.
			m_AccountID = (Int32)(pIdentityInfo.m_iID);
			SetStubID(GDsStdStubTypes._STUBID_MASTEE_LOGIN_SERVER, pStub, true, null);
			}
        else if (pStub.StubType() == GDsStdStubTypes._TYPE_GAMEBASE)
            {
			GUtDebug.Print(String.Format("({0})Recv Identity Info({1}). from GamebaseServer...{2}", AccountID, pIdentityInfo.m_iID, m_sTag));
			}			
		else if (pStub.StubType() == GDsStdStubTypes._TYPE_CELL_SERVER && IsEnableCellStandalone())
			{
			m_ClientID = pIdentityInfo.m_iID;
			m_iClientLoginCode = (Int32)pIdentityInfo.m_iLoginCode;

            String sCsaLite = string.Empty;
            pIdentityInfo.m_Config.Get("CSALite", out sCsaLite);
            m_bCellStandaloneLite = Convert.ToBoolean(sCsaLite);


			String sRegionServerID = string.Empty;
			pIdentityInfo.m_Config.Get("RegionID", out sRegionServerID);

			m_iRegionID = Convert.ToUInt32(sRegionServerID);
			// A RegionID of "12" gives channel 233 keyed by 12, and the region link is opened over
			// the cell server connection instead of the server manager.
			GDsVirChannelType virChannelType = 
				new GDsVirChannelType(
									  VIR_CHANNEL_SERVER_MANAGER_CLIENT
									, (Int32)m_iRegionID 
									);
			GDsVirAddress virAddr = 
				new GDsVirAddress(
									  VIR_TYPE_CELL_SERVER_CLIENT
									, (Int32)GDsStdStubTypes._STUBID_CELLSERVER
									, virChannelType
									);
			
			m_pRegionFromClientVirConnection.InsertConnectInfo(virAddr);
			m_pRegionFromClientVirConnection.Go(m_pCellServerFromClientConnection, false, true, true, true);
			}
		}

    /// <summary>
    /// Splits address handling by mode: HTTP stores addresses, the other path opens connections.
    /// </summary>
    private void _OnRecvServerManagerAddr(GDsMsg pMsg, GDsStub pStub)
        {
        if (m_bUseHttpConnection)
        {
            _OnRecvHttpAddress(pMsg, pStub);
        }
		else
		{
            _OnRecvServerManagerAddrKeep(pMsg, pStub);
		}
	}

    /// <summary>
    /// Login stubs are closed with a 3-second delay, and their message is still read below. A
    /// gamebase address is stored with its login code, and identity goes out over HTTP with
    /// belong-server ID 0. A slave login address is handled as in the other mode.
    /// </summary>
    private void _OnRecvHttpAddress(GDsMsg pMsg, GDsStub pStub)
        {
        if ((pStub.StubType() == GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER)
                || (pStub.StubType() == GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER))
            {
            pStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_SELF_LOGOUT, 3.0f, true);
            }
        CMsgServerAddr pAddrs = (CMsgServerAddr)pMsg;
        if ((pStub.StubType() == GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER)
                || (pStub.StubType() == GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER))
            {
            switch (pAddrs.GetConnectionType())
                {
                case CONNECTION_TYPE_GAMEBASE:
					m_httpGamebase = pAddrs.GetAddr();
					m_iClientLoginCode = (Int32)pAddrs.GetLoginCode();
					// Store
					// Send Code

					CMsgIdentityInfo	pIdentityInfo = new CMsgIdentityInfo();
					pIdentityInfo.m_iID = (UInt32)m_LoginSerial;
					pIdentityInfo.m_iBelongServerID = 0;
					pIdentityInfo.m_iLoginCode = (UInt32)m_iClientLoginCode;
					pIdentityInfo.m_Config.Set("Act", Convert.ToString(m_AccountID));
					pIdentityInfo.m_Config.Set("Tag", m_sTag);
					pIdentityInfo.m_Config.Set("CVS", "gn");
					HttpSendMsgToGamebase(pIdentityInfo);

					break;
                case CONNECTION_TYPE_SLAVE_LOGIN:
                    {
                    _ConnectToSlaveLogin(pAddrs.GetAddr());
                    } break;
                }

            }
		else if (pStub.StubType() == VIR_TYPE_GAMEBASE_CLIENT)
			{
			// Only the cell server type is handled; it stores the cell address, client ID, cell
			// login code and region virtual address for later HTTP use.
			Int32 iConnectionType = pAddrs.GetConnectionType();
			switch (iConnectionType)
				{
				case CONNECTION_TYPE_CELL_SERVER:
					m_httpCellServer = pAddrs.GetAddr();
					m_ClientID = (uint)pAddrs.GetID();
					m_httpLoginCodeCellServer = (int)pAddrs.GetLoginCode();
					m_httpRegion = pAddrs.GetVirAddr();
					break;
				}
			
			}
        
        }

	/// <summary>
	/// A login stub is closed at once since its answer has arrived. Messages from login or gamebase
	/// stubs are acted on; those from other stub types are ignored.
	/// </summary>
	private void _OnRecvServerManagerAddrKeep(GDsMsg pMsg, GDsStub pStub)
		{
		if ((pStub.StubType() == GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER)
				|| (pStub.StubType() == GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER))
			{
			pStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_SELF_LOGOUT, 0, true);
			}

		if ((pStub.StubType() == GDsStdStubTypes._TYPE_MASTEE_LOGIN_SERVER)
				|| (pStub.StubType() == GDsStdStubTypes._TYPE_SLAVE_LOGIN_SERVER)
				|| (pStub.StubType() == GDsStdStubTypes._TYPE_GAMEBASE))
			{
			CMsgServerAddr pAddrs = (CMsgServerAddr)pMsg;
			if (pAddrs.GetConnectionType() == CONNECTION_TYPE_SERVER_MANAGER)
				{
				// Clears old addresses before connecting so the new server manager address
				// replaces them.
				m_pServerManagerFromClientConnection.ClearConnectInfo();
				
				GUtDebug.Print(String.Format("Account:{0} Recv Server Manager Addr...{1}:{2}", AccountID, pAddrs.GetAddr().Addr(), pAddrs.GetAddr().Port()));
				m_iClientLoginCode = (Int32)pAddrs.GetLoginCode();
				m_SmLoginID = (UInt32)pAddrs.GetID();
				Boolean bDisconnectOthers = false;
				// By parameter position this gives auto-reconnect false, bMsg false and
				// disconnect-others true, so server manager stubs at other addresses are dropped.
				ConnectToStdConnection(m_pServerManagerFromClientConnection, pAddrs.GetAddr(), bDisconnectOthers, false, true);
				}
			else if (pAddrs.GetConnectionType() == CONNECTION_TYPE_REGION)
				{
				GUtDebug.Print("Recv Region Addr...");
				// Client ID and login code are stored before connecting, so OnConnected can send
				// them to the region, and the community flush runs once the client ID is known.
				m_ClientID = (UInt32)pAddrs.GetID();
				m_iClientLoginCode = (Int32)pAddrs.GetLoginCode();
				_PreLoadWorld(pAddrs.ExtraInfo());
				_ConnectToRegion(pAddrs.GetVirAddr(), true);
				_SendIDToCommunity();
				}
			else if (pAddrs.GetConnectionType() == CONNECTION_TYPE_COMMUNITY)
				{
				_ConnectToCommunity(pAddrs.GetVirAddr(), true, true);
				}
			else if (pAddrs.GetConnectionType() == CONNECTION_TYPE_SLAVE_LOGIN)
				{
				_ConnectToSlaveLogin(pAddrs.GetAddr());
				}
			}
		}

	/// <summary>
	/// Reuses an existing stub at Addr and opens a new link only when none matches. Stubs at other
	/// addresses are logged out with auto-reconnect off, but only when bDisconnectOther is set.
	/// bMsg is passed twice to ConnectTo.
	/// </summary>
	static public void ConnectToStdConnection(GDsStdConnection pConnection, GDsAddress Addr, Boolean bAutoReconnect, Boolean bMsg, Boolean bDisconnectOther)
		{
		GDsConnectorStdStubManager pManager = (GDsConnectorStdStubManager)pConnection.GetConnector(false);
		pManager.Enable(true);
		Dictionary<Int32, GDsStub> pStubMap = pManager.GetRegisteredStubMap();
		
		Boolean bAlreadyHasSameConnect = false;
		GDsStub[] pStubList = new GDsStub[pStubMap.Count];
		pStubMap.Values.CopyTo(pStubList, 0);
		foreach(GDsStub pStub in pStubList)
			{
			GDsStdStub pStdStub = (GDsStdStub)pStub;
			if(pStdStub.GetPeerAddr().IsEqual(Addr))
				{
				bAlreadyHasSameConnect = true;
				}
			else if (bDisconnectOther)
				{
				pStdStub.AutoReconnect(false);
				pStdStub.Disconnect((Int32)GDsMsgIDs.GDS_MSG_SYSTEM_PASSIVE_LOGOUT, 0, true);
				}
			}
			
		if(!bAlreadyHasSameConnect)
			{
			pManager.ConnectTo(Addr, bAutoReconnect, true, bMsg, bMsg, false);
			}
		GUtDebug.Print(String.Format("Connect To {0}( {1}:{2})", pManager.StubName(), Addr.IP(), Addr.Port()));
		}
		
	
	/// <summary>
	/// Only gamebase stubs may send this list. Existing community links and addresses are dropped,
	/// then one connect is issued per listed address.
	/// </summary>
	private void _OnRecvServeVirAddrList(GDsMsg pMsg, GDsStub pStub)
		{
		if (GDsStdStubTypes._TYPE_GAMEBASE == pStub.StubType())
			{
			GUtDebug.Print("Recv Server CommunityServer Addr...");
			CMsgServerVirAddrList AddrList = (CMsgServerVirAddrList)pMsg;
			if (CONNECTION_TYPE_COMMUNITY == AddrList.m_iConnectionType)
				{
				m_pCommunityFromClientVirConnection.ClearConnectInfo();
				m_pCommunityFromClientVirConnection.GetConnector(false).DisconnectAllStubs(false);
				foreach(GDsVirAddress serveraddr in AddrList.m_VirAddrList)
               		{
					_ConnectToCommunity(serveraddr, false, true);
					}
				}
			}
		}

		/// <summary>
		/// XORs bData from istart up to but not including iend with the bytes of encrypt, starting
		/// at key index iidx and wrapping to 0. Example: with a 4-byte key, iidx 2 and range 0..5,
		/// bytes 0 to 4 use key bytes 2, 3, 0, 1, 2. Running the same call again restores the data.
		/// An empty key, iidx outside the key, or iend past bData makes the indexing throw.
		/// </summary>
		private void _Encrypt(byte[] bData, Int32 istart, Int32 iend,  byte[] encrypt, Int32 iidx)
			{
			while (istart < iend)
				{
				bData[istart] ^= encrypt[iidx];
				iidx++;
				istart++;
				if (iidx >= encrypt.Length)
					{
					iidx = 0;
					}
				}
			}

            public Boolean HttpSendMsgToRegion(GDsMsg msg)
            {
                return true;
            }
			public Boolean HttpSendMsgToGamebase(GDsMsg msg)
			{
                return true;
			}

        private void _HttpResultGamebase(CWebServiceResult rslt)
            {
            }

        private void _HttpResultRegion(CWebServiceResult rslt)
            {
            
            }
	}
}
