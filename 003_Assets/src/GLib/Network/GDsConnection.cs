/*
 * Wraps one network endpoint that acts either as an acceptor or as a connector, and builds the
 * matching GDsStubManager through factory methods a subclass supplies. Initialize must run first.
 * It stores the app and records the mode. If the manager for that mode is missing, it resets both
 * managers, then creates, configures and registers a new one with the app. After that, stub
 * lookups and handler setters go to whichever manager the mode selects. _CheckInit is the shared
 * test that the manager for the current mode exists.
 */
namespace GLib.Network
{
    public abstract class GDsConnection
    {
        // -------------------------
        public const int GDS_CON_UNDEFINED = 0;
        public const int GDS_CON_ACCEPTOR = 1;
        public const int GDS_CON_CONNECTOR = 2;

        // -------------------------
        public const int GDS_CON_TYPE_STD = 0; // standard network
        /// <summary>
        /// The value ConnectionType() returns, which each newly created stub manager receives.
        /// </summary>
        public const int GDS_CON_TYPE_VIR = 1; // virtual connection

        // -------------------------
        private GDsApp m_pApp;

        private int m_eConnectionMode;
        private bool m_bForceReconnect;
        /// <summary>
        /// The constructor raises an FPS of zero or less to 1, and ResetBufferSize sets it to 1, so
        /// CalcBufferSize never divides by zero.
        /// </summary>
        private int m_iBandWidth;
        private int m_iFPS;

        private GDsStubManager m_pConnector;
        private GDsStubManager m_pAcceptor;

        // --------------------- inherit functions
        public abstract int ConnectionType();
        public abstract GDsStubManager _NewAcceptor();
        public abstract GDsStubManager _NewConnector();

        // ----------------------- functions
        public GDsConnection(int iBandWidth, int iFPS)
        {
            m_pApp = null;
            m_pAcceptor = null;
            m_pConnector = null;
            m_eConnectionMode = GDS_CON_UNDEFINED;
            m_bForceReconnect = false;
            m_iBandWidth = iBandWidth;
            m_iFPS = iFPS;
            if (m_iFPS <= 0)
            {
                m_iFPS = 1;
            }
        }
        // 이니셜라이즈는 무조건 부모시스템이 커넥터를 사용할 지
        // 아님 억셉터로 사용할 지 결정해준뒤 찾은후에 초기화 시킨다
        public bool Initialize(int eConnectionMode, GDsApp pApp)
        {
            m_pApp = pApp;
            m_eConnectionMode = eConnectionMode;

            // For GDS_CON_ACCEPTOR with no acceptor yet, _CheckInit(false) returns false and an
            // acceptor is built. For GDS_CON_UNDEFINED it returns true, so no manager is created.
            if (!_CheckInit(false))
            {
                if (m_eConnectionMode == GDS_CON_ACCEPTOR)
                {
                    _SetAsAcceptor();
                }
                else if (m_eConnectionMode == GDS_CON_CONNECTOR)
                {
                    _SetAsConnector();
                }
            }
            // The subclass hooks run after the manager exists, the inner hook first. Their results
            // are ignored, and Initialize returns true regardless.
            _InitializeInner(pApp);
            _Initialize(pApp);
            return true;
        }
        public int QueryConnectionMode()
        {
            return m_eConnectionMode;
        }
        public void ForceReconnect(bool bReconnect)
        {
            m_bForceReconnect = bReconnect;
        }
        public bool ForceReconnect()
        {
            return m_bForceReconnect;
        }
        virtual public string ConnectionName() { return "BaseConnection"; }
        virtual public string Name() { return "ConnectionName"; }
        /// <summary>
        /// Forcing FPS to 1 makes CalcBufferSize return exactly the given size.
        /// </summary>
        private void ResetBufferSize(int iBufferSize)
        {
            m_iBandWidth = iBufferSize;
            m_iFPS = 1;
        }
        private int CalcBufferSize()
        {
            // Integer division gives the per-frame share of the bandwidth: 6000 at 30 FPS gives
            // 200, and 100 at 30 gives 3.
            return m_iBandWidth / m_iFPS;
        }
        private void ResetApp(GDsApp pApp)
        {
            m_pApp = pApp;
        }

        virtual protected bool _Initialize(GDsApp pApp) { return true; }
        virtual protected bool _InitializeInner(GDsApp pApp) { return true; }

        ~GDsConnection() { }

        public GDsStub GetConnectorStub(int iStubID)
        {
            GDsStubManager theConn = GetConnector(false);
            if (theConn != null)
            {
                // A stub id of 0 returns the connector's first stub instead of doing a lookup;
                // GetAcceptorStub has no such case.
                if (iStubID == 0)
                {
                    return theConn.FirstStub();
                }
                else
                {
                    return theConn.GetStub(iStubID);
                }
            }
            return null;
        }
        public GDsStub GetAcceptorStub(int iStubID)
        {
            GDsStubManager pAcceptor = GetAcceptor(false);
            if (pAcceptor != null)
            {
                return pAcceptor.GetStub(iStubID);
            }
            return null;
        }
        public GDsStubManager GetConnector(bool bCheckAndDumpMsg)
        {
            // With the check on, a missing manager for the current mode is printed and null is
            // returned. The check covers only the current mode's manager, so asking for the other
            // one can still return null.
            if (bCheckAndDumpMsg)
            {
                if (!_CheckInit(true))
                {
                    return null;
                }
            }
            return m_pConnector;
        }
        public GDsStubManager GetAcceptor(bool bCheckAndDumpMsg)
        {
            if (bCheckAndDumpMsg)
            {
                if (!_CheckInit(true))
                {
                    return null;
                }
            }
            return m_pAcceptor;
        }

        public void SetMsgHandler(GDsMsgHandler pHandler, bool bChainOrgHandler)
        {
            // Requires Initialize to have built the manager for the current mode. With
            // GDS_CON_UNDEFINED the call does nothing.
            if (m_eConnectionMode == GDS_CON_CONNECTOR)
            {
                GetConnector(false).SetMsgHandler(pHandler, bChainOrgHandler);
            }
            else if (m_eConnectionMode == GDS_CON_ACCEPTOR)
            {
                GetAcceptor(false).SetMsgHandler(pHandler, bChainOrgHandler);
            }
        }
        public void SetParentMsgHandler(GDsMsgHandler pHandler, bool bChainOrgHandler)
        {
            if (m_eConnectionMode == GDS_CON_CONNECTOR)
            {
                GetConnector(false).SetParentMsgHandler(pHandler, bChainOrgHandler);
            }
            else if (m_eConnectionMode == GDS_CON_ACCEPTOR)
            {
                GetAcceptor(false).SetParentMsgHandler(pHandler, bChainOrgHandler);
            }
        }

        /// <summary>
        /// Both managers are unregistered from the app before the fields are cleared, so m_pApp
        /// must already be set; Initialize stores it before this runs.
        /// </summary>
        private void _Reset()
        {
            if (m_pAcceptor != null)
            {
                m_pApp.UnRegisterStubManager(m_pAcceptor);
            }
            if (m_pConnector != null)
            {
                m_pApp.UnRegisterStubManager(m_pConnector);
            }
            m_pAcceptor = null;
            m_pConnector = null;
        }

        internal bool _CheckInit(bool bCheckAndDumpMsg)
        {
            // Only the manager matching the current mode is checked, so GDS_CON_UNDEFINED always
            // passes.
            if (m_pAcceptor == null && m_eConnectionMode == GDS_CON_ACCEPTOR)
            {
                if (bCheckAndDumpMsg)
                {
                    GUtDebug.Print("GDsConnectionT::_CheckInit() Error !", "Acceptor not initialized");
                }
                return false;
            }
            else if (m_pConnector == null && m_eConnectionMode == GDS_CON_CONNECTOR)
            {
                if (bCheckAndDumpMsg)
                {
                    GUtDebug.Print("GDsConnectionT::_CheckInit() Error !", "Connector not initialized");
                }
                return false;
            }
            return true;
        }

        private void _SetAsConnector()
        {
            // _Reset has just cleared both fields, so every call creates a new connector.
            _Reset();
            if (m_pConnector == null)
            {
                m_pConnector = _NewConnector();
            }
            // The manager is set up disabled, given the connection type, the app's message factory
            // and the app's handler with false for chaining. Registration with the app comes last.
            m_pConnector.Enable(false);
            m_pConnector.ConnectionType(ConnectionType());
            m_pConnector.SetMsgFactory(m_pApp.GetMsgFactory());
            m_pConnector.SetMsgHandler(m_pApp.GetMsgHandler(), false);
            m_pApp.RegisterStubManager(m_pConnector);
        }
        private void _SetAsAcceptor()
        {
            // Mirrors _SetAsConnector for the acceptor side, which leaves the connector field
            // null.
            _Reset();
            if (m_pAcceptor == null)
            {
                m_pAcceptor = _NewAcceptor();
            }
            m_pAcceptor.Enable(false);
            m_pAcceptor.ConnectionType(ConnectionType());
            m_pAcceptor.SetMsgFactory(m_pApp.GetMsgFactory());
            m_pAcceptor.SetMsgHandler(m_pApp.GetMsgHandler(), false);
            m_pApp.RegisterStubManager(m_pAcceptor);
        }

    }
}
