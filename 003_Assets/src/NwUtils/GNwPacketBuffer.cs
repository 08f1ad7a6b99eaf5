/*
 * Collects bytes from a TCP socket into one growable byte array and hands out a whole packet once
 * enough bytes have arrived. Unread data lies between m_nFront and m_nEnd. The single m_packet
 * object is re-attached to the array whenever the array is replaced or its data moves. Receive
 * reads from the socket and checks the header checksum. It grows the array when a packet will not
 * fit, and after a delivery it sets a flag so the next call first moves leftover bytes to the
 * head. The same GNwPacket instance is returned every time, so a caller must finish with it before
 * calling Receive again.
 */
using System;
using GLib;
using GLib.Security.Crypto;

namespace GLib.Network
{
public class GNwPacketBuffer
{
	/// <summary>
	/// Binds the packet object to the new array and puts it in the same header state that
	/// _ResetForNextPacket restores after each delivered packet.
	/// </summary>
	public GNwPacketBuffer( int iBytes )
	{
		m_nFront = 0 ; 
		m_nEnd	= 0 ; 
		m_packet = new GNwPacket( -1 ) ; 
		m_pcBuffer = null ; 
		m_iCreateSize = iBytes ; 
		m_bResetForNextPacket = false ;
		_SetBufferSize( m_iCreateSize ) ;
		m_packet.DetachBuffer() ; 
		m_packet.AttachBuffer( m_pcBuffer ) ; 
		m_packet.HeaderReset() ;
		m_packet.MarkHeadEncrypted() ;
	}
	/// <summary>
	/// Counts only the room after m_nEnd; bytes already consumed before m_nFront are not reusable
	/// until data is shifted to the head.
	/// </summary>
	public int SpaceLeft()
	{
		return m_iCreateSize - m_nEnd ; 
	}
	public int DataSize()
	{
		return m_nEnd - m_nFront ; 
	}
	public bool IsEmpty()
	{
		return m_nFront == m_nEnd ; 
	}
	public bool IsFull()
	{
		return m_nEnd == m_iCreateSize ; 
	}

	private bool _IsHeaderComplete()
	{
		return DataSize() >= m_packet.HeaderSize() ;
	}

	~GNwPacketBuffer()
	{
		m_pcBuffer = null ; 
		m_packet.DetachBuffer() ;
		}

	private void _SetBufferSize( int iBytes )
	{
		m_pcBuffer = new byte[iBytes] ; 
		m_iCreateSize = iBytes ;
	}

	private void _ResetForNextPacket()
	{
		// When nothing is left over, the indexes simply rewind. Otherwise the leftover bytes,
		// which start the next packet, are moved to index 0.
		if ( IsEmpty() )
		{
			m_nFront = m_nEnd = 0 ; 
			m_packet.DetachBuffer() ; 
			m_packet.AttachBuffer( m_pcBuffer ) ; 
			m_packet.HeaderReset() ;
		}
		else
		{
			_DataShiftToHead() ;
		}
		m_packet.MarkHeadEncrypted() ;
	}

	/// <summary>
	/// Returns the bytes read, 0 for none, -1 on a socket error, or -14 when the checksum fails or
	/// the packet is too large. Each read asks for all space after m_nEnd, whatever nNeedMore is.
	/// </summary>
	private int _ReceiveFromNet( GNwTCPSocket pSocket )
	{
		int		nReceived = 0 ;

		if ( IsEmpty() )
		{
			if( (nReceived = pSocket.Receive( m_pcBuffer, m_nEnd, m_iCreateSize - m_nEnd, false ) ) < 0 )
				return ( -1 ) ;
		}
		else
		{
			int		nNeedMore ;
			if ( _IsHeaderComplete() )
			{
				if ( !m_packet.CheckCheckSum(true) )
				{
					return -14 ;
				}
				// Example: with a 1024-byte array, m_nFront 0 and TotalSize 2000, the array grows
				// by 2000 - 1024 + 0 = 976 bytes to 2000.
				if ( m_packet.TotalSize() >= m_iCreateSize - m_nFront )
				{
					if ( m_packet.TotalSize() < 5120000 )
					{
						GUtDebug.Print( "GNwPacketBuffer", string.Format("increse buffer to {0} for ({1}:{2})", m_packet.TotalSize(), pSocket.PeerIP(), pSocket.PeerPort()) ) ; 
						_IncreaseBufferSize( (int)m_packet.TotalSize() - m_iCreateSize + m_nFront ) ;
					}
					else
					{
						GUtDebug.Print( "GNwPacketBuffer", string.Format("disconnect buffer over {0} ({1}:{2})", m_packet.TotalSize(), pSocket.PeerIP(), pSocket.PeerPort()) ) ;
						return -14 ;
					}
				}
				nNeedMore = (int)m_packet.TotalSize() - DataSize() ;
			}
			else
			{
				// While the header is still incomplete, the exact shortfall is unknown, so any
				// positive value forces another read.
				nNeedMore = 30 ;
			}
			if ( nNeedMore > 0 )
			{
				if ( (nReceived = pSocket.Receive( m_pcBuffer, m_nEnd, m_iCreateSize - m_nEnd, false ) ) < 0 )
					return ( -1 ) ;
			}
		}
		if ( nReceived > 0 )
			m_nEnd += nReceived ;
		return nReceived ;
	}

	/// <summary>
	/// Example: with m_nFront 300 and m_nEnd 450, 150 bytes move to indexes 0–149, leaving m_nFront
	/// 0 and m_nEnd 150. The copy length is capped at the array's end, and the method always
	/// returns true.
	/// </summary>
	private bool _DataShiftToHead()
	{
		int		nSize = DataSize() ;

		int		nBufferLeft = m_iCreateSize - m_nFront ;
		if ( nSize > nBufferLeft )
		{
			nSize = nBufferLeft ;
			GUtDebug.Print("GNwPacketBuffer", "DataShiftToHead, the data you want to copy exceeds packet buffer's boundary") ;
		}
		Array.Copy( m_pcBuffer, m_nFront, m_pcBuffer, 0, nSize ) ;
		m_nFront = 0 ; 
		m_nEnd = nSize ;
		m_packet.DetachBuffer() ;
		m_packet.AttachBuffer( m_pcBuffer ) ;
		return true ;
	}

	private void _IncreaseBufferSize( int iSizeInc )
	{
		byte[]	pBufferOld = m_pcBuffer ;
		int		iBufferOldSize = m_iCreateSize ;
		int		iDataSize = DataSize() ;
		m_pcBuffer = new byte[iSizeInc+iBufferOldSize] ;
		// Copies from index 0 and sets m_nFront to 0. This matches the data only when unread bytes
		// already start at the head, as they do after _ResetForNextPacket.
		Array.Copy( pBufferOld, 0, m_pcBuffer, 0, iDataSize ) ;
		m_nFront = 0 ; 
		m_nEnd = iDataSize ; 
		m_iCreateSize += iSizeInc ;
		m_packet.DetachBuffer() ; 
		m_packet.AttachBuffer( m_pcBuffer ) ; 
		pBufferOld = null ;
	}

	public GNwPacket Receive( GNwTCPSocket pSocket, ref int nResult )
	{
		// Deferred from the previous delivery, so the returned packet's bytes stay in place until
		// the caller asks for the next one.
		if ( m_bResetForNextPacket )
		{
			_ResetForNextPacket() ;
			m_bResetForNextPacket = false ;
		}

		nResult = _ReceiveFromNet( pSocket ) ;
		if ( nResult < 0 )
			return null ;

		if ( IsEmpty() )
			return null ;

		if ( _IsHeaderComplete() )
		{
			if ( !m_packet.CheckCheckSum(true) )
			{
				nResult = -14;
				return null ;
			}
			if ( m_packet.TotalSize() >= m_iCreateSize - m_nFront )
			{
				if ( m_packet.TotalSize() < 5120000 )
				{
					GUtDebug.Print( "GNwPacketBuffer", string.Format("increase buffer to {0} for ({1}:{2})", m_packet.TotalSize(), pSocket.PeerIP(), pSocket.PeerPort()) ) ; 
					_IncreaseBufferSize( (int)m_packet.TotalSize() - m_iCreateSize + m_nFront ) ;
				}
				else
				{
					GUtDebug.Print( "GNwPacketBuffer", string.Format("disconnect buffer over {0} ({1}:{2})", m_packet.TotalSize(), pSocket.PeerIP(), pSocket.PeerPort()) ) ;
					nResult = -14 ;
					return null ;
				}
			}
			// Once a whole packet is buffered, m_nFront moves past it. Any extra bytes after it
			// stay for the next call.
			if ( m_packet.TotalSize() <= DataSize() )
			{
				m_nFront += (int)m_packet.TotalSize() ;
				m_bResetForNextPacket = true ;
				return m_packet ;
			}
		}
		else
			return null ;

		return null ;
	}

	private byte[]						m_pcBuffer ;
	private int							m_iCreateSize ;
	/// <summary>
	/// Unread data occupies indexes m_nFront up to, but not including, m_nEnd.
	/// </summary>
	private int							m_nFront ;
	private int							m_nEnd ;
	private bool						m_bResetForNextPacket ;
	private GNwPacket					m_packet ;
	
}
}
