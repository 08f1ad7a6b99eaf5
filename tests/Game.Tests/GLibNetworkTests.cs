/*
 * Tests the networking library by running an acceptor app and a connector app in one process over
 * loopback TCP, with no background threads of their own: _Pump drives every app by calling
 * AllTimerRunOnce on each in turn until a condition holds or ten seconds pass. Every setup follows
 * one order: initialize the connection with its app, insert the address, initialize the app, then
 * call Go, and _Connect packages that order for the std connection. The tests then send messages,
 * disconnect, feed a corrupted packet through a raw socket, send a big message, sync entities,
 * query a router and open a virtual stub carried by a std stub. Apps and entities are kept in the
 * shared s_vAlive list, and both sides of every std connection use the one s_TestConnection
 * define.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GLib;
using GLib.Network;
using Xunit;

public class GLibNetworkTests
{
    /// <summary>
    /// The message's base constructor and the system's SystemID both take this constant, and
    /// RegisterMsg in CTestSystem pairs the message with the system under it.
    /// </summary>
    const int TEST_SYSTEM_ID = 3;

    /// <summary>
    /// Every instance turns compression on in its constructor, and DoSerialize passes the one
    /// string field to the stream by ref.
    /// </summary>
    class CMsgTestText : GDsMsg
    {
        public string m_sText = string.Empty;
        public CMsgTestText() : base(TEST_SYSTEM_ID, 1) { Compress(true); }
        public override GDsSerializable MakeNew() { return new CMsgTestText(); }
        public override bool DoSerialize(GDsSerializeStream pStream) { return pStream.Serialize(ref m_sText, false); }
        public override void ReleaseAllocatedResource() { }
    }

    /// <summary>
    /// Records the text of each handled CMsgTestText in arrival order; tests check receipt by the
    /// count of m_vReceived.
    /// </summary>
    class CTestSystem : GDsSystem
    {
        public List<string> m_vReceived = new List<string>();
        public override string SystemName() { return "TestSystem"; }
        public override int SystemID() { return TEST_SYSTEM_ID; }
        protected override bool _Initialize()
        {
            RegisterMsg(new CMsgTestText(), _OnText);
            return true;
        }
        /// <summary>
        /// The cast holds because _Initialize registers this handler only for CMsgTestText.
        /// </summary>
        void _OnText(GDsMsg pMsg, GDsStub pStub) { m_vReceived.Add(((CMsgTestText)pMsg).m_sText); }
    }

    class CTestApp : GDsApp
    {
        /// <summary>
        /// Public and writable so a test can put a new system in its place and keep reading
        /// received texts through this field.
        /// </summary>
        public CTestSystem m_TestSystem = new CTestSystem();
        /// <summary>
        /// Every app is added to s_vAlive; the comment on that list gives the reason.
        /// </summary>
        public CTestApp() { RegisterSystem(m_TestSystem); s_vAlive.Add(this); }
        // as CAppBase.SetStubID does once a peer is known: name the stub and let it run
        public override void OnConnected(GDsMsg pMsg, GDsStub pStub)
        {
            base.OnConnected(pMsg, pStub);
            pStub.StubID(pStub.StubRegID(), true);
        }
        /// <summary>
        /// Counts OnDisconnected calls; the disconnect test expects exactly one on each side.
        /// </summary>
        public int m_iDisconnected;
        public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
            base.OnDisconnected(pMsg, pStub);
            m_iDisconnected++;
        }
    }

    /// <summary>
    /// Port 0 makes the OS choose a free port, which is read back before the listener stops; the
    /// port is only known to be free at that moment, so another process could take it before the
    /// acceptor binds.
    /// </summary>
    static int _FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return iPort;
    }

    /// <summary>
    /// Each round runs every app's timers once and only then checks fnDone, so at least one round
    /// always runs; returns true the first time fnDone holds and false once the deadline passes,
    /// with a 5 ms sleep between rounds.
    /// </summary>
    static bool _Pump(Func<bool> fnDone, params GDsApp[] apps)
    {
        // The deadline is wall-clock time, so a slow machine gets fewer rounds, not more time.
        DateTime tEnd = DateTime.Now.AddSeconds(10);
        while (DateTime.Now < tEnd)
        {
            foreach (GDsApp app in apps)
                app.AllTimerRunOnce(false);
            if (fnDone())
                return true;
            Thread.Sleep(5);
        }
        return false;
    }

    // an acceptor app and a connector app on a free loopback port, pumped until both std stubs run
    static void _Connect(CTestApp acceptorApp, CTestApp connectorApp, out GDsStubManager pAccepted, out GDsStubManager pConnected)
    {
        // A fresh port per call, so each test gets its own listener.
        int iPort = _FreePort();
        GDsStdConnection acceptor = new GDsStdConnection(s_TestConnection);
        acceptor.Initialize(GDsConnection.GDS_CON_ACCEPTOR, acceptorApp);
        acceptor.InsertAcceptInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        acceptorApp.Initialize();
        acceptor.Go(false, false, false, false);
        GDsStdConnection connector = new GDsStdConnection(s_TestConnection);
        connector.Initialize(GDsConnection.GDS_CON_CONNECTOR, connectorApp);
        connector.InsertConnectInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        connectorApp.Initialize();
        connector.Go(false, false, false, false);
        GDsStubManager pAcceptedStubs = acceptor.GetAcceptor(false);
        GDsStubManager pConnectedStubs = connector.GetConnector(false);
        // The assertion fails the test unless each side has exactly one running stub before the
        // pump's deadline.
        Assert.True(_Pump(delegate { return pAcceptedStubs.GetRunningStubMapSize() == 1 && pConnectedStubs.GetRunningStubMapSize() == 1; }, acceptorApp, connectorApp));
        // Locals are captured by the delegate and copied out afterwards because C# does not let an
        // anonymous method use out parameters.
        pAccepted = pAcceptedStubs;
        pConnected = pConnectedStubs;
    }

    // the apps and entities live for the whole run, as the game's do: once collected, their finalizers would run their disconnect logic on the finalizer thread
    static readonly List<object> s_vAlive = new List<object>();

    /// <summary>
    /// One define serves both ends of every std connection here; the virtual stub test uses a
    /// separate define further down.
    /// </summary>
    static readonly GDsConnectionDefine s_TestConnection = new GDsConnectionDefine("TestConnection", 10, "AcceptedStub", 11, "ConnectedStub", 12);

    [Fact]
    public void StdStubsConnectAndExchangeMessages()
    {
        int iPort = _FreePort();
        CTestApp acceptorApp = new CTestApp();
        GDsStdConnection acceptor = new GDsStdConnection(s_TestConnection);
        acceptor.Initialize(GDsConnection.GDS_CON_ACCEPTOR, acceptorApp);
        acceptor.InsertAcceptInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        ((GDsStdStubManager)acceptor.GetAcceptor(false)).SetCompress(true, true);
        acceptorApp.Initialize();
        // Only the acceptor's Go result is asserted; the connector's Go, called later with its
        // second argument true, is not.
        Assert.True(acceptor.Go(false, false, false, false));

        CTestApp connectorApp = new CTestApp();
        GDsStdConnection connector = new GDsStdConnection(s_TestConnection);
        connector.Initialize(GDsConnection.GDS_CON_CONNECTOR, connectorApp);
        connector.InsertConnectInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        ((GDsStdStubManager)connector.GetConnector(false)).SetCompress(true, true);
        connectorApp.Initialize();
        connector.Go(false, true, false, false);

        GDsStubManager pAccepted = acceptor.GetAcceptor(false);
        GDsStubManager pConnected = connector.GetConnector(false);
        Assert.True(_Pump(delegate { return pAccepted.GetRunningStubMapSize() == 1 && pConnected.GetRunningStubMapSize() == 1; }, acceptorApp, connectorApp));

        CMsgTestText msg = new CMsgTestText();
        msg.m_sText = "hello acceptor";
        Assert.True(pConnected.FirstStub().SendMsg(msg));
        // Delivery is asynchronous, so the test pumps both apps until the acceptor's system has
        // recorded one text.
        Assert.True(_Pump(delegate { return acceptorApp.m_TestSystem.m_vReceived.Count == 1; }, acceptorApp, connectorApp));
        Assert.Equal("hello acceptor", acceptorApp.m_TestSystem.m_vReceived[0]);

        // a system swapped for a new one: all systems go again, and the new one gets the messages
        CTestSystem oldSystem = acceptorApp.m_TestSystem;
        // Swapping the system: the field is reassigned before RegisterSystem so later checks read
        // the new system's list.
        acceptorApp.UnRegisterSystem(oldSystem);
        acceptorApp.m_TestSystem = new CTestSystem();
        acceptorApp.RegisterSystem(acceptorApp.m_TestSystem);
        // The method group converts to Func<bool>, so the pump runs until every registered system,
        // the new one included, is initialized again.
        Assert.True(_Pump(acceptorApp.IsAllSystemInitialize, acceptorApp, connectorApp));
        msg.m_sText = "hello again";
        Assert.True(pConnected.FirstStub().SendMsg(msg));
        Assert.True(_Pump(delegate { return acceptorApp.m_TestSystem.m_vReceived.Count == 1; }, acceptorApp, connectorApp));
        // The old system still holds just its first text, so the second message reached only the
        // new one.
        Assert.Single(oldSystem.m_vReceived);
    }

    [Fact]
    public void DisconnectIsSeenByBothSides()
    {
        CTestApp acceptorApp = new CTestApp();
        CTestApp connectorApp = new CTestApp();
        GDsStubManager pAccepted, pConnected;
        _Connect(acceptorApp, connectorApp, out pAccepted, out pConnected);

        // Disconnect is called only on the connector's stub; the pump then needs one
        // OnDisconnected on each app, and both managers must drop to zero running stubs.
        pConnected.FirstStub().Disconnect(GDsBase.DISCR_DISCONNECT_MANUALLY, 0, true);
        Assert.True(_Pump(delegate { return acceptorApp.m_iDisconnected == 1 && connectorApp.m_iDisconnected == 1; }, acceptorApp, connectorApp));
        Assert.Equal(0, pAccepted.GetRunningStubMapSize());
        Assert.Equal(0, pConnected.GetRunningStubMapSize());
    }

    [Fact]
    public void PacketWithBadChecksumIsRefused()
    {
        // Only the acceptor is a GDs app here; the other end is a plain TCP socket, so only
        // acceptorApp is pumped, and the acceptor's encryption is switched off before it starts.
        int iPort = _FreePort();
        CTestApp acceptorApp = new CTestApp();
        GDsStdConnection acceptor = new GDsStdConnection(s_TestConnection);
        acceptor.Initialize(GDsConnection.GDS_CON_ACCEPTOR, acceptorApp);
        acceptor.InsertAcceptInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        ((GDsStdStubManager)acceptor.GetAcceptor(false)).SetEncrypt(false);
        acceptorApp.Initialize();
        acceptor.Go(false, false, false, false);

        // Builds a one-piece packet with 16 data bytes and sets its checksum, then flips one byte
        // by XOR with 0x5A; the byte is 3 past the header, inside the 16 data bytes, and is
        // changed after SetCheckSum, so the stored checksum no longer matches the data.
        GNwPacket packet = new GNwPacket(64);
        packet.DataSize(16);
        packet.SetEOM();
        packet.PieceCnt((byte)1);
        packet.PieceSize(16);
        packet.SetCheckSum();
        packet.GetData()[GNwPacket.SLICABLE_PACKET_HEADER_SIZE + 3] ^= 0x5A;

        System.Net.Sockets.Socket client = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        client.Connect(IPAddress.Loopback, iPort);
        // Sends the whole packet as written, TotalSize bytes from the start of its buffer.
        client.Send(packet.GetData(), (int)packet.TotalSize(), SocketFlags.None);
        client.ReceiveTimeout = 100;
        bool bClosed = false;
        // Poll for read turning true while Available is 0 is the socket's sign that the peer
        // closed the connection; arriving data alone would leave bClosed false.
        Assert.True(_Pump(delegate
        {
            if (client.Poll(0, SelectMode.SelectRead))
                bClosed = client.Available == 0;
            return bClosed;
        }, acceptorApp));
        client.Close();
        // A refused packet leaves no running stub on the acceptor.
        Assert.Equal(0, acceptor.GetAcceptor(false).GetRunningStubMapSize());
    }

    [Fact]
    public void BigMessageGoesAsBlockAndArrivesWhole()
    {
        CTestApp acceptorApp = new CTestApp();
        CTestApp connectorApp = new CTestApp();
        GDsStubManager pAccepted, pConnected;
        _Connect(acceptorApp, connectorApp, out pAccepted, out pConnected);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Seed 7 makes the 15000 lowercase letters the same on every run, and the final check
        // compares the whole string.
        Random r = new Random(7);
        for (int i = 0; i < 15000; i++)
            sb.Append((char)('a' + r.Next(26)));
        CMsgTestText msg = new CMsgTestText();
        msg.m_sText = sb.ToString();
        Assert.True(connectorApp.SendBigMsg(pConnected.FirstStub(), msg, 64000, 200000));
        Assert.True(_Pump(delegate { return acceptorApp.m_TestSystem.m_vReceived.Count == 1; }, acceptorApp, connectorApp));
        Assert.Equal(msg.m_sText, acceptorApp.m_TestSystem.m_vReceived[0]);
    }

    /// <summary>
    /// The entity's two sync elements are registered in order with last argument 0 for m_Level and
    /// 1 for m_Name; the sync test expects a Level change to report index 0 to OnChanged.
    /// </summary>
    class CTestObjEntity : Zalrivio.Server.CObjEntity
    {
        public GScInteger m_Level = new GScInteger();
        public GScString m_Name = new GScString(false);
        /// <summary>
        /// Collects the indexes OnChanged reports, so the test can see which elements changed.
        /// </summary>
        public List<int> m_vChanged = new List<int>();
        public bool m_bConnected;
        public CTestObjEntity() : base(2)
        {
            s_vAlive.Add(this);
            RegisterSyncElement(m_Level, 10, 0);
            RegisterSyncElement(m_Name, 10, 1);
        }
        public override int EntityType() { return 5; }
        public override void OnConnected() { m_bConnected = true; }
        public override void OnChanged(int iIdx, GScElement pElement, GScElement.ValueType theLastValue) { m_vChanged.Add(iIdx); }
    }

    class CTestContainer : GScContainer
    {
        public int m_iValue;
        public override bool DoSerialize(GDsSerializeStream pStream) { return pStream.Serialize(ref m_iValue, 32); }
    }

    /// <summary>
    /// NewContainer returns CTestContainer, which is why the test can cast what Find returns;
    /// m_vInserted records the ContainerID of each container reported by OnContainerInserted.
    /// </summary>
    class CTestMapEntity : Zalrivio.Server.CMapEntity
    {
        public bool m_bConnected;
        public List<int> m_vInserted = new List<int>();
        public CTestMapEntity() { s_vAlive.Add(this); }
        public override int EntityType() { return 6; }
        public override GScContainer NewContainer() { return new CTestContainer(); }
        public override void OnConnected() { m_bConnected = true; }
        public override void OnContainerInserted(GScContainer pContainer) { m_vInserted.Add(pContainer.ContainerID()); }
    }

    // as CApp: the sync system registered and run on the app's timer
    class CSyncApp : CTestApp
    {
        public Zalrivio.Server.CBaseSyncSystem m_SyncSystem = new Zalrivio.Server.CBaseSyncSystem(0.05f);
        public CSyncApp() { RegisterSystem(m_SyncSystem); }
        /// <summary>
        /// Passes skip count and elapsed time straight to the sync system and does not call the
        /// base RunOnce.
        /// </summary>
        public override void RunOnce(int iSkip, float fTimePass) { m_SyncSystem.Run(iSkip, fTimePass); }
    }

    [Fact]
    public void SyncObjectAndMapConnectThenFollowChanges()
    {
        // The owner side accepts and the proxy side connects; the two objects share entity ID 1,
        // as do the two maps, and the proxies connect over the connector stub's type ID.
        CSyncApp ownerApp = new CSyncApp();
        CSyncApp proxyApp = new CSyncApp();
        GDsStubManager pAccepted, pConnected;
        _Connect(ownerApp, proxyApp, out pAccepted, out pConnected);

        CTestObjEntity owner = new CTestObjEntity();
        owner.SetSyncSystem(ownerApp.m_SyncSystem);
        owner.RegisterEntityID(1);
        // The owner's values and first container are set before any proxy connects, so the asserts
        // after connection check the initial state copied across.
        owner.m_Level.Assign(7);
        owner.m_Name.Assign("knight");
        CTestMapEntity ownerMap = new CTestMapEntity();
        ownerMap.SetSyncSystem(ownerApp.m_SyncSystem);
        ownerMap.RegisterEntityID(1);
        CTestContainer first = new CTestContainer();
        first.m_iValue = 11;
        ownerMap.Insert(1, first);

        CTestObjEntity proxy = new CTestObjEntity();
        proxy.SetSyncSystem(proxyApp.m_SyncSystem);
        proxy.RegisterEntityID(1);
        CTestMapEntity proxyMap = new CTestMapEntity();
        proxyMap.SetSyncSystem(proxyApp.m_SyncSystem);
        proxyMap.RegisterEntityID(1);
        GDsStubTypeID toOwner = pConnected.FirstStub().StubTypeID();
        Assert.True(proxy.Connect(toOwner, 0));
        Assert.True(proxyMap.Connect(toOwner, 0));

        Assert.True(_Pump(delegate { return proxy.m_bConnected && proxyMap.m_bConnected; }, ownerApp, proxyApp));
        Assert.Equal(7, proxy.m_Level.Value());
        Assert.Equal("knight", proxy.m_Name.Value());
        Assert.Equal(11, ((CTestContainer)proxyMap.Find(1)).m_iValue);

        // Cleared so only changes after connection are counted; only Level is then changed, so the
        // expected list is just {0} and Name stays the same.
        proxy.m_vChanged.Clear();
        owner.m_Level.Assign(8);
        CTestContainer second = new CTestContainer();
        second.m_iValue = 22;
        ownerMap.Insert(2, second);
        Assert.True(_Pump(delegate { return proxy.m_Level.Value() == 8 && proxyMap.m_vInserted.Contains(2); }, ownerApp, proxyApp));
        Assert.Equal(new int[] { 0 }, proxy.m_vChanged.ToArray());
        Assert.Equal("knight", proxy.m_Name.Value());
        Assert.Equal(22, ((CTestContainer)proxyMap.Find(2)).m_iValue);
    }

    [Fact]
    public void SyncElementKeepsItsRangeOnTheWire()
    {
        // With the range -50 to 50 on, 80 is clamped to 50; -20 then serializes in 7 bits because
        // the range holds 101 values, more than 2^6 = 64 and no more than 2^7 = 128.
        GScInteger sent = new GScInteger();
        sent.SetRange(-50, 50, true);
        sent.Assign(80);
        Assert.Equal(50, sent.Value());
        sent.Assign(-20);

        GUtMemoryStream stream = new GUtMemoryStream(64);
        Assert.True(sent.SerializeTo(stream, false));
        Assert.Equal(7u, stream.GetPosBit());

        GScInteger received = new GScInteger();
        // The receiver sets the same range before reading the 7 bits back, and Seek rewinds the
        // stream to its start.
        received.SetRange(-50, 50, true);
        stream.Seek(0, false);
        Assert.True(received.SerializeFrom(stream, false, false));
        Assert.Equal(-20, received.Value());
    }

    // as CApp: a router system in the app
    class CRouterApp : CTestApp
    {
        public GDsRouterSystem m_RouterSystem = new GDsRouterSystem();
        /// <summary>
        /// Each router app enables its router system when constructed.
        /// </summary>
        public CRouterApp() { RegisterSystem(m_RouterSystem); m_RouterSystem.Enable(true); }
    }

    [Fact]
    public void RouterAnswersRouteQuery()
    {
        CRouterApp acceptorApp = new CRouterApp();
        CRouterApp connectorApp = new CRouterApp();
        GDsStubManager pAccepted, pConnected;
        _Connect(acceptorApp, connectorApp, out pAccepted, out pConnected);

        // the node the acceptor's router holds for its own stub
        GDsStub pAcceptedStub = pAccepted.FirstStub();
        GDsRouteIdentifyInfo target = new GDsRouteIdentifyInfo(pAcceptedStub.StubType(), pAcceptedStub.StubID());
        GDsStub pRoute = null;
        // QueryRouteRecord is called again on every round until GetRoutableStub finds a stub for
        // the target; the route found must be the connector's one std stub to the acceptor.
        Assert.True(_Pump(delegate
        {
            connectorApp.m_RouterSystem.QueryRouteRecord(target, pConnected, null);
            pRoute = connectorApp.m_RouterSystem.GetRoutableStub(target, false);
            return pRoute != null;
        }, acceptorApp, connectorApp));
        Assert.Same(pConnected.FirstStub(), pRoute);
    }

    static readonly GDsConnectionDefine s_TestVirConnection = new GDsConnectionDefine("TestVirConnection", 20, "VirAcceptedStub", 21, "VirConnectedStub", 22);
    /// <summary>
    /// The same channel goes into the acceptor's listening virtual address and the connector's
    /// target virtual address.
    /// </summary>
    const int TEST_VIR_CHANNEL = 7;

    [Fact]
    public void VirtualStubConnectsOverStdStub()
    {
        int iPort = _FreePort();
        CRouterApp acceptorApp = new CRouterApp();
        // Both router systems are disabled for this test, right after construction.
        acceptorApp.m_RouterSystem.Enable(false);
        GDsStdConnection acceptor = new GDsStdConnection(s_TestConnection);
        acceptor.Initialize(GDsConnection.GDS_CON_ACCEPTOR, acceptorApp);
        acceptor.InsertAcceptInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        GDsVirConnection virAcceptor = new GDsVirConnection(s_TestVirConnection);
        virAcceptor.Initialize(GDsConnection.GDS_CON_ACCEPTOR, acceptorApp);
        virAcceptor.InsertAcceptInfo(new GDsVirAddress(0, 0, TEST_VIR_CHANNEL));
        acceptorApp.Initialize();
        acceptor.Go(false, false, false, false);
        // The virtual acceptor is started on top of the std acceptor, which carries its traffic.
        virAcceptor.Go(acceptor, false, false, false, false);

        CRouterApp connectorApp = new CRouterApp();
        connectorApp.m_RouterSystem.Enable(false);
        GDsStdConnection connector = new GDsStdConnection(s_TestConnection);
        connector.Initialize(GDsConnection.GDS_CON_CONNECTOR, connectorApp);
        connector.InsertConnectInfo(new GDsAddress("127.0.0.1", (uint)iPort));
        GDsVirConnection virConnector = new GDsVirConnection(s_TestVirConnection);
        virConnector.Initialize(GDsConnection.GDS_CON_CONNECTOR, connectorApp);
        connectorApp.Initialize();
        connector.Go(false, false, false, false);
        GDsStubManager pConnected = connector.GetConnector(false);
        Assert.True(_Pump(delegate { return pConnected.GetRunningStubMapSize() == 1; }, acceptorApp, connectorApp));

        // the acceptor's channel, reached through the std stub this side holds
        GDsStub pStdStub = pConnected.FirstStub();
        // The target address needs the std stub's type and ID, which exist only once that stub
        // runs, so this follows the pump above and virConnector's Go comes after it.
        virConnector.InsertConnectInfo(new GDsVirAddress(pStdStub.StubType(), pStdStub.StubID(), TEST_VIR_CHANNEL));
        virConnector.Go(connector, false, true, false, false);
        GDsStubManager pVirAccepted = virAcceptor.GetAcceptor(false);
        GDsStubManager pVirConnected = virConnector.GetConnector(false);
        Assert.True(_Pump(delegate { return pVirAccepted.GetRunningStubMapSize() == 1 && pVirConnected.GetRunningStubMapSize() == 1; }, acceptorApp, connectorApp));

        CMsgTestText msg = new CMsgTestText();
        msg.m_sText = "over the virtual stub";
        Assert.True(pVirConnected.FirstStub().SendMsg(msg));
        // The text sent over the virtual stub is handled by the acceptor app's test system, like a
        // message on the std stub.
        Assert.True(_Pump(delegate { return acceptorApp.m_TestSystem.m_vReceived.Count == 1; }, acceptorApp, connectorApp));
        Assert.Equal("over the virtual stub", acceptorApp.m_TestSystem.m_vReceived[0]);
    }
}
