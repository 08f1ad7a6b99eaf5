/*
 * Declares an empty class whose only member is a public constructor.
 */
namespace GLib
{
    public class GUtLog
    {
        public GUtLog()
        {
        }
    }
}
