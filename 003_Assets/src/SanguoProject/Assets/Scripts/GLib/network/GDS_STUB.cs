namespace GLib.Network
{
    // The stub states and disconnect reasons as the stub manager names them; the values are the stub's own (EGNVStubState, GDsBase.DISCR_*).
    public static class GDS_STUB
    {
        public const int GSS_STATE_DISCONNECTED = (int)EGNVStubState.GDS_STUB_STATE_IDLE;
        public const int GSS_STATE_CONNECTING = (int)EGNVStubState.GDS_STUB_STATE_CONNECTING;
        public const int GSS_STATE_CONNECTING_WAIT = (int)EGNVStubState.GDS_STUB_STATE_CHECKING;
        public const int GSS_STATE_CONNECTED = (int)EGNVStubState.GDS_STUB_STATE_CONNECTED;
        public const int GSS_STATE_RUNNING = (int)EGNVStubState.GDS_STUB_STATE_RUNNING;

        public const int GSDR_QUIT = GDsBase.DISCR_DISCONNECT_MANUALLY;
        public const int GSDR_OZER_QUIT = GDsBase.DISCR_DISCONNECT_BY_THE_OTHER_END;
        public const int GSDR_NETERR = GDsBase.DISCR_DISCONNECT_IMPL_LAYER_DISCONNECTED;
    }
}
