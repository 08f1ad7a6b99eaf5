/*
 * Constants for the GDs network layer: disconnect reason codes, timeouts, message ID ranges, size
 * limits, stub and connection type bounds, and service state codes. Nothing here runs. Because
 * these are const fields, C# copies each value into every calling assembly when it is compiled, so
 * changing one needs those callers rebuilt. Many maxima have a matching _LEN constant giving a bit
 * width the maximum fits in, such as 0xff with 8 and 0xffff with 16.
 */
namespace GLib
{
    using GLib.Network;
    using UnityEngine;

    namespace Network
    {
        public static class GDsBase
        {
            public const float GDS_APP_DEFAULT_SYSLOOP_RPS = 30f;
            /// <summary>
            /// Reason codes run from 0 to 13 with no repeats. DISCR_DISCONNECT_COUNT (14) is one
            /// past the last, so it equals the number of codes, and every code fits in the 8 bits
            /// of DISCR_LEN.
            /// </summary>
            public const int DISCR_UNKNOWN = 0;
            public const int DISCR_CONNECTION_TIMEOUT = 1;
            public const int DISCR_CONNECTING_TIMEOUT = 2;
            public const int DISCR_CONNECTING_ID_CHECK_ERROR = 3;
            public const int DISCR_DISCONNECT_COUNTDOWN = 4;
            public const int DISCR_DISCONNECT_BY_THE_OTHER_END = 5;
            public const int DISCR_DISCONNECT_NO_ROUTE_ANYMORE = 6;
            public const int DISCR_DISCONNECT_NO_SEND_STUB = 7;
            public const int DISCR_DISCONNECT_IMPL_LAYER_DISCONNECTED = 8;
            public const int DISCR_DISCONNECT_RECONNECT = 9;
            public const int DISCR_DISCONNECT_HANDSHAKE_ERROR = 10;
            public const int DISCR_DISCONNECT_UNREGISTER = 11;
            public const int DISCR_DISCONNECT_MANUALLY = 12;
            public const int DISCR_DISCONNECT_STATE_ERROR = 13;
            public const int DISCR_DISCONNECT_COUNT = 14;
            public const int DISCR_LEN = 8;
            public const float GDS_DEF_CONNECTING_TIMEOUT = 300f;
            public const float GDS_NETWORK_CONNECTING_TIMEOUT = 300f;
            public const float GDS_DEF_TRYCONNECT_TIMEINTERVAL = 3f;
            public const float GDS_DEF_PING_TIME_RATIO = 0.33f;
            public const float GDS_DEF_BASE_CONNECTION_TIMEOUT = 300f;
            /// <summary>
            /// GDS_DEF_CONNECTION_TIMEOUT (1200) is four times GDS_DEF_BASE_CONNECTION_TIMEOUT
            /// (300).
            /// </summary>
            public const float GDS_DEF_CONNECTION_TIMEOUT = 1200f;
            /// <summary>
            /// The ID space splits between 491 and 492. User IDs run from 1 to 0x1eb (491) and GDS
            /// IDs from 0x1ec (492) to 0x1ff (511), which is 20 IDs, the value of
            /// GDS_APP_MSG_ID_RESERVED.
            /// </summary>
            public const int GDS_APP_MSG_ID_RESERVED = 20;
            public const int GDS_APP_MSG_ID_END = 0x1ff;
            public const int GDS_APP_MSG_ID_START = 0x1ec;
            public const int USER_APP_MSG_ID_START = 1;
            public const int USER_APP_MSG_ID_END = 0x1eb;
            /// <summary>
            /// 0x7530 is 30000, which fits in the 18 bits of 0x12. 0xfde8 is 65000, below the 65536
            /// that 16 bits (0x10) can hold.
            /// </summary>
            public const int GDS_MAXIMUM_MSG_DATA_SIZE = 0x7530;
            public const int GDS_MAXIMUM_MSG_DATA_SIZE_LEN = 0x12;
            public const int GDS_MAX_MSGS_PER_PACKET = 0xfde8;
            public const int GDS_MAX_MSGS_PER_PACKET_LEN = 0x10;
            public const int GDS_TRANSPORT_STREAM_SIZE_LEN = 0x20;
            public const int PMF_FILTERED = 0;
            public const int PMF_REDIRECTED = 1;
            public const int PMF_PASSED = 2;
            public const float GDS_DEF_SENDPACKET_TIME = 0f;
            public const int ROP_MODIFY = 0;
            public const int ROP_ADD = 1;
            public const int ROP_DELETE = 2;
            /// <summary>
            /// ROP_COUNT (3) is one past the codes 0 to 2.
            /// </summary>
            public const int ROP_COUNT = 3;
            public const int GDS_MIN_STUB_TYPE = 1;
            public const int GDS_MAX_STUB_TYPE = 0xff;
            public const int GDS_MAX_STUB_TYPE_LEN = 8;
            public const int GDS_MAX_STUB_ID_LEN = 0x20;
            public const int GDS_MAX_STUB_INNER_ID_LEN = 0x20;
            public const int GDS_MIN_CONNECTION_TYPE_INST = 1;
            public const int GDS_MAX_CONNECTION_TYPE_INST = 0xffff;
            public const int GDS_MAX_CONNECTION_TYPE_INST_LEN = 0x10;
            public const int GDS_MIN_CONNECTION_TYPE = 1;
            public const int GDS_MAX_CONNECTION_TYPE = 0xff;
            public const int GDS_MAX_CONNECTION_TYPE_LEN = 8;
            public const int GDS_MIN_MSG_TYPE = 0;
            /// <summary>
            /// 0x7f (127) fits in 7 bits and 0x1ff (511) in 9. GDS_MASK_MSG_ID equals
            /// GDS_MAX_MSG_ID, so ANDing a value with it keeps only the low 9 bits.
            /// </summary>
            public const int GDS_MAX_MSG_TYPE = 0x7f;
            public const int GDS_MAX_MSG_TYPE_LEN = 7;
            public const int GDS_MIN_MSG_ID = 1;
            public const int GDS_MAX_MSG_ID = 0x1ff;
            public const int GDS_MAX_MSG_ID_LEN = 9;
            public const int GDS_MASK_MSG_ID = 0x1ff;
            public const int GDS_VIR_STUB_INVALID_REG_ID = 0;
            public const int GDS_VIR_STUB_MIN_REG_ID = 1;
            /// <summary>
            /// 0x2710 is 10000. Registration ID 0 is the invalid value, so valid IDs start at 1.
            /// </summary>
            public const int GDS_VIR_STUB_MAX_REG_ID = 0x2710;
            public const int GDS_MAX_VIR_CHANNEL_TYPE = 0xffffff;
            public const int GDS_MAX_VIR_CHANNEL_TYPE_LEN = 0x18;
            public const int GDS_MIN_STUB_REG_ID = 1;
            public const int GDS_MAX_STUB_REG_ID = 0xffff;
            public const int GDS_MAX_STUB_REG_ID_LEN = 0x10;
            /// <summary>
            /// Service states are numbered 0 to 4, running from disconnected up to running.
            /// </summary>
            public const int GDS_SERVICE_DISCONNECTED = 0;
            public const int GDS_SERVICE_CONNECTING = 1;
            public const int GDS_SERVICE_CONNECTING_WAIT = 2;
            public const int GDS_SERVICE_CONNECTED = 3;
            public const int GDS_SERVICE_RUNNING = 4;
        }
    }
}
