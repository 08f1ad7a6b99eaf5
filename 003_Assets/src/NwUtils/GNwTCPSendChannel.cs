/*
 * Queues outgoing packets and writes them to the host socket in order. Send stamps each packet as
 * a single piece carrying the next message number. _AddPacket may fold it into the last queued
 * packet. SendBySocket drains the queue from the head; m_iAlreadySent records how much of the head
 * packet is already written, so a partial write resumes at that offset on the next call.
 * m_iTotalBufferSize holds the sum of TotalSize2 over queued packets.
 */
using System;
using GLib.Network ;
using GLib.Security.Crypto ;
using System.Collections.Generic;


namespace GLib.Network
{
public class GNwTCPSendChannel : GNwSendChannel
{
	public GNwTCPSendChannel()
	{
		m_lstPackets = new List<GNwPacket>();
		m_nCurrentMsgNoCounter = 0 ;
		m_iAlreadySent = 0 ;
	}

	~GNwTCPSendChannel()
	{
	}

	public override bool Send( GNwPacket pPacket, int nSliceSize )
	{
	 	// nSliceSize is not used; every packet goes out as piece 0 of 1.
	 	int	iMsgNo = GetAndUpdateMsgNoCounter() ;
		pPacket.PieceCnt( (byte)1 ) ;
		pPacket.CurrentPieceNo( (byte)0 ) ;
		pPacket.PieceSize( (uint)pPacket.DataSize() ) ;
		pPacket.MessageNo( (ushort)iMsgNo ) ;
		_AddPacket( pPacket ) ; 

		return true ;
	} 

	private void _AddPacket( GNwPacket pPacket )
	{
		if ( m_lstPackets.Count != 0 )
		{
			GNwPacket packetLast = m_lstPackets[m_lstPackets.Count-1] ;
			// Merging happens only into a last packet whose header is not marked encrypted and
			// whose SerialNo is 0. The size total is adjusted by the merged packet's growth.
			if ( !packetLast.IsHeaderEncrypt() && packetLast.SerialNo() == 0 )
			{
				int iTotalSize = packetLast.TotalSize2() ;
				if ( packetLast.MergePacket( pPacket ) )
				{
					m_iTotalBufferSize -= iTotalSize ;
					m_iTotalBufferSize += packetLast.TotalSize2() ;
					pPacket = null; 
					return ; 
				}
			}
		}
		m_lstPackets.Add( pPacket ) ; 
		m_iTotalBufferSize += pPacket.TotalSize2() ;
	}
	
    /// <summary>
    /// Yields 0 through 65530 and then wraps. From 65530 the counter becomes 65531; the next call
    /// sees 65531 &gt; 65530, resets, and returns 0.
    /// </summary>
    public int GetAndUpdateMsgNoCounter()
    {
    	if ( m_nCurrentMsgNoCounter > 65530 ) // give room for shift
    		m_nCurrentMsgNoCounter = 0 ; 

    	m_nCurrentMsgNoCounter++ ; 
     	return m_nCurrentMsgNoCounter - 1 ; 
    }

	public override int SendBySocket( int nSendSize, ref int nSent )
	{
		int	iSize = 0 ; 
		nSent = 0 ; 

		// A negative limit means no limit. The limit is checked only before each write, so one
		// write can pass it.
		if ( nSendSize < 0 )
			nSendSize = Int32.MaxValue;

		while( m_lstPackets.Count != 0 && nSent < nSendSize )
		{
			GNwPacket	packet = m_lstPackets[0] ; 
			iSize = m_socket.SendPacket( packet, m_iAlreadySent ) ;
			// On a send error, the head packet is dropped, the socket's OnError is called and -1
			// is returned.
			if ( iSize < 0 )
			{
				GUtDebug.Print(string.Format( "GNwTCPSendChannel::_Send() send error, return code: {0}", iSize ) ) ;
				m_iTotalBufferSize -= packet.TotalSize2() ;
				m_lstPackets.RemoveAt(0) ;

				m_socket.OnError( iSize ) ;
				return -1 ;
			}
			
			
			nSent += iSize ; 
			m_iAlreadySent += iSize ; 

			// The head packet stays queued with its progress kept. The call returns -7 if this
			// write moved no bytes, otherwise 0.
			if( m_iAlreadySent < packet.TotalSize2() )
			{
				// means it is nonblocking mode and the socket buffer is full.
				// wait for the timer to call again;
				return iSize == 0 ? -7 : 0 ;
			}
			else // one packet is completely sent
			{
				m_iTotalBufferSize -= packet.TotalSize2() ;
				m_lstPackets.RemoveAt(0) ;
				m_iAlreadySent = 0 ;
			}
		} // while

		return 0 ;
	}

	public override void Reset()
	{
	}

	public override int CalcPacketsSize()
	{
		return m_iTotalBufferSize ;
	}

	public override int PacketsInQueue() // Number of packets waiting
	{
		return m_lstPackets.Count ; 
	}

	public override void DumpQueue()
	{
	}

	public void AddPacket( GNwPacket packet )
	{
	}

 	private	void	_ClearPackets()
	{
	}

	
	private int m_nCurrentMsgNoCounter ;
	private List< GNwPacket >	m_lstPackets ; 
	private int		m_iAlreadySent ;	// the head ( m_lstPackets[0] ) channel's send amount
	private int		m_iTotalBufferSize ;
}

}
