/*
 * Network result codes. GNW_OK is 0 and each failure is a distinct negative number from -1 to -18,
 * so any result below zero marks an error and its exact value tells which one. A new failure code
 * needs a negative value that is not yet used, so the codes stay apart.
 */
namespace GLib
{
    namespace Network
    {
        public static class GNwError
        {
            public const int GNW_OK = 0;
            public const int GNW_ERROR = -1;
            public const int GNW_DATA_ERROR = -2;
            public const int GNW_DISCONNECTED = -3;
            public const int GNW_TIMEOUT = -4;
            public const int GNW_NETWORK_FAIL = -5;
            public const int GNW_RECV_BUF_FULL = -6;
            public const int GNW_SEND_BUF_FULL = -7;
            public const int GNW_SEND_NOT_CONNECTED = -8;
            public const int GNW_SEND_PACKET_LIST_TOO_LARGE = -9;
            public const int GNW_CHECKSUM_ERROR = -10;
            public const int GNW_DECRYPT_ERROR = -11;
            public const int GNW_PACKET_TYPE_ERROR = -12;
            public const int GNW_BUFFER_OVERFLOW = -13;
            public const int GNW_PACKET_HEADER_ERROR = -14;
            public const int GNW_PACKET_DATA_ERROR = -15;
            public const int GNW_PACKET_SIZE_ERROR = -16;
            public const int GNW_SEND_BUF_FULL_OVER = -17;
            public const int GNW_PROXY_ERROR = -18;
        }
    }
}
