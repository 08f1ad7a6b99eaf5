/*
 * Writing side of GDsSerializeStream. Each overload writes the ref argument to the wrapped memory
 * stream with the given bit count and returns the stream's result.
 */
namespace GLib.Network
{

public class GDsSerializeStreamWrite : GDsSerializeStream
{
	public GDsSerializeStreamWrite(GUtMemoryStream pStream)
		: base(pStream)
	{
	}

	~GDsSerializeStreamWrite()
	{
	}

	public override bool Serialize(ref float f, int iBitCnt)
	{
		return m_pStream.Write(f, iBitCnt);
	}

	public override bool Serialize(ref int i, int iBitCnt)
	{
		return m_pStream.Write(i, iBitCnt);
	}

	public override bool Serialize(ref uint i, int iBitCnt)
	{
		return m_pStream.Write(i, iBitCnt);
	}

	public override bool Serialize(ref string s, bool bUnicode)
	{
		return m_pStream.Write(s, 0, bUnicode);
	}

	public override bool Serialize(ref bool b)
	{
		return m_pStream.Write(b);
	}

	public override bool Serialize(ref long l, int iBitCnt)
	{
		return m_pStream.Write(l, iBitCnt);
	}

	public override bool Serialize(ref ulong l, int iBitCnt)
	{
		return m_pStream.Write(l, iBitCnt);
	}

	public override bool Serialize(ref short sValue, int WriteBitSize)
	{
		return m_pStream.Write(sValue, WriteBitSize);
	}

	public override bool Serialize(ref byte cValue, int WriteBitSize)
	{
		return m_pStream.Write(cValue, WriteBitSize);
	}

	public override bool Serialize(ref ushort sValue, int WriteBitSize)
	{
		return m_pStream.Write(sValue, WriteBitSize);
	}

	public override bool Serialize(ref char cValue, int WriteBitSize)
	{
		return m_pStream.Write(cValue, WriteBitSize);
	}

	/// <summary>
	/// Writes a 32-bit byte count, then the bytes with a length in bits, so a 5-byte array is sent
	/// as count 5 and 40 bits. A null buf throws at buf.Length.
	/// </summary>
	public override bool Serialize(ref byte[] buf)
	{
		uint num = (uint)buf.Length;
		m_pStream.WriteUInteger(num, 32);
		m_pStream.WriteCharPtr(buf, (int)num << 3, true, true);
		return true;
	}

	public override bool WriteMode()
	{
		return true;
	}
}
}
