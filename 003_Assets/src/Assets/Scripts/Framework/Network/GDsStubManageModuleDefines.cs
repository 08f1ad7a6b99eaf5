namespace GLib.Network
{
    // Stub and stub manager kinds as the virtual stubs name them; the values are GDsStub's and GDsStubManager's.
    public static class GDsStubManageModuleDefines
    {
        public const int DLL_STD_STUB = GDsStub.GDS_STUB_CLS_TYPE_STD;
        public const int DLL_VIR_STUB = GDsStub.GDS_STUB_CLS_TYPE_VIR;
        public const int DLL_VIR_STUB_CONNECTOR = GDsStubManager.GDS_SM_TYPE_CONNECTOR;
        public const int DLL_VIR_STUB_ACCEPTOR = GDsStubManager.GDS_SM_TYPE_ACCEPTOR;
        public const int DLL_VIR_TCP = 3;   // no stub manager of this build is of this type
    }
}
