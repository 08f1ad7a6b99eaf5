/*
 * Holds an expanded AES key schedule of up to 60 32-bit round-key words plus a round count;
 * MakeClone copies the words into a fresh array for the new instance.
 */
using System;
namespace GLib
{
    public class AES_KEY
    {
        public const int AES_ENCRYPT = 1;
        public const int AES_DECRYPT = 0;

        public const int AES_MAXNR = 14;
        public const int AES_BLOCK_SIZE = 16;

        public UInt32[] rd_key;
        public int rounds;

        public AES_KEY()
        {
            rd_key = new UInt32[4 * (AES_MAXNR + 1)];
        }

        public AES_KEY MakeClone()
        {
            AES_KEY ret = new AES_KEY();
            rd_key.CopyTo(ret.rd_key, 0);
            ret.rounds = rounds;
            return ret;
        }
    }
}
