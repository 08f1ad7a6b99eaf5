/*
 * Declares the abstract base of bit-level data streams: subclasses supply paired Write and Read
 * overloads for each data type, and this class keeps the shared state they report through.
 * Failures are stored as one of the STREAM_ codes in m_eLastError. The code stays set until
 * cleared, so several operations can run before a single check. The guard-byte flag and stream
 * type are only stored here for subclasses to act on. Two static helpers give the number of bits
 * needed to hold a value.
 */
namespace GLib
{
	///////////////////////////////////////////////////
	// [类名称] 
	// GUtStream : 数据流基类
	// [作用]
	// 1、把多种数据类型，按照指定的比特数，写入buffer中
	// 2、把同类数据类型，按照指定的比特数，写入buffer中
	// 3、引入类型检查、和保护字节，起校验缓冲区用
	// [作用范围]
	// CLIENT  & SERVER
	///////////////////////////////////////////////////

	/// <summary>
	/// 数据流基类
	/// </summary>
	public abstract class GUtStream
	{
		public const int STREAM_OK							= 0;
		public const int STREAM_BUFFER_OVERFLOW	= 1;
		public const int STREAM_DATATYPE_MISMATCH	= 2;
		public const int STREAM_STRING_TOO_LONG		= 3;
		public const int STREAM_DATASIZE_MISMATCH	= 4;
		public const int STREAM_OUT_OF_DATA_RANGE	= 5;

		protected bool	m_bEnableGuardByte;

		//[记录最后错误码]
		protected int		m_eLastError;

		//[数据流类型]
		protected int		m_iStreamType;

	public GUtStream()
	{
		m_bEnableGuardByte= false;		
		m_eLastError= STREAM_OK;
		m_iStreamType=0;
	}

	public int StreamType()
	{
		return m_iStreamType;
	}

	/// <summary>
	/// 计算最高位的1所在的bit位置(从1开始),例如输入0x1,返回1,输入0x80,返回8
	/// </summary>
	/// <returns></returns>
	public static uint CountBitLen(uint iVal)
	{
		if( iVal==0) return 0;

		// BitShift[32] is the top bit, so any value with it set needs all 32 bits.
		bool bch=(bool)((iVal&BitHelper.BitShift[32])!=0);
		if(bch) return 32;

		uint _ret=32;
		// Picks the top position of the byte that holds the highest set bit, and the loop then
		// steps down to that bit. Example: 0x1234 has no high 16 bits but has bits in 0xff00, so
		// the scan starts at 16 and stops at 13. iVal is nonzero here, so the loop always ends.
		if((iVal&0xffff0000)==0)
		{
			if((iVal&0xff00)==0)
				_ret=8;
			else
				_ret=16;
		}
		else
		{
			if((iVal&0xff000000)==0)
			{
				_ret=24;
			}
		}
		for(; (BitHelper.BitShift[_ret]&iVal)==0; --_ret){}
		return _ret;
	}

	/// <summary>
	/// 计算64位数最高位的1所在的bit位置(从1开始)
	/// </summary>
	/// <returns></returns>
	public static uint CountBitLen64(ulong iVal)
	{
		if( iVal == 0 ) return 0;
		ulong val64= (ulong)iVal;

		if((val64 & 0xFFFFFFFF00000000ul)!=0)
		{
			// Example: 0x100000000 has high word 1, giving 1+32 = 33.
			return GUtStream.CountBitLen((uint)(iVal>>32 & 0xFFFFFFFF))+32;
		}
		return CountBitLen((uint)(iVal&0xFFFFFFFF));
	}

	/// <summary>
	/// 启用保护字节会显著增加数据流的长度，这在带宽非常珍贵的环境中是不容忽视的开销。很多时候不需要启用保护字节，
	/// 在解码端检测到错误数据时直接关闭连接就行了。
	/// 保护字节主要用于数据流约定不精确时的调试用途，其检查机制可能比较严格，可能引用对实际运行不利。
	/// 这个开关的作用是：编码和解码端不一致时，能尽早检测到错误，定位错误。如果程序bug产生的概率很低，可以不开启也行。
	/// </summary>
	public void EnableGuardByte( bool b )
	{
			m_bEnableGuardByte= b;	
	}

	public bool IsEnableGuardByte()
	{
		return m_bEnableGuardByte;
	}

	public void SetLastError(int eError)
	{
		m_eLastError=eError;
	}

	public int GetLastError(bool bClearError)
	{
		int eError=m_eLastError;
		if(bClearError)
		{
			m_eLastError=STREAM_OK;
		}
		return eError;
	}

	public bool IsError()
	{ return m_eLastError!=STREAM_OK;}

	public void CleanError()
	{
		m_eLastError=STREAM_OK;
	}

	//
	// write method
public abstract bool Write(float f, int iBitCnt);
public abstract bool Write(int i, int iBitCnt);
public abstract bool Write(uint i, int iBitCnt);
public abstract bool Write(string s, int iBitCnt, bool bUnicode);
public abstract bool Write(bool b);
public abstract bool Write(ulong i, int iBitCnt);
public abstract bool Write(long i, int iBitCnt);

public abstract bool Read(ref float f, int iBitCnt);
public abstract bool Read(ref int i, int iBitCnt);
public abstract bool Read(ref uint i, int iBitCnt);
public abstract bool Read(ref string s, int iBitCnt, bool bUnicode);
public abstract bool Read(ref bool b);
public abstract bool Read(ref ulong i, int iBitCnt);
public abstract bool Read(ref long i, int iBitCnt);

}
}
