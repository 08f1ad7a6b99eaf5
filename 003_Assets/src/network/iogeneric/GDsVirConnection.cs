/*
 * Describes one virtual connection by name and type, the stub type and name to register on each
 * side, and the addresses to use: a list of destinations to connect to and one address to accept
 * at. _NewConnector and _NewAcceptor build the stub managers for each side. Go then drives
 * whichever of them this connection holds, over the stub manager taken from a standard connection.
 * Addresses must be added with InsertConnectInfo or InsertAcceptInfo before Go, which only reads
 * the stored copies.
 */
using System.Collections.Generic;

namespace GLib.Network {
	/*    GDsVirConnection header

		  - Virtual Connection을 구현한 class, List<GDsVirAddress> m_ConnectInfo에 복수 개의 서버 리스트를
		  insert후 연결하면 m_ConnectInfo의 서버 리스트들 모두에 연결한다.
		 *GDsConnection의 파생 클래스
	*/
	public class GDsVirConnection : GDsConnection
	{
		List<GDsVirAddress> m_ConnectInfo ;
		GDsVirAddress m_AcceptInfo ;

		string m_sConnectionName ;
		int m_iConnectionType ;
		
		string m_sAcceptStubName ;
		int m_iAcceptStubType ;
		
		string m_sConnectStubName ;
		int m_iConnectStubType ;

        /// <summary>
        /// Always true from both constructors; Go passes its negation to ConnectTo.
        /// </summary>
        bool m_bCheckDuplicateForConnect;

		///////////////////////////////////////////////////////////////////////////
		//  Construction/Destruction

		/*	생성자
			*/		
		public GDsVirConnection(GDsConnectionDefine conn)
			: base(0, 0)
		{
			m_ConnectInfo = new List<GDsVirAddress>();
			m_AcceptInfo = new GDsVirAddress();

			m_sConnectionName = conn.m_sConnectionName ;
			m_iConnectionType = conn.m_ConnectionType ;
			
			m_sAcceptStubName = conn.m_sAcceptStubName ;
			m_iAcceptStubType = conn.m_iAcceptStubType ;
			
			m_sConnectStubName = conn.m_sConnectStubName ;
			m_iConnectStubType = conn.m_iConnectStubType ;

            m_bCheckDuplicateForConnect = true;
		}

		public GDsVirConnection(string sConnectionName,
									int iTypeConnection,
									string sAcceptStubName,
									int iTypeAcceptStub,
									string sConnectStubName,
									int iTypeConnectStub)
			: base(0, 0)
		{
			m_ConnectInfo = new List<GDsVirAddress>();
			m_AcceptInfo = new GDsVirAddress();
			
			m_sConnectionName = sConnectionName;
			m_iConnectionType = iTypeConnection;

			m_sAcceptStubName = sAcceptStubName;
			m_iAcceptStubType = iTypeAcceptStub;

			m_sConnectStubName = sConnectStubName;
			m_iConnectStubType = iTypeConnectStub;

            m_bCheckDuplicateForConnect = true;
		}

		//Implementation
		public override string Name()
		{
			return m_sConnectionName;
		}



		public override GDsStubManager _NewConnector()
		{
			// The new connector manager is registered with the connect stub type and name given at
			// construction.
			GDsConnectorVirStubManager pConnectorManager = new GDsConnectorVirStubManager(0, null);
			pConnectorManager._SetRegisteredStubType(m_iConnectStubType);
			pConnectorManager.RegisteredStubName(m_sConnectStubName);
			return pConnectorManager;
		}


		public override GDsStubManager _NewAcceptor()
		{
			GDsAcceptorVirStubManager pAcceptorManager = new GDsAcceptorVirStubManager(0, null);
			pAcceptorManager._SetRegisteredStubType(m_iAcceptStubType);
			pAcceptorManager.RegisteredStubName(m_sAcceptStubName);
			return pAcceptorManager;
		}

		public override int ConnectionType()
		{
			return m_iConnectionType;
		}

		public void InsertConnectInfo(GDsVirAddress addr)
		{
			// Stores a copy, so the caller may change its address afterwards; duplicates are not
			// filtered here.
			m_ConnectInfo.Add(new GDsVirAddress(addr));
		}

		public void InsertAcceptInfo(GDsVirAddress addr)
		{
			// Replaces any earlier accept address; only one is kept.
			m_AcceptInfo = new GDsVirAddress(addr);
		}

		/*	실제 연결 함수
			*/		
		public bool Go(GDsStdConnection pStdConnection, 
						bool bAutoReconnect, 
						bool bRepeatTryConnect, 
						bool bShowInstantMsg,
						bool bShowTryConnectErrMsg)
		{
			//AcceptAt() 또는 ConnectTo() 호출시 사용할 stdstubmanager를 구함
			GDsStdStubManager pStdStubManager = null;
			// The underlying stub manager comes from the standard connection's connector if it has
			// one, otherwise from its acceptor.
			if (pStdConnection.GetConnector(false) != null)
			{
				pStdStubManager = (GDsStdStubManager)pStdConnection.GetConnector(false);
			}
			else 
			{
				pStdStubManager = (GDsStdStubManager)pStdConnection.GetAcceptor(false);
			}

			//connector인 경우 게임 서버가 여러 개인 경우
			GDsConnectorVirStubManager pVirConnector = (GDsConnectorVirStubManager)GetConnector(false);
			// A connector takes precedence: when one exists, the acceptor branch is never reached.
			if (pVirConnector != null)
			{
				// Iterates over an array copy of the list, issuing one ConnectTo per stored
				// address.
				foreach( GDsVirAddress iter in m_ConnectInfo.ToArray() )
				{
					pVirConnector.ConnectTo(iter,
											pStdStubManager,
											bAutoReconnect,
											bRepeatTryConnect,
											ForceReconnect(),
											bShowTryConnectErrMsg,
                                            !m_bCheckDuplicateForConnect);
						if (bShowInstantMsg)
						{
					    	GUtDebug.Print(string.Format("Connection:'{0}'...go! (connect to {1})", Name(), iter.Dump()));
						}
 					}				    

					// Enables the connector and reports success whatever the list held, even when
					// it was empty.
					pVirConnector.Enable(true);
				
					return true;
			}
			
			//acceptor인 경우
			GDsAcceptorVirStubManager pVirAcceptor = (GDsAcceptorVirStubManager)GetAcceptor(false);
			if (pVirAcceptor != null)
			{
				// Only the acceptor path returns the actual result of AcceptAt.
				bool bResult = pVirAcceptor.AcceptAt(m_AcceptInfo, pStdStubManager, false);
				if (bShowInstantMsg)
				{
					if (bResult == true)
					{
						GUtDebug.Print(string.Format("Connection:'{0}'...go! (accept at {1})", Name(), m_AcceptInfo.Dump()));
					}
					else 
					{
						GUtDebug.Print("GDsConnectionT::Go() error !\n", string.Format("Connection:'{0}' has fail to accept at {1}!", Name(), m_AcceptInfo.Dump()));
					}
			    }

				pVirAcceptor.Enable(true);
				return bResult;
			}
			// Neither side exists, so nothing is started.
			return false;
		}

		public void ClearConnectInfo()
		{
			m_ConnectInfo.Clear();
		}
	}
}
