/*
 * Holds precomputed bit-mask lookup tables indexed by a bit count or bit position, so callers get
 * a mask with one array read instead of a shift. Each table follows a simple rule linking index n
 * to its value. The valid ranges of n differ between tables, so check n against the table in use.
 * GUtStream.CountBitLen reads BitShift to test single bits while it scans down from a start
 * position. The arrays are static readonly, so the references are fixed, but any caller can still
 * write their elements.
 */
using UnityEngine;

namespace GLib
{
	/// <summary>
	/// Rules by table, for index n: BitShift[n] has only bit n-1 set for n in 1..32 and is 0 at
	/// n=0, so BitShift[32] is the top bit 0x80000000; BitMaskN[n] and BitMaskN64[n] set the low n
	/// bits for n up to 32 and 64; BitMaskRN32[n] is 0xFFFFFFFF shifted right by n for n in 0..31;
	/// for the byte tables with n in 0..7, BitMastAN[n] sets the low n bits, BitBitMaskNPlus1[n]
	/// the low n+1 bits, BitMaskRN8[n] is the complement of BitMastAN[n] and BitMaskRAN[n] the
	/// complement of BitBitMaskNPlus1[n]. Example: n=3 gives 0x07, 0x0f, 0xf8 and 0xf0.
	/// </summary>
	public static class BitHelper
	{
		/// <summary>
		/// 32位的2次平方值
		/// </summary>
		public static readonly uint[] BitShift = {
			0,
			0x00000001,
			0x00000002,
			0x00000004,
			0x00000008,
			0x00000010,
			0x00000020,
			0x00000040,
			0x00000080,
			0x00000100,
			0x00000200,
			0x00000400,
			0x00000800,
			0x00001000,
			0x00002000,
			0x00004000,
			0x00008000,
			0x00010000,
			0x00020000,
			0x00040000,
			0x00080000,
			0x00100000,
			0x00200000,
			0x00400000,
			0x00800000,
			0x01000000,
			0x02000000,
			0x04000000,
			0x08000000,
			0x10000000,
			0x20000000,
			0x40000000,
			0x80000000
		};
		/// <summary>
		/// 乘积N次方后得到的32位二进制连续1的数
		/// </summary>
		public static readonly uint[] BitMaskN = {
			0,
			0x00000001,
			0x00000003,
			0x00000007,
			0x0000000f,
			0x0000001f,
			0x0000003f,
			0x0000007f,
			0x000000ff,
			0x000001ff,
			0x000003ff,
			0x000007ff,
			0x00000fff,
			0x00001fff,
			0x00003fff,
			0x00007fff,
			0x0000FFFF,
			0x0001FFFF,
			0x0003FFFF,
			0x0007FFFF,
			0x000FFFFF,
			0x001FFFFF,
			0x003FFFFF,
			0x007FFFFF,
			0x00FFFFFF,
			0x01FFFFFF,
			0x03FFFFFF,
			0x07FFFFFF,
			0x0FFFFFFF,
			0x1FFFFFFF,
			0x3FFFFFFF,
			0x7FFFFFFF,
			0xFFFFFFFF
		};
		/// <summary>
		/// 连续32位右移n位得到的值
		/// </summary>
		public static readonly uint[] BitMaskRN32 = {
			0xFFFFFFFF,
			0x7FFFFFFF,
			0x3FFFFFFF,
			0x1FFFFFFF,
			0x0FFFFFFF,
			0x07FFFFFF,
			0x03FFFFFF,
			0x01FFFFFF,
			0x00FFFFFF,
			0x007FFFFF,
			0x003FFFFF,
			0x001FFFFF,
			0x000FFFFF,
			0x0007FFFF,
			0x0003FFFF,
			0x0001FFFF,
			0x0000FFFF,
			0x00007FFF,
			0x00003FFF,
			0x00001FFF,
			0x00000FFF,
			0x000007FF,
			0x000003FF,
			0x000001FF,
			0x000000FF,
			0x0000007F,
			0x0000003F,
			0x0000001F,
			0x0000000F,
			0x00000007,
			0x00000003,
			0x00000001
		};
		/// <summary>
		/// 64位二进制低N位连续1的数
		/// </summary>
		public static readonly ulong[] BitMaskN64 = {
			0,
			0x0000000000000001,
			0x0000000000000003,
			0x0000000000000007,
			0x000000000000000f,
			0x000000000000001f,
			0x000000000000003f,
			0x000000000000007f,
			0x00000000000000ff,
			0x00000000000001ff,
			0x00000000000003ff,
			0x00000000000007ff,
			0x0000000000000fff,
			0x0000000000001fff,
			0x0000000000003fff,
			0x0000000000007fff,
			0x000000000000ffff,
			0x000000000001ffff,
			0x000000000003ffff,
			0x000000000007ffff,
			0x00000000000fffff,
			0x00000000001fffff,
			0x00000000003fffff,
			0x00000000007fffff,
			0x0000000000ffffff,
			0x0000000001ffffff,
			0x0000000003ffffff,
			0x0000000007ffffff,
			0x000000000fffffff,
			0x000000001fffffff,
			0x000000003fffffff,
			0x000000007fffffff,
			0x00000000ffffffff,
			0x00000001ffffffff,
			0x00000003ffffffff,
			0x00000007ffffffff,
			0x0000000fffffffff,
			0x0000001fffffffff,
			0x0000003fffffffff,
			0x0000007fffffffff,
			0x000000ffffffffff,
			0x000001ffffffffff,
			0x000003ffffffffff,
			0x000007ffffffffff,
			0x00000fffffffffff,
			0x00001fffffffffff,
			0x00003fffffffffff,
			0x00007fffffffffff,
			0x0000ffffffffffff,
			0x0001ffffffffffff,
			0x0003ffffffffffff,
			0x0007ffffffffffff,
			0x000fffffffffffff,
			0x001fffffffffffff,
			0x003fffffffffffff,
			0x007fffffffffffff,
			0x00ffffffffffffff,
			0x01ffffffffffffff,
			0x03ffffffffffffff,
			0x07ffffffffffffff,
			0x0fffffffffffffff,
			0x1fffffffffffffff,
			0x3fffffffffffffff,
			0x7fffffffffffffff,
			0xffffffffffffffff
		};
		/// <summary>
		/// 乘积N次方后再取反得到的8位二进制数 [0,7]
		/// </summary>
		public static readonly byte[] BitMaskRN8 = {
			0xff,
			0xfe,
			0xfc,
			0xf8,
			0xf0,
			0xe0,
			0xc0,
			0x80,
		};
		/// <summary>
		/// 乘积N+1次方后得到的8位二进制可连续1的数 [0,7]
		/// </summary>
		public static readonly byte[] BitBitMaskNPlus1 = {
			0x01,
			0x03,
			0x07,
			0x0f,
			0x1f,
			0x3f,
			0x7f,
			0xff,
		};
		/// <summary>
		/// 乘积N次方后得到的8位二进制可连续1的数 [0,7]
		/// </summary>
		public static readonly byte[] BitMastAN = {
			0x00,
			0x01,
			0x03,
			0x07,
			0x0f,
			0x1f,
			0x3f,
			0x7f,
		};
		/// <summary>
		/// 乘积N次方后取反再得到的8位二进制 ，右边一位开始逐渐偏移
		/// </summary>
		public static readonly byte[] BitMaskRAN = {
			0xfe,
			0xfc,
			0xf8,
			0xf0,
			0xe0,
			0xc0,
			0x80,
			0x00,
		};
	}
}
