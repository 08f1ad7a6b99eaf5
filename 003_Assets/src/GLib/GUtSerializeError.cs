namespace GLib
{
    // Errors a message's serialization leaves on its stream (GUtStream.SetLastError).
    public enum GUtSerializeError
    {
        SERIALIZE_ERROR_NONE = GUtStream.STREAM_OK,
        SERIALIZE_ERROR_BUFFER_NOT_ENOUGH = GUtStream.STREAM_BUFFER_OVERFLOW,
    }
}
