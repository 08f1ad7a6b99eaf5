using System.Net;
using System.Net.Sockets;

namespace GLib
{
	// The socket under GNwTCPSocket: a non-blocking TCP socket (System.Net.Sockets) whose calls answer codes instead of throwing.
	public class Socket
	{
		private System.Net.Sockets.Socket m_Socket;

		public Socket()
		{
			m_Socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			// Nagle is off, so small packets go out at once instead of waiting to be merged.
			m_Socket.Blocking = false;
			m_Socket.NoDelay = true;
		}

		private Socket(System.Net.Sockets.Socket s)
		{
			m_Socket = s;
			// Accepted sockets get the same non-blocking, no-delay settings.
			m_Socket.Blocking = false;
			m_Socket.NoDelay = true;
		}

		public void ReuseAddress()
		{
			m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		}

		public bool Bind(IPEndPoint localEndPoint)
		{
			try
			{
				m_Socket.Bind(localEndPoint);
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public bool Listen(int iQueueSize)
		{
			try
			{
				m_Socket.Listen(iQueueSize);
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		// null while no connection waits
		public Socket Accept()
		{
			try
			{
				if (!m_Socket.Poll(0, SelectMode.SelectRead))
					return null;
				return new Socket(m_Socket.Accept());
			}
			catch (SocketException)
			{
				return null;
			}
		}

		// starts connecting; false when it failed at once
		public bool Connect(IPEndPoint peerEndPoint)
		{
			try
			{
				m_Socket.Connect(peerEndPoint);
			}
			catch (SocketException e)
			{
				// A non-blocking connect reports WouldBlock or InProgress; those mean the connect
				// has started.
				if (e.SocketErrorCode != SocketError.WouldBlock
					&& e.SocketErrorCode != SocketError.InProgress
					&& e.SocketErrorCode != SocketError.AlreadyInProgress)
					return false;
			}
			return true;
		}

		// 0: connected, 1: still connecting, -1: failed
		public int PollConnect()
		{
			try
			{
				if (!m_Socket.Poll(0, SelectMode.SelectWrite))
					return m_Socket.Poll(0, SelectMode.SelectError) ? -1 : 1;
				// Becoming writable only means the attempt ended; SO_ERROR tells a refused or
				// failed connect from a successful one.
				if ((int)m_Socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error) != 0)
					return -1;
				return 0;
			}
			catch (SocketException)
			{
				return -1;
			}
		}

		// bytes sent, 0 when the socket buffer is full, -1 on error
		public int Send(byte[] pcData, int iStart, int iLen)
		{
			SocketError err;
			int iSent;
			try
			{
				iSent = m_Socket.Send(pcData, iStart, iLen, SocketFlags.None, out err);
			}
			catch (System.ObjectDisposedException)
			{
				return -1;
			}
			if (err == SocketError.WouldBlock)
				return 0;
			if (err != SocketError.Success)
				return -1;
			return iSent;
		}

		// bytes received, 0 when nothing is waiting, -1 on error or when the peer has closed
		public int Receive(byte[] pcData, int iStart, int iMaxLen)
		{
			// Returns early so a zero-length read is never taken for the peer's close.
			if (iMaxLen <= 0)
				return 0;
			SocketError err;
			int iReceived;
			try
			{
				iReceived = m_Socket.Receive(pcData, iStart, iMaxLen, SocketFlags.None, out err);
			}
			catch (System.ObjectDisposedException)
			{
				// closed meanwhile (a link collected on the finalizer thread closes its socket)
				return -1;
			}
			if (err == SocketError.WouldBlock)
				return 0;
			// Zero bytes with Success is the peer's orderly shutdown.
			if (err != SocketError.Success || iReceived == 0)
				return -1;
			return iReceived;
		}

		public IPEndPoint LocalEndPoint()
		{
			return (IPEndPoint)m_Socket.LocalEndPoint;
		}

		public IPEndPoint RemoteEndPoint()
		{
			return (IPEndPoint)m_Socket.RemoteEndPoint;
		}

		public void Close()
		{
			m_Socket.Close();
		}
	}
}
