/*
 * Names GNwError.GNW_OK as GNE_OK, the same compile-time constant value.
 */
namespace GLib.Network
{
    public static class GDsNetErrorCode
    {
        public const int GNE_OK = GNwError.GNW_OK;
    }
}
