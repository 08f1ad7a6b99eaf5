/*
 * Describes one kind of connection with a name and type, the stub name and type on the accepting
 * side, the stub name and type on the connecting side, a buffer size and two timeouts. The short
 * constructor keeps the default buffer size and timeouts. The long constructor overrides all
 * three. Only the types and stub names have public getters.
 */
namespace GLib.Network
{

public class GDsConnectionDefine
{
	internal int m_ConnectionType;

	internal string m_sConnectionName;

	internal int m_iConnectStubType;

	internal string m_sConnectStubName;

	internal int m_iAcceptStubType;

	internal string m_sAcceptStubName;

	/// <summary>
	/// These three defaults (30000, 300, 1200) stay in place unless the nine-argument constructor
	/// is used. Nothing here states their units.
	/// </summary>
	internal int m_iBufferBytes = 30000;

	internal int m_iConnectingTimeout = 300;

	internal int m_iConnectionTimeout = 1200;

	/// <summary>
	/// The arguments give the accept stub before the connect stub, which is not the order the
	/// fields are declared in. Swapping the two pairs at a call site would compile without error.
	/// </summary>
	public GDsConnectionDefine(string sConnectionName, int iTypeConnection, string sAcceptStubName, int iTypeAcceptStub, string sConnectStubName, int iTypeConnectStub)
	{
		m_ConnectionType = iTypeConnection;
		m_sConnectionName = sConnectionName;
		m_iConnectStubType = iTypeConnectStub;
		m_sConnectStubName = sConnectStubName;
		m_iAcceptStubType = iTypeAcceptStub;
		m_sAcceptStubName = sAcceptStubName;
	}

	public GDsConnectionDefine(string sConnectionName, int iTypeConnection, string sAcceptStubName, int iTypeAcceptStub, string sConnectStubName, int iTypeConnectStub, int iBufferSize, int iConnectingTimeout, int iConnectionTimeout)
	{
		m_ConnectionType = iTypeConnection;
		m_sConnectionName = sConnectionName;
		m_iConnectStubType = iTypeConnectStub;
		m_sConnectStubName = sConnectStubName;
		m_iAcceptStubType = iTypeAcceptStub;
		m_sAcceptStubName = sAcceptStubName;
		m_iBufferBytes = iBufferSize;
		m_iConnectingTimeout = iConnectingTimeout;
		m_iConnectionTimeout = iConnectionTimeout;
	}

	public int ConnectionType => m_ConnectionType;

	public int AcceptStubType => m_iAcceptStubType;

	public string AcceptStubName => m_sAcceptStubName;

	public int ConnectStubType => m_iConnectStubType;

	public string ConnectStubName => m_sConnectStubName;
}
}
