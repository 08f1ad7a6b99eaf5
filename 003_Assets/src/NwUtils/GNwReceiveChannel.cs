/*
 * Base class for receive queues. It holds the socket given to SetHostSocket, which subclasses
 * reach through _GetSocket, and declares the queue operations a concrete channel must supply.
 */
using GLib.Security.Crypto;

namespace GLib.Network
{
public abstract class GNwReceiveChannel
{
	public GNwReceiveChannel()
	{
		m_socket = null ; 
	}
	~GNwReceiveChannel()
	{
	}
	protected GNwTCPSocket _GetSocket()
	{
		return m_socket ;
	}
	public void SetHostSocket( GNwTCPSocket socket )
	{
		m_socket = socket ;
	}

	public abstract GNwPacket GetPacket( bool bPop ) ;
	public abstract bool ProcessPacket( GNwPacket packet ) ; 
	public abstract int PacketsInQueue() ; 
	public abstract int CalcPacketsSize() ; 
	public abstract void Reset() ; 
	public abstract void DumpQueue() ; 

	private GNwTCPSocket m_socket ;
}
}
