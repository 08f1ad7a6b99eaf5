/*
 * Abstract base for serializable messages. Subclasses supply their type and ID numbers and names,
 * a MakeNew prototype copy, and read and write routines. GDsSerializableFactory keys its registry
 * by GetTypeID and builds new objects through MakeNew and UnSerializeEx. Dump and DumpString do
 * nothing.
 */
namespace GLib.Network
{
public abstract class GDsSerializable
{
	public GDsSerializable()
	{
	}

	~GDsSerializable()
	{
	}

	public virtual void ReleaseAllocatedResource()
	{
	}

	public void Dump()
	{
	}

	private string DumpString()
	{
		return string.Empty;
	}

	public abstract int GetSerializeType();

	public abstract int GetSerializeID();

	public abstract int GetTypeID();

	public abstract string ExtraDebugString();

	public abstract string MsgName();

	public abstract string CmdLine();

	public abstract GDsSerializable MakeNew();

	public abstract bool DoSerialize(GDsSerializeStream pStream);

	public abstract void SerializeTo(GUtStream refStream);

	public abstract void SerializeFrom(GUtStream refStream);

	public abstract void UnSerializeEx(GUtMemoryStream stream);
}
}
