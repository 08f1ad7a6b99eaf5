/*
 * Defines a seven-bit system ID space where user systems take IDs 1 to 117 and the top ten IDs,
 * 118 to 127, are reserved for inner systems.
 */
namespace GLib.Network
{
    public class GDsSystemID
    {
        public const int GDS_MIN_SYSTEM_ID = 1;
        public const int GDS_MAX_SYSTEM_ID = 127;
        public const int GDS_MAX_SYSTEM_ID_LEN = 7; // 000 0000 -> 127
        
        public const int GDS_INNER_SYSTEM_ID_RESERVED = 10;
        public const int GDS_USER_SYSTEM_ID_START = 1;
        public const int GDS_USER_SYSTEM_ID_END = 127 - GDS_INNER_SYSTEM_ID_RESERVED;

        /// <summary>
        /// 118 is one past the user end (127 - 10 = 117), and the four inner IDs run from 118 to
        /// 121.
        /// </summary>
        public const int GDS_INNER_SYSTEM_ID_START = 118;
        public const int GDS_INNER_SYSTEM_ID_SYNC = GDS_INNER_SYSTEM_ID_START;
        public const int GDS_INNER_SYSTEM_ID_ROUTER = GDS_INNER_SYSTEM_ID_SYNC + 1;
        public const int GDS_INNER_SYSTEM_ID_BLOCK = GDS_INNER_SYSTEM_ID_ROUTER + 1;
        public const int GDS_INNER_SYSTEM_ID_BROADCAST = GDS_INNER_SYSTEM_ID_BLOCK + 1;
        public const int GDS_INNER_SYSTEM_ID_END = GDS_MAX_SYSTEM_ID;
    }
}
