namespace GLib
{
	public class Socket
	{
		public Socket()
		{
		}
	}
}
