/*
 * Debug levels, numbered from Normal at 0 up to Debug at 3.
 */
namespace GLib
{
    public enum DebugLevel
    {
        Normal = 0,
        Warning = 1,
        Error = 2,
        Debug = 3,
    }
}
