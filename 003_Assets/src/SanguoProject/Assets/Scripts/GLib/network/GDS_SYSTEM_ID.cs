/*
 * Names the router's inner system id GSI_ROUTER_SYSTEM, as a compile-time constant.
 */
namespace GLib.Network
{
    public static class GDS_SYSTEM_ID
    {
        public const int GSI_ROUTER_SYSTEM = GDsSystemID.GDS_INNER_SYSTEM_ID_ROUTER;
    }
}
