using GLib.Security.Crypto;

namespace GLib.Network
{
// This is the interface for the GTCPSocket to call the SendQueue;
public abstract class GNwSendChannel 
{
	public GNwSendChannel()
	{
		m_socket = null ; 
	}
	/// <summary>
	/// Must be called before SendBySocket, because GNwTCPSendChannel sends every queued packet
	/// through m_socket.
	/// </summary>
	public void SetHostSocket( GNwTCPSocket socket )
	{
		m_socket = socket ; 
	}
	
	// this interface is for memory manager/Application to call
	public abstract bool Send( GNwPacket packet, int nSliceSize ) ;

	// below are interfaces for Sockets
	public abstract int SendBySocket( int nSendSize, ref int iSent ) ;
	public abstract void Reset() ; // empty the send queue, chain....
	public abstract int PacketsInQueue() ; // Number of packets waiting
	public abstract void DumpQueue() ; // dump packets waiting
	public abstract int CalcPacketsSize() ; // total size of packets waiting

protected GNwTCPSocket m_socket ; 
}
}
