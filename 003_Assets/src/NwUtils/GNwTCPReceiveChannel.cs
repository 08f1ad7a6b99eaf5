/*
 * Turns incoming packets into complete messages and keeps them in a FIFO queue with a running
 * total of their TotalSize. ProcessPacket passes each packet to AssemblePacket. That method keys
 * unfinished messages by message number in m_mapPacketPieces and returns a packet only when
 * ReceivePiece reports it finished. Compressed pieces are unpacked through the host socket's
 * compress buffer, so SetHostSocket must have been called before they arrive.
 */
using System;
using System.Collections.Generic;
using GLib.Security.Crypto;

namespace GLib.Network
{
public class GNwTCPReceiveChannel : GNwReceiveChannel, IDisposable
{
	public GNwTCPReceiveChannel()
	{
		m_lstPackets = new Queue<GNwPacket>() ; 
		m_mapPacketPieces = new Dictionary<int, GNwPacket>() ;
		m_iReceivePacketSize = 0 ;
	}

	public void Dispose()
	{
		if ( m_lstPackets != null )
		{
			m_lstPackets.Clear() ;
			m_lstPackets = null ;
		}
		if ( m_mapPacketPieces != null )
		{
			m_mapPacketPieces.Clear();
			m_mapPacketPieces = null ;
		}
	}

	/// <summary>
	/// Peeking with bPop false leaves both the queue and the size total unchanged; popping
	/// subtracts the packet's TotalSize.
	/// </summary>
	public override GNwPacket GetPacket( bool bPop )	
	{ 
		if ( m_lstPackets.Count == 0 )
			return null;
		if ( bPop )
		{
			GNwPacket packet = m_lstPackets.Dequeue() ;
			m_iReceivePacketSize -= (int)packet.TotalSize() ;
			return packet ;
		}

		return m_lstPackets.Peek() ; 
	}

	public override int PacketsInQueue() 
	{ 
		return m_lstPackets.Count ; 
	}

	public override bool ProcessPacket( GNwPacket packet )
	{
		GNwPacket packetFullPacket = null;
		packetFullPacket = AssemblePacket( packet );
		if ( packetFullPacket != null )
		{
			m_lstPackets.Enqueue( packetFullPacket ) ;
			m_iReceivePacketSize += (int)packetFullPacket.TotalSize() ;
			return true ;
		}
		return false ;
	}

	// Receive message and assemble packet
	public GNwPacket AssemblePacket( GNwPacket pPacket )
	{
		ushort	nMsgNo = (ushort)pPacket.MessageNo() ;
		byte	btPieceCnt = (byte)pPacket.PieceCnt() ;
		// Example: a piece size of 200 with a piece count of 1 gives 200 bytes for the assembled
		// packet.
		uint	unTotalSize = (uint)(pPacket.PieceSize()*btPieceCnt) ;

		// Accepts only single-piece messages. Uncompressed ones must have a piece size equal to
		// their data size, and a zero total is rejected.
		if ( btPieceCnt != 1 )
			return null;

		if ( !pPacket.IsCompressed() && pPacket.PieceSize() != pPacket.DataSize() )
			return null ;

		if ( unTotalSize == 0 )
			return null ;

		GNwPacket		packetPieces = null ; 
		bool			bBuildInDictonary = false ; 

		if ( m_mapPacketPieces.TryGetValue( nMsgNo, out packetPieces ) )
		{
			bBuildInDictonary = true ; 
		}
		else
		{
			packetPieces = new GNwPacket((int)unTotalSize) ;
			packetPieces.SetPacketForReceive( pPacket ) ;
		}

		if ( packetPieces == null ) 
			return null ;

		byte[] abDestBuffer = null ;
		if ( pPacket.IsCompressed() )
			abDestBuffer = _GetSocket().GetCompressBuffer() ;
			
		// A finished message is removed from the map if it was stored there. An unfinished one is
		// stored only the first time, so a repeated message number reuses the same partial packet.
		if ( packetPieces.ReceivePiece( pPacket, abDestBuffer ) )
		{
			// message completes
			if ( bBuildInDictonary )
				m_mapPacketPieces.Remove( nMsgNo ) ;
			return packetPieces ;
		}
		else
		{
			if ( !bBuildInDictonary )
				m_mapPacketPieces.Add( nMsgNo, packetPieces ) ;
		}
			
		return null ;
	}
	public override int CalcPacketsSize()
	{
		return m_iReceivePacketSize ;
	}
	public override void DumpQueue()
	{
	}
	/// <summary>
	/// Subtracts each dropped packet's size so CalcPacketsSize returns to its starting value, then
	/// discards every partial message.
	/// </summary>
	public override void Reset()
	{
		GNwPacket packet = null ;
		while ( m_lstPackets.Count > 0 )
		{
			packet = m_lstPackets.Dequeue() ; 
			m_iReceivePacketSize -= (int)packet.TotalSize() ;
			packet = null ;
		}
		foreach( int iKey in new List<int>( m_mapPacketPieces.Keys ) )
		{
			m_mapPacketPieces[iKey] = null ; 
		}
		m_mapPacketPieces.Clear() ; 
	}

	private Queue<GNwPacket> m_lstPackets ; 

	// for packet piece assemble
	private Dictionary< int, GNwPacket > m_mapPacketPieces; 
	private int	m_iReceivePacketSize ;
}

}
