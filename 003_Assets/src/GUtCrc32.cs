/*
 * Computes the standard reflected CRC-32 of the first iLen bytes of a buffer, building its
 * 256-entry lookup table on first use and keeping it in s_Table.
 */
namespace GLib
{
    // CRC-32 (the zlib polynomial) of a buffer.
    public static class GUtCrc32
    {
        static uint[] s_Table;

        public static void CRC32CalcBuffer(byte[] pcBuf, uint iLen, ref uint piCrc)
        {
            if (s_Table == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; ++n)
                {
                    uint c = n;
                    for (int k = 0; k < 8; ++k)
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Table = table;
            }
            // The incoming piCrc is not read, so every call starts fresh; an empty buffer (iLen 0)
            // yields 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
            uint crc = 0xFFFFFFFF;
            for (uint i = 0; i < iLen; ++i)
                crc = s_Table[(crc ^ pcBuf[i]) & 0xFF] ^ (crc >> 8);
            piCrc = crc ^ 0xFFFFFFFF;
        }
    }
}
