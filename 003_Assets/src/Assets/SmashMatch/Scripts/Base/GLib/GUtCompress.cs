/*
 * Compresses and decompresses byte ranges in a single call with the zlib stream port, writing into
 * buffers the caller supplies. The short overloads start at index 0 of both arrays. ulDestLen goes
 * in as the free space in the destination and, on success, comes back as the number of bytes
 * written. CompressBound derives a destination size from an input size.
 */
using UnityEngine;

// require ZLIB code
// http://www.componentace.com/download_zlib_.NET.htm

namespace GLib
{
	public static class GUtCompress
	{
		public static bool Compress(byte[] pcDest, ref uint ulDestLen, byte[] pcSrc, uint ulSrcLen)
		{
			return Compress(pcDest, 0, ref ulDestLen, pcSrc, 0, ulSrcLen);
		}
		
		public static bool UnCompress(byte[] pcDest, ref uint ulDestLen, byte[] pcSrc, uint ulSrcLen)
		{
			return UnCompress(pcDest, 0, ref ulDestLen, pcSrc, 0, ulSrcLen);
		}
		
		public static bool Compress( byte[] pcDest, int iDestStart, ref uint ulDestLen, byte[] pcSrc, int iSrcStart, uint ulSrcLen )
		{			
			// init..
			ComponentAce.Compression.Libs.zlib.ZStream stream = new ComponentAce.Compression.Libs.zlib.ZStream();
			stream.next_in = pcSrc;
			stream.next_in_index = iSrcStart;
			stream.avail_in = (int)ulSrcLen;
			stream.next_out = pcDest;
			stream.next_out_index = iDestStart;
			stream.avail_out = (int)ulDestLen;
			if (stream.avail_out != (int)ulDestLen)
			{
				return false;
			}
			
			int err = stream.deflateInit( ComponentAce.Compression.Libs.zlib.zlibConst.Z_DEFAULT_COMPRESSION );
			if (err != ComponentAce.Compression.Libs.zlib.zlibConst.Z_OK)
				return false;
			
			// Z_FINISH asks for all the input in one call, so any result other than Z_STREAM_END,
			// such as an output buffer too small for the result, releases the stream state and
			// returns false.
			err = stream.deflate(ComponentAce.Compression.Libs.zlib.zlibConst.Z_FINISH);
			if (err != ComponentAce.Compression.Libs.zlib.zlibConst.Z_STREAM_END) 
			{
				stream.deflateEnd();
				return false;
			}
			ulDestLen = (uint)stream.total_out;

			err = stream.deflateEnd();
			return( err == ComponentAce.Compression.Libs.zlib.zlibConst.Z_OK );
		}
		
		public static bool UnCompress( byte[] pcDest, int iDestStart, ref uint ulDestLen, byte[] pcSrc, int iSrcStart, uint ulSrcLen )
		{
			// init..
			ComponentAce.Compression.Libs.zlib.ZStream stream = new ComponentAce.Compression.Libs.zlib.ZStream();
			int err = 0;
			stream.next_in = pcSrc;
			stream.next_in_index = iSrcStart;
			stream.avail_in = (int)ulSrcLen;
			if (stream.avail_in != (int)ulSrcLen)
			{
				return false;
			}
			stream.next_out = pcDest;
			stream.next_out_index = iDestStart;
			stream.avail_out = (int)ulDestLen;
			if (stream.avail_out != (int)ulDestLen)
			{
				return false;
			}
			
			err = stream.inflateInit();
			if (err != ComponentAce.Compression.Libs.zlib.zlibConst.Z_OK) return false;
			
			// The destination must already be large enough for all of the decompressed data; every
			// result other than Z_STREAM_END, including a missing dictionary or a buffer error,
			// returns false.
			err = stream.inflate(ComponentAce.Compression.Libs.zlib.zlibConst.Z_FINISH);
			if (err != ComponentAce.Compression.Libs.zlib.zlibConst.Z_STREAM_END) {
				stream.inflateEnd();
				if (err == ComponentAce.Compression.Libs.zlib.zlibConst.Z_NEED_DICT ||
				    (err == ComponentAce.Compression.Libs.zlib.zlibConst.Z_BUF_ERROR && stream.avail_in == 0))
				{
					return false;
				}
				return false;
			}
			ulDestLen = (uint)stream.total_out;
			
			err = stream.inflateEnd();
			return( err == ComponentAce.Compression.Libs.zlib.zlibConst.Z_OK );
		}
		
		/// <summary>
		/// Adds the input shifted right by 12 and by 14 bits plus 11 bytes: 65536 gives 65536 + 16
		/// + 4 + 11 = 65567.
		/// </summary>
		public static uint CompressBound(uint SrcSize)
		{
			return (SrcSize + (SrcSize >> 12) + (SrcSize >> 14) + 11);
		}
	}
}
