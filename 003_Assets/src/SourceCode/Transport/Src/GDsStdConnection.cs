/*
 * Holds the addresses and settings for one connection between a connecting stub and an accepting
 * stub, and builds a connector or acceptor stub manager from them. The manager's buffer size and
 * timeouts come from the optional GDsConnectionDefine; otherwise DEFAULT_BUFFER_SIZE is used.
 * Addresses are filled first, either directly through InsertConnectInfo/InsertAcceptInfo or from
 * configuration through RetrieveConnectionInfo. Go then starts whichever manager the base class
 * returns: a connector connects to every stored address with a non-empty IP, and otherwise an
 * acceptor listens at the single accept address.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
	/// <summary>
	/// Connection for a stub.
	/// </summary>
	public class GDsStdConnection : GDsConnection, System.IDisposable 
	{
		/// <summary>
		/// Addresses Go connects to, in insertion order. The configuration overload of
		/// InsertConnectInfo skips exact duplicates only in non-random mode.
		/// </summary>
		private List<GDsAddress> m_ConnectInfo;		//address where stub connect to	
		private GDsAddress m_AcceptInfo;		//address where stub accept(listen from) 	
		private string m_sConnectionName;
		private int m_iConnectionType;
		private string m_sAcceptStubName;		//accept stub name
		private int m_iAcceptStubType;		//accept stub type
		private string m_sConnectStubName;
		private int m_iConnectStubType;
		/// <summary>
		/// Both constructors set this to true, and its negation is passed as the last argument of
		/// ConnectTo in Go.
		/// </summary>
		private bool m_bCheckDuplicateForConnect;	// Check Duplicate for connectInfo
		/// <summary>
		/// Null when the six-argument constructor is used. Dispose also sets it to null, so
		/// managers created after that fall back to DEFAULT_BUFFER_SIZE and keep their own
		/// timeouts.
		/// </summary>
		private GDsConnectionDefine	m_ConnDefine;

		public const int DEFAULT_BUFFER_SIZE = 30000;

		public GDsStdConnection(string sConnectionName, int iTypeConnection,
			string sAcceptStubName, int iTypeAcceptStub,
			string sConnectStubName, int iTypeConnectStub)
			: base(0, 0)
		{
			m_ConnectInfo = new List<GDsAddress>();
			m_AcceptInfo = new GDsAddress();
			m_sConnectionName = sConnectionName;
			m_iConnectionType = iTypeConnection;

			m_sAcceptStubName = sAcceptStubName;
			m_iAcceptStubType = iTypeAcceptStub;

			m_sConnectStubName = sConnectStubName;
			m_iConnectStubType = iTypeConnectStub;

			m_bCheckDuplicateForConnect = true;
		}

		public GDsStdConnection(GDsConnectionDefine conn)
			: base(0, 0)
		{
			m_ConnectInfo = new List<GDsAddress>();
			m_AcceptInfo = new GDsAddress();
			
			m_sConnectionName = conn.m_sConnectionName;
			m_iConnectionType = conn.m_ConnectionType;

			m_sAcceptStubName = conn.m_sAcceptStubName;
			m_iAcceptStubType = conn.m_iAcceptStubType;

			m_sConnectStubName = conn.m_sConnectStubName;
			m_iConnectStubType = conn.m_iConnectStubType;

			m_ConnDefine = conn;

			m_bCheckDuplicateForConnect = true;

		}
		
		public void Dispose()
		{
			m_ConnDefine = null;
		}			

		public override string Name() 
		{ 
			return m_sConnectionName; 
		}

		/// <summary>
		/// Create a connector manager
		/// </summary>
		/// <returns></returns>
		public override GDsStubManager _NewConnector()
		{
			GDsConnectorStdStubManager pConnector = new GDsConnectorStdStubManager(m_ConnDefine != null ? m_ConnDefine.m_iBufferBytes : DEFAULT_BUFFER_SIZE, null/*msg factory*/, null, 1/*max count*/);
			pConnector._SetRegisteredStubType(m_iConnectStubType);
			pConnector.RegisteredStubName(m_sConnectStubName);
			// Timeouts are copied only from a definition; without one the manager keeps whatever
			// its constructor set.
			if (m_ConnDefine != null)
			{
				pConnector.m_fConnectionTimeoutTimeInterval = m_ConnDefine.m_iConnectionTimeout;
				pConnector.m_fConnectingTimeoutTimeInterval = m_ConnDefine.m_iConnectingTimeout;
			}
			return pConnector;
		}

		public override GDsStubManager _NewAcceptor()
		{
			GDsAcceptorStdStubManager pAcceptor = new GDsAcceptorStdStubManager(m_ConnDefine != null ? m_ConnDefine.m_iBufferBytes : DEFAULT_BUFFER_SIZE, null/*msg factory*/, null, 1/*max count*/);
			pAcceptor._SetRegisteredStubType(m_iAcceptStubType);
			pAcceptor.RegisteredStubName(m_sAcceptStubName);
			if (m_ConnDefine != null)
			{
				pAcceptor.m_fConnectionTimeoutTimeInterval = m_ConnDefine.m_iConnectionTimeout;
				pAcceptor.m_fConnectingTimeoutTimeInterval = m_ConnDefine.m_iConnectingTimeout;
			}
			return pAcceptor;
		}

		public override int  ConnectionType() 
		{ 
			return m_iConnectionType; 
		}

		public void InsertConnectInfo(GDsAddress addr)				
		{	
			// Stores a new GDsAddress built from addr rather than the caller's object itself.
			GDsAddress newAddr = new GDsAddress(addr);
			m_ConnectInfo.Add(newAddr);			
		}

		public void InsertAcceptInfo(GDsAddress addr)					
		{	
			GDsAddress newAddr = new GDsAddress(addr);
			// Only one accept address exists, so each call replaces the previous one.
			m_AcceptInfo = newAddr;
		}

		public bool Go(bool bAutoReconnect, bool bRepeatTryConnect, bool bShowInstantMsg, bool bShowTryConnectErrMsg)
		{
			// A connector takes priority; when the base class returns one, the acceptor is never
			// tried.
			GDsConnectorStdStubManager pConnector = (GDsConnectorStdStubManager)GetConnector(false);			
			if (pConnector != null)
			{
				foreach (GDsAddress item in m_ConnectInfo)
				{
					GDsAddress addr = item;
					// Entries with an empty IP are skipped, yet the connector is still enabled and
					// true returned even if no address was used.
					if (addr.IP() != string.Empty)
					{
						pConnector.ConnectTo(addr, bAutoReconnect, bRepeatTryConnect, ForceReconnect(), bShowTryConnectErrMsg, !m_bCheckDuplicateForConnect);
						if (bShowInstantMsg)
							GUtDebug.Print(string.Format("Connection:'{0}'...go! (connect to {1})", Name(), addr.Dump()));
					}
				}
				pConnector.Enable(true);
				return true;
			}

			GDsAcceptorStdStubManager pAccepter = (GDsAcceptorStdStubManager)GetAcceptor(false);
			if (pAccepter != null)
			{
				// The AcceptAt result decides both whether the acceptor is enabled and what Go
				// returns.
				bool bRet = pAccepter.AcceptAt(m_AcceptInfo, false);
				if (bShowInstantMsg)
				{
					if (bRet)
					{
						GUtDebug.Print(string.Format("Connection:'{0}'...go! (accept at {1})", Name(), m_AcceptInfo.Dump()));
					}
					else
					{
						GUtDebug.Print("GDsConnectionT::Go() error !\n" , string.Format("Connection:'{0}' has fail to accept at {1}!", Name(), m_AcceptInfo.Dump()));
					}
				}
				pAccepter.Enable(bRet);
				return bRet;
			}
			// Reached only when the base class supplies neither manager.
			return false;
		}

		public void ClearConnectInfo()
		{
			m_ConnectInfo.Clear();
		}
		
		public virtual bool RetrieveConnectionInfo(GUtConfiguration conf, string ServerSideName, string ClientSideName)
		{
			// In accept mode the keys are built from ClientSideName, e.g. "Node" gives
			// "NodeAcceptAddress" and "NodeAcceptPort". Both values must be non-null, and
			// Convert.ToUInt32 throws if the port text is not numeric.
			if (QueryConnectionMode() == 1) // if this connection is for accepting					
			{
				string sParamString = ClientSideName + "AcceptAddress";					
				string sParamPort = ClientSideName + "AcceptPort";					
				string sValueString = null;					
				string sValuePort = null;

				conf.Get(sParamString, out sValueString);
				conf.Get(sParamPort, out sValuePort);
				if (sValueString != null && sValuePort != null)
				{
					m_AcceptInfo = new GDsAddress(sValueString, Convert.ToUInt32(sValuePort));
					return true;
				}
			}
			else
			{
				// Connect mode reads keys built from ServerSideName, scans at most 10 numbered
				// hosts and picks one at random, so exactly one address is added on success.
				bool ret = InsertConnectInfo(conf, ServerSideName, 10, true);				
				return ret;	
			}
			return false;	
		}

		public bool InsertConnectInfo(GUtConfiguration pConfig, string sName, int iMaxHostCount, bool bRandomConnect)
		{
			string sConnectAddress = string.Empty;	
			string sConnectPort = string.Empty;
			//store all the host and port that can connect
			List<GUtPair<string,int>> hosts = new List<GUtPair<string,int>>();
			bool bGetConnectInfo = false;

			string sParam = string.Empty;
			string sPort = string.Empty;
			int iPortCount = 1;//port(s) to connect to one host
			// Numbered keys start at 1, e.g. sName "S" and i = 2 give "SCONNECTADDRESS2" and
			// "SCONNECTPORT2".
			for (int i = 1; i <= iMaxHostCount; i++) 
			{	 
				//IConnect[XX][XX][XX]			
				sParam = sName + "CONNECTADDRESS";			
				sParam += Convert.ToString(i);
				sConnectAddress = string.Empty;
				iPortCount = 1;
				List<string> tmp = null;
				tmp = pConfig.GetParams(sParam);
				if (tmp != null 
					&& tmp.Count > 0) 
				{
					sConnectAddress = tmp[0];
					// An optional second parameter on the address line gives how many ports to use
					// for that host; values below 1 become 1.
					if (tmp.Count > 1) 
						iPortCount = Convert.ToInt32(tmp[1]);
					if (iPortCount < 1) 
						iPortCount = 1;
				}

				sPort = sName + "CONNECTPORT";				
				sPort += Convert.ToString(i);			
				pConfig.Get(sPort, out sConnectPort);	
			
				//if not defined, tring to retrieve default setting				
				if ( sConnectAddress == string.Empty || sConnectPort == string.Empty)				
				{					
					sParam = sName + "CONNECTADDRESS";					 
					List<string> tmp2 = null;
					tmp2 = pConfig.GetParams(sParam);
					
					if (tmp2 != null
						&& tmp2.Count > 0)
					{
						sConnectAddress = tmp2[0];
						if (tmp2.Count >1)
							iPortCount = Convert.ToInt32(tmp2[1]);
						if (iPortCount < 1)
							iPortCount = 1;
					}
									
					sPort = sName + "CONNECTPORT";								
					pConfig.Get(sPort, out sConnectPort);				
				}			
				
				if (sConnectAddress != string.Empty && sConnectPort != string.Empty )				
				{
					// Convert.ToInt32 throws if the port text is not numeric.
					int ConnectPort = Convert.ToInt32(sConnectPort);

					for (int k = 0; k < iPortCount; k++ )
					{
						// Extra ports are spaced 2000 apart; base port 5000 with a count of 3
						// gives 5000, 7000 and 9000.
						int port = ConnectPort + k * 2000;
						if (!bRandomConnect)
						{
							//static connect
							GDsAddress addr = new GDsAddress(sConnectAddress, (uint)port);

							//avoid duplicate
							if (!m_ConnectInfo.Contains(addr))				
								m_ConnectInfo.Add(addr);
							
							GUtDebug.Print(string.Format("   Retrieve {0} Connect Address {1}at {2}:{3}", sName, i, sConnectAddress, port));	
						}
						else
						{
							//random connect
							hosts.Add(new GUtPair<string, int>(sConnectAddress, port));
						}
					}
					bGetConnectInfo = true;
				}			
			}

			// One pair is chosen uniformly from everything collected, so a host listed more than
			// once is more likely to be picked.
			if (bRandomConnect && hosts.Count > 0)
			{
				System.Random r = new System.Random();
				int random  = 0;
				random = r.Next(0, hosts.Count);

				//only connect to one host and one port
				m_ConnectInfo.Add(new GDsAddress(hosts[random].first, (uint)(hosts[random].second)));

				GUtDebug.Print(string.Format("   Retrieve {0} Connect Address {1} at {2}:{3}", sName, random, hosts[random].first, hosts[random].second));	

				bGetConnectInfo = true;
			}

			// Fails only when no iteration found both an address and a port, in either mode.
			if(!bGetConnectInfo)					
			{
				GUtDebug.Print("NewConnectInfo() error !", string.Format("Flag not found - {0}ConnectAddressXX or {1}ConnectPortXX", sName, sName));
				return false;
			}
			return true;
		}
	}
}
