namespace GLib.Network
{
    // The recycle actions and manager types as the stub manager names them; the values are GDsStub's and GDsStubManager's.
    public static class GDS_STUB_MANAGER
    {
        public const int GDS_SR_DEL_STUB = GDsStub.GDS_STUB_RECYCLE_DISCONNECT;
        public const int GDS_SR_RECONNECT = GDsStub.GDS_STUB_RECYCLE_RECONNECT;
        public const int GDS_SM_TYPE_ACCEPTOR = GDsStubManager.GDS_SM_TYPE_ACCEPTOR;
    }
}
