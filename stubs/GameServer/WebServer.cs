// Stand-in for the game's HTTP servers (portal, web game server, table and bundle file server, OAuth sign-in pages):
// a plain HttpListener on 127.0.0.1 that answers in the JSON the client's own code reads, from an in-memory state per player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class WebServer
    {
        HttpListener m_Listener;
        Thread m_Thread;
        int m_Port;
        string m_TableRoot;
        readonly object m_Lock = new object();
        WebGame m_Game;

        public int Port { get { return m_Port; } }
        public string BaseUrl { get { return "http://127.0.0.1:" + m_Port + "/"; } }

        // the game state (accounts and players), for the host and the tests to look at
        public WebGame Game { get { return m_Game; } }

        // every action path the web API received, in order
        public List<string> Received { get { lock (m_Lock) return new List<string>(m_Received); } }
        readonly List<string> m_Received = new List<string>();

        // the player of the account the client logged in with (the TCP servers share the accounts)
        public WebGame.Player FindPlayer(string account)
        {
            lock (m_Lock)
            {
                WebGame.Account a = m_Game.FindAccount(account);
                return a != null ? a.Player : null;
            }
        }

        public static WebServer Start(int port)
        {
            WebServer server = new WebServer();
            server.m_TableRoot = Path.Combine(AppContext.BaseDirectory, "tables");
            server.m_Game = new WebGame(server.m_TableRoot);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            server.m_Port = port;
            server.m_Listener = new HttpListener();
            server.m_Listener.Prefixes.Add(server.BaseUrl);
            server.m_Listener.Start();
            server.m_Thread = new Thread(server.Run);
            server.m_Thread.IsBackground = true;
            server.m_Thread.Start();
            return server;
        }

        public void Stop()
        {
            try { m_Listener.Stop(); m_Listener.Close(); } catch (Exception) { }
        }

        void Run()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_Listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Serve(ctx); });
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }

                if (path.StartsWith("tables/"))
                {
                    ServeFile(ctx, Path.Combine(m_TableRoot, path.Substring(7)), false);
                }
                else if (path.StartsWith("assetBundles/"))
                {
                    // the asset map and bundle table are data; every bundle is blank art
                    ServeFile(ctx, Path.Combine(m_TableRoot, path), true);
                }
                else if (path.StartsWith("GRLoadingArt/"))
                {
                    // the loading screens' art: blank
                    Reply(ctx, 200, "image/png", new byte[0]);
                }
                else if (path.StartsWith("oauth/"))
                {
                    Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body));
                    string json;
                    lock (m_Lock) json = m_Game.OAuth(path.Substring(6), form);
                    Reply(ctx, 200, "application/json", json);
                }
                else if (path == "status/publicInfo")
                {
                    Reply(ctx, 200, "application/json", "{\"game_url\":\"" + BaseUrl + "\",\"status\":\"open\"}");
                }
                else if (path == "version")
                {
                    Reply(ctx, 200, "application/json", "{\"resultCount\":1,\"results\":[{\"version\":\"" + WebGame.ClientVersion + "\"}]}");
                }
                else if (path == "ServerStatus/public_info")
                {
                    // the login page shows a body as the maintenance notice: an open server answers none
                    Reply(ctx, 200, "application/json", "");
                }
                else
                {
                    string json = DecodeBody(ctx.Request.ContentType, body);
                    int session = 0;
                    Cookie cookie = ctx.Request.Cookies["sid"];
                    if (cookie != null) int.TryParse(cookie.Value, out session);
                    string answer;
                    lock (m_Lock)
                    {
                        m_Received.Add(path);
                        answer = m_Game.Handle(path, json, ref session);
                    }
                    if (answer == null)
                    {
                        Reply(ctx, 404, "text/plain", "no such action");
                        return;
                    }
                    ctx.Response.Headers.Add("Set-Cookie", "sid=" + session + "; Path=/");
                    Reply(ctx, 200, "application/json", answer);
                }
            }
            catch (Exception e)
            {
                try { Reply(ctx, 500, "text/plain", e.Message); } catch (Exception) { }
            }
        }

        void ServeFile(HttpListenerContext ctx, string file, bool blankIfMissing)
        {
            string full = Path.GetFullPath(file);
            if (full.StartsWith(m_TableRoot) && File.Exists(full))
            {
                Reply(ctx, 200, "text/plain", File.ReadAllBytes(full));
            }
            else if (blankIfMissing)
            {
                Reply(ctx, 200, "application/x-unity-bundle", new byte[0]);
            }
            else
            {
                Reply(ctx, 404, "text/plain", "not found");
            }
        }

        static void Reply(HttpListenerContext ctx, int status, string type, string text)
        {
            Reply(ctx, status, type, Encoding.UTF8.GetBytes(text));
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.OutputStream.Close();
        }

        // The web API body: the form post of CWebRequest, or its binary post (one multipart part "byte_data"
        // holding the hex text of [key(2) | md5(16) | JSON scrambled from the key's place in the body key]).
        static string DecodeBody(string contentType, byte[] body)
        {
            string text = Encoding.ASCII.GetString(body);
            if (contentType == null || contentType.IndexOf("multipart/form-data") < 0)
            {
                return Encoding.UTF8.GetString(body);
            }
            int start = text.IndexOf("\r\n\r\n");
            if (start < 0) return string.Empty;
            string hex = text.Substring(start + 4);
            int end = hex.IndexOf("\r\n");
            if (end >= 0) hex = hex.Substring(0, end);
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; ++i)
            {
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            const int headerLen = 2 + 16;
            for (int i = 0; i < headerLen && i < data.Length; ++i)
            {
                data[i] ^= s_HeaderKey[i % s_HeaderKey.Length];
            }
            int key = data[0] | (data[1] << 8);
            for (int i = headerLen, k = key; i < data.Length; ++i, k = (k + 1) % s_BodyKey.Length)
            {
                data[i] ^= s_BodyKey[k];
            }
            return Encoding.UTF8.GetString(data, headerLen, data.Length - headerLen);
        }

        // the keys the client scrambles with (CWebRequestManager)
        static readonly byte[] s_HeaderKey = new byte[4];
        static readonly byte[] s_BodyKey = new byte[16];

        static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                form[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
            }
            return form;
        }
    }
}
