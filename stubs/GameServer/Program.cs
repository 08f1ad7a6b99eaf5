// Stand-in for the game's servers (a console program on 127.0.0.1).
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
