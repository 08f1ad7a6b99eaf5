namespace GLib
{
    // Stream errors as the transport layer reads them from GUtStream.GetLastError.
    public enum GUtStreamError
    {
        GUTS_OVER_RUN_ERROR = GUtStream.STREAM_BUFFER_OVERFLOW,
    }
}
