// Stand-in for the game's servers (a console program on 127.0.0.1).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 46110;
            WebServer web = WebServer.Start(port);
            // the TCP servers at the LoginServer port of Resources/Config/Client
            TcpGameServer tcp = TcpGameServer.Start(args.Length > 1 ? int.Parse(args[1]) : 31110, web);
            Console.WriteLine("Game server stand-in on " + web.BaseUrl + " and TCP 127.0.0.1:" + tcp.Port + " (Enter to stop)");
            if (Console.IsInputRedirected)
                Thread.Sleep(Timeout.Infinite);
            else
                Console.ReadLine();
            tcp.Stop();
            web.Stop();
        }
    }
}
