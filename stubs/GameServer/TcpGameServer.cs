// Stand-in for the game's TCP servers that the TCP game client (CCtClientApp / CCtClient) talks to: the
// login servers with the server manager (TcpLoginServer) and the gamebase that also runs the region
// (TcpGamebaseServer), built on the project's own GLib acceptor classes on 127.0.0.1. Each request the
// client sends is answered with the reply classes the client reads, from a small in-memory state per account.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GLib.Network;

namespace GameServer
{
    public class TcpGameServer
    {
        // GLib's transport layer is one for the whole process and not thread-safe: the stand-in runs its apps
        // inside this lock, and a host that runs the client in the same process pumps it inside it too
        public static readonly object NetLock = new object();

        internal class CPlayer
        {
            public string m_sName;
            public int m_iCardID;
            public List<string> m_vLevelRecords = new List<string>();
            public List<int> m_vActivities = new List<int>();
        }

        internal class CAccount
        {
            public int m_iAccountID;
            public string m_sName;
            public string m_sPasswordMD5;
            public CPlayer m_Player;
        }

        // one client from its login to the region
        internal class CSession
        {
            public CAccount m_Account;
            public int m_iGamebaseID;
            public int m_iLoginCode;
            public int m_iClientID;
        }

        internal const string IP = "127.0.0.1";
        internal const int GAMEBASE_ID = 1001;

        internal Dictionary<string, CAccount> m_Accounts = new Dictionary<string, CAccount>();
        internal Dictionary<int, CSession> m_Sessions = new Dictionary<int, CSession>(); // login code -> session
        List<string> m_vReceived = new List<string>();

        TcpLoginServer m_Login;
        TcpGamebaseServer m_Gamebase;
        Thread m_Thread;
        volatile bool m_bStop;
        int m_iPort;

        public int Port { get { return m_iPort; } }

        // what the stand-in received, one line a request ("login tester ok", "createplayer Kitty OK", ...)
        public List<string> Received
        {
            get { lock (NetLock) { return new List<string>(m_vReceived); } }
        }

        // the web game server whose accounts these servers share: its player of an account is the account's character
        internal WebServer m_Web;

        // the master login server at 127.0.0.1:port (0 = a free port); the other servers take free ports
        public static TcpGameServer Start(int port, WebServer web = null)
        {
            TcpGameServer server = new TcpGameServer();
            server.m_Web = web;
            server.m_iPort = port != 0 ? port : _FreePort();
            lock (NetLock)
            {
                int iGamebaseLinkPort = _FreePort();
                server.m_Login = new TcpLoginServer(server, server.m_iPort, _FreePort(), _FreePort(), iGamebaseLinkPort);
                server.m_Login.AllTimerRunOnce(false);
                server.m_Gamebase = new TcpGamebaseServer(server, iGamebaseLinkPort);
            }
            server.m_Thread = new Thread(server._Run);
            server.m_Thread.IsBackground = true;
            server.m_Thread.Start();
            return server;
        }

        public void Stop()
        {
            m_bStop = true;
            m_Thread.Join();
            lock (NetLock)
            {
                m_Gamebase.Close();
                m_Login.Close();
                m_Gamebase.AllTimerRunOnce(false);
                m_Login.AllTimerRunOnce(false);
            }
        }

        internal void Log(string s)
        {
            m_vReceived.Add(s);
        }

        void _Run()
        {
            while (!m_bStop)
            {
                lock (NetLock)
                {
                    m_Login.AllTimerRunOnce(false);
                    m_Gamebase.AllTimerRunOnce(false);
                }
                Thread.Sleep(2);
            }
        }

        static int _FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return iPort;
        }
    }
}
