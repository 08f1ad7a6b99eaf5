/*
 * Implements a transport link over one TCP socket, which is created lazily by Connect or
 * BindAndListen; Accept wraps each incoming peer's socket in a new link. Nearly every query and
 * setting forwards to the socket and returns a neutral value (false, 0, or an empty address) while
 * no socket exists. Connect is meant to be called repeatedly: the first call starts the attempt,
 * and later calls report success once connected or discard a socket that has stopped connecting.
 * Encryption and compression flags are applied when _CreateSocket makes a socket.
 */
namespace GLib.Network {
	public class GDsTransportLayerLinkTCPImpl : GDsTransportLayerLinkImpl
	{
		private GNwTCPSocket m_pSocketImpl ;

		private bool m_bCompress ;
		private bool m_bEncrypt ;
		
		//////////////////////////////////////////////////////////////////////
		// Construction/Destruction
		//////////////////////////////////////////////////////////////////////
		/*	생성자
		*/		
		public GDsTransportLayerLinkTCPImpl(int iBufferSize)	
			: base(iBufferSize)
		{
			m_pSocketImpl = null;
			m_bCompress = false;
			// Defaults: encryption on, compression off.
			m_bEncrypt = true ;//기본 옵션 setting
		}

	    /*	소멸자
		*/				
		~GDsTransportLayerLinkTCPImpl()
		{
			// The finalizer deletes the socket if this object still holds one.
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.Delete();
				m_pSocketImpl = null;
			}
		    
		}

		///////////////////////////////////////////////////////////////////////////
		// operation
		/*	패킷을 보낸다.
		*/		
		public override bool Send(GNwPacket pPacket, int iMode, bool bFlush)
		{
			if (m_pSocketImpl == null)
			{
				GUtDebug.Print(string.Format("GDsTransportLayerLinkTCPImpl::Send(), socket is null"));
				return false;
			}

			if (!m_pSocketImpl.IsConnected())
			{
				GUtDebug.Print(string.Format("GDsTransportLayerLinkTCPImpl::Send(), socket hasn't been connected"));
				return false;
			}
			// Only a return of 0 from the socket's Send counts as success; any other value returns
			// false.
			if (m_pSocketImpl.Send(pPacket, (byte)iMode, bFlush, -1) == 0)
			{
				return true;
			}
			return false ;
		}

		/*	패킷을 받는다.
		*/		
		public override GNwPacket Recv()
		{
			if (m_pSocketImpl == null)
			{
				GUtDebug.Print(string.Format("GDsTransportLayerLinkTCPImpl::Recv(), socket is null"));
				return null;
			}
			return m_pSocketImpl.Receive(false);
		}
		
		public override bool Connect(GDsAddress addrDest, bool bAsync, float fTimeout, bool bShowConnectErrMsg, bool bCheckAddrAssigned)
		{
			// Skips the attempt on an unassigned address only when the caller asks for that check.
			if (bCheckAddrAssigned)
			{
				if (!addrDest.IsAssigned(false))
				{
					return false;
				}
			}

			//duplicated connection loop
			if (m_pSocketImpl == null)
			{
				m_pSocketImpl = _CreateSocket();
				// Starts the attempt with !bAsync as the blocking argument and still returns
				// false; success is reported only by a later call.
				m_pSocketImpl.Connect(addrDest.IP(), (int)addrDest.Port(), fTimeout, !bAsync, bShowConnectErrMsg);
			}
			else
			{
				//이미 커넥션 되었으면 true 리턴		
				if (m_pSocketImpl.IsConnected())
				{            
					return true;
				}

				// A socket that is neither connected nor connecting is dropped, so the next
				// Connect call creates a fresh one; while it is still connecting, it is kept and
				// false is returned.
				if (!m_pSocketImpl.IsConnecting())
				{
					m_pSocketImpl.Delete();
					m_pSocketImpl = null;
				}
			}
			return false;
		}

		public override GDsTransportLayerLinkImpl Accept()
		{
			if (m_pSocketImpl == null)
			{
				GUtDebug.Print(string.Format("GDsTransportLayerLinkTCPImpl::Accept(), You should call BindAndListen before calling Accept"));
				return null;
			}

			GNwTCPSocket pNewSocketImpl =  m_pSocketImpl.Accept() ;

			if (pNewSocketImpl != null)
			{
				// Each accepted socket is wrapped in a new link with this link's buffer size.
				GDsTransportLayerLinkTCPImpl pNewTransportLinkTCPImpl = new GDsTransportLayerLinkTCPImpl(BufferSize);

				// The accepted socket is attached directly, not built by _CreateSocket, so this
				// link's encryption and compression flags are not applied to it here.
				pNewTransportLinkTCPImpl._AssignSocket(pNewSocketImpl);
				return (GDsTransportLayerLinkImpl)pNewTransportLinkTCPImpl;
			}
			return null;
		}

		public override bool IsConnected()
		{
			if ( m_pSocketImpl == null ) return false ;
			return ( m_pSocketImpl.IsConnected() ) ;
		}

		//특정 port에 listen을 한다.
		public override bool BindAndListen(GDsAddress Addr)
		{
			// An unassigned address is only reported; binding still goes ahead.
			if (!Addr.IsAssigned(false))
			{
				GUtDebug.Print(string.Format("GDsTransportLayerLinkTCPImpl::BindAndListen() error ! Addr is not assigned when call BindAndListen (addr:{0})", Addr.Dump()));
			}

			if (m_pSocketImpl == null)
			{
				m_pSocketImpl = _CreateSocket();

				// Address reuse is set before Bind. The backlog passed to Listen is 3, and only
				// the result of Bind is returned.
				m_pSocketImpl.ReuseAddress();

				bool bResult = m_pSocketImpl.Bind(Addr.IP(), Addr.Port());
				m_pSocketImpl.Listen(3);

				return bResult;
			}

			// With a socket already present, it is not rebound; only address reuse is set again,
			// and true is returned.
			m_pSocketImpl.ReuseAddress();

			return true;
		}

		//DestoryCommunication.
		public override void Disconnect()
		{
			if (m_pSocketImpl != null)
			{
				// Closes the socket but keeps the object, so a later Connect checks this socket
				// first and drops it if it is neither connected nor connecting.
				m_pSocketImpl.Close();
			}
		}

		public override void Reset()
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.ResetSocket(false);
			}
		}

		//Query Address info  
		public override GDsAddress GetPeerAddr()
		{
			if (m_pSocketImpl != null)
			{
                
				return new GDsAddress(m_pSocketImpl.PeerIP(), (uint)m_pSocketImpl.PeerPort());
			}
			return new GDsAddress();
		}
        public override GDsAddress GetLocalAddr()
		{
			if (m_pSocketImpl != null)
			{
                
				return new GDsAddress(m_pSocketImpl.IP(), (uint)m_pSocketImpl.Port());
			}
			return new GDsAddress();
		}

		/*
			Set Compress Option
		*/		
		public override void SetCompress(bool b)
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.DoCompress(b);
			}
			// The flag is kept even without a socket, so _CreateSocket applies it to the next
			// socket made.
			m_bCompress = b;

		}
		
		/*	Query Compress Option
		*/		
		public override bool GetCompress()
		{
			// Reports the socket's setting, so without a socket this is false even after
			// SetCompress(true).
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.DoCompress();
			}
			return false;
		}

		public override int GetSendPacket()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetPacketSent();
			}
			return 0;
		}

		//< packet Log 인터페이스 >//////////////////////////////////////////////////

		public override void ResetSendCount()
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.ResetSendCount();
			}
		}
		
		public override int GetPacketResendCnt()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetPacketResendCnt();
			}
			return 0;
		}

		public override int GetAbsPacketSendCnt()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetAbsPacketSendCnt();
			}
			return 0;
		}

		public override bool IsSendBufFull()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.IsSendBufFull();
			}
			return false ;
		}

		public override int GetSendQueueSize()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetSendQueueSize();
			}
			return 0;
		}

		public override int GetRecvQueueSize()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetRecvQueueSize();
			}
			return 0;
		}

		public override void SetBufferSize(int iSizeBytes)
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.SetBufferSize(iSizeBytes, 0);
			}
		}

		public override int ErrorCode()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.ErrorCode();
			}
			return 0;
		}

		public override int ErrorCode(int nErrorCode)
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.ErrorCode(nErrorCode);
			}
			return 0;
		}

		public override int GetTotalBytesSent()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetTotalBytesSent();
			}
			return 0;
		}

		public override int GetTotalBytesReceived()
		{
			if (m_pSocketImpl != null)
			{
				return m_pSocketImpl.GetTotalBytesReceived();
			}
			return 0;
		}

		public override void ResetFlowCount()
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.ResetFlowCount();
			}
		}

		//암호화키를 교체 할때 사용한다.
		public override void ChangeEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor, float fTimeout)
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.ChangeEncryptorKey(sendEncryptor, recvEncryptor, fTimeout);
			}
		}

		public override void SwitchEncryptorKey(GNwEncryptor sendEncryptor, GNwEncryptor recvEncryptor)
		{
			if (m_pSocketImpl != null)
			{
				m_pSocketImpl.SwitchEncryptorKey(sendEncryptor, recvEncryptor);
			}
		}

		public override int ResetSwitchEncryptorKeyState()
		{
			if (m_pSocketImpl == null)
			{
				return 0;
			}

			int nChangeEncryptorKeyState = m_pSocketImpl.ChangeEncryptorKeyState();

			// Resets the state once read when it is nonzero, so each nonzero state is reported one
			// time.
			if (nChangeEncryptorKeyState != 0)
			{
				m_pSocketImpl.ChangeEncryptorKeyStateReset();
			}

			return nChangeEncryptorKeyState;

		}		

		///////////////////////////////////////
		//send, recvBufferList가 iSizeBytes를 넘어서면 warning 메시지 출력 및 강제 연결 종료
		public override void OverBufferWarning(int iSizeBytes, int iSecondsDisconnect)
		{
			// Does nothing before a socket exists; the limit is not stored for a later socket.
			if (m_pSocketImpl == null)
			{
				return;
			}

			m_pSocketImpl.OverBufferWarning(iSizeBytes, iSecondsDisconnect);

		}	
		// Implementation
		private GNwTCPSocket _CreateSocket()
		{
			GNwTCPSocket Socket = new GNwTCPSocket(
									false, false,
									5, 
									10, 5, 120,
									BufferSize, 8 );

			// Applies the current m_bEncrypt and m_bCompress after construction, so changes made
			// through SetCompress before this call take effect.
			Socket.DoEncryption(m_bEncrypt);

			Socket.DoCompress(m_bCompress);

			return Socket;
		}

		private void _AssignSocket(GNwTCPSocket pNewSocket)
		{
			m_pSocketImpl = pNewSocket;
		} 
	}

}
