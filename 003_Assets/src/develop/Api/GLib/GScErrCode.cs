namespace GLib.Network
{
    // Disconnect results as GScSyncBase names them; the values are GScBase's.
    public static class GScErrCode
    {
        public const int scSCHER_DISR_TRY_DISCONN = GScBase.DISCONNECT_USER_CALL;
        public const int scSCHER_DISC_CONN_TIMEOUT = GScBase.DISCONNECT_TIMEOUT;
    }
}
