/*
 * Abstract base that lets one DoSerialize routine both read and write. Each Serialize overload
 * takes its value by ref, so the reading subclass fills it and the writing subclass sends it.
 * WriteMode says which direction is in use. Both directions act on the wrapped GUtMemoryStream.
 */
namespace GLib.Network
{

public abstract class GDsSerializeStream
{
	protected GUtMemoryStream m_pStream;

	public GDsSerializeStream(GUtMemoryStream pStream)
	{
		m_pStream = pStream;
	}

	public void EnableGuardByte(bool b)
	{
		m_pStream.EnableGuardByte(b);
	}

	public GUtMemoryStream GetMemoryStream()
	{
		return m_pStream;
	}

	public abstract bool Serialize(ref float f, int iBitCnt);

	public abstract bool Serialize(ref int i, int iBitCnt);

	public abstract bool Serialize(ref uint i, int iBitCnt);

	public abstract bool Serialize(ref string s, bool bUnicode);

	public abstract bool Serialize(ref bool b);

	public abstract bool Serialize(ref ulong l, int iBitCnt);

	public abstract bool Serialize(ref long l, int iBitCnt);

	public abstract bool Serialize(ref short sValue, int WriteBitSize);

	public abstract bool Serialize(ref char cValue, int WriteBitSize);

	public abstract bool Serialize(ref ushort sValue, int WriteBitSize);

	public abstract bool Serialize(ref byte cValue, int WriteBitSize);

	public abstract bool Serialize(ref byte[] buf);

	public abstract bool WriteMode();
}
}
