// The start: the host's part (Unity's player) for the first scene.
namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
