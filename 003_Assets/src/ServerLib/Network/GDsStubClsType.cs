/*
 * Names GDsStub's standard stub class type eGDS__STUB, as a compile-time constant.
 */
namespace GLib.Network
{
    public static class GDsStubClsType
    {
        public const int eGDS__STUB = GDsStub.GDS_STUB_CLS_TYPE_STD;
    }
}
