/*
 * Encrypts or decrypts one 16-byte block in ECB mode with the runtime's Aes, behind a key-setup
 * and block-call shape. AES_set_encrypt_key stores the raw key words and a round count in an
 * AES_KEY, and each block call rebuilds an Aes object from those words. No key schedule is
 * computed here, so one setup serves both directions.
 */
using System;
using System.Security.Cryptography;

namespace GLib
{
    // AES on one 16-byte block, with the key kept in an AES_KEY; the cipher itself is the runtime's.
    public static class GUtAes
    {
        public static int AES_set_encrypt_key(byte[] userKey, int bits, AES_KEY key)
        {
            // Any other size returns -2 before key is touched.
            if (bits != 128 && bits != 192 && bits != 256)
                return -2;
            for (int i = 0; i < bits / 32; ++i)
                key.rd_key[i] = BitConverter.ToUInt32(userKey, i * 4);
            // The round count also records the key size: 128, 192 and 256 bits give 10, 12 and 14.
            // _Aes turns it back into (rounds - 6) * 4 key bytes, e.g. 10 gives 16.
            key.rounds = bits / 32 + 6;
            return 0;
        }

        public static int AES_set_decrypt_key(byte[] userKey, int bits, AES_KEY key)
        {
            return AES_set_encrypt_key(userKey, bits, key);
        }

        public static void AES_encrypt(byte[] pIn, byte[] pOut, AES_KEY key, int iInStart, int iOutStart)
        {
            _Aes(key).EncryptEcb(new ReadOnlySpan<byte>(pIn, iInStart, AES_KEY.AES_BLOCK_SIZE), new Span<byte>(pOut, iOutStart, AES_KEY.AES_BLOCK_SIZE), PaddingMode.None);
        }

        public static void AES_decrypt(byte[] pIn, byte[] pOut, AES_KEY key, int iInStart, int iOutStart)
        {
            _Aes(key).DecryptEcb(new ReadOnlySpan<byte>(pIn, iInStart, AES_KEY.AES_BLOCK_SIZE), new Span<byte>(pOut, iOutStart, AES_KEY.AES_BLOCK_SIZE), PaddingMode.None);
        }

        static Aes _Aes(AES_KEY key)
        {
            byte[] k = new byte[(key.rounds - 6) * 4];
            for (int i = 0; i < k.Length / 4; ++i)
                BitConverter.GetBytes(key.rd_key[i]).CopyTo(k, i * 4);
            Aes aes = Aes.Create();
            aes.Key = k;
            return aes;
        }
    }
}
