/*
 * Reads packed data files: a 64-byte masked header that identifies the file, then a body that may
 * be XOR-encrypted with a salt string and compressed. ReadHeader unmasks and checks the header.
 * ReadFromRawData copies the body from a given offset, runs Decrypt on the copy when a salt is
 * given, and then runs UnCompressData when asked. Decryption comes first because it covers the
 * whole body, including the length fields that UnCompressData reads.
 */
using System;
using System.Text;

namespace GLib
{
    public class GUtFile
    {
        ////////////////////////////// public method //////////////////////
        public static byte[] ReadFromRawData(bool bCompressed, string sSalt, byte[] src, int iStart, string sName)
        {
            // Works on a copy rather than on src, so the in-place Decrypt leaves the caller's
            // buffer untouched; an iStart beyond src.Length gives a negative size and the
            // allocation throws.
            byte[] data = new byte[src.Length - iStart];
            byte[] dstBuffer = data;

            System.Array.Copy(src, iStart, data, 0, src.Length - iStart);
            if (sSalt.Length > 0)
                Decrypt(data, sSalt);
            if (bCompressed)
                dstBuffer = UnCompressData(data, sName);
            return dstBuffer;
        }

        public static int HeaderSize() // static
        {
            return 64;
        }

        /// <summary>
        /// The layout is a 4-byte magic, a uint version, a 32-byte name and 24 reserved bytes, 64
        /// bytes in all as HeaderSize reports. piFileVersion stays 0 when the magic fails, but it
        /// is set before the name check, so a name mismatch still hands back the version.
        /// </summary>
        public static bool ReadHeader(byte[] src, string sMagicStr, string sCheckName,
            uint iCheckVersion, ref uint piFileVersion, bool bShowErrorMessage, string sName)
        {
            piFileVersion = 0;
            GUtMemoryStream _dataStream = new GUtMemoryStream(0);
            _dataStream.AttachBuffer(src, src.Length, 0, 0);
            // 讀取 magic Num
            byte[] mn = new byte[4];
            _dataStream.ReadCharPtr(mn, 4);
            // 讀取 Version
            uint ver = 0;
            _dataStream.Read(ref ver, 32);
            // 讀取 檔名
            byte[] nn = new byte[32];
            _dataStream.ReadCharPtr(nn, 32);
            // Reserve
            byte[] rr = new byte[24];
            _dataStream.ReadCharPtr(rr, 24);
            // 對 磁碟檔做 decrypt
            for (int i = 0; i < 4; i++)
                mn[i] ^= (byte)(55 + i * 2);
            // Each field has its own mask: magic byte i is XORed with 55 + 2i (55, 57, 59, 61),
            // each version byte with 0x37 (which is 55), name byte i with 55 + 2i, and reserved
            // byte i with 62 + i.
            ver ^= 0x37373737;
            for (int i = 0; i < 32; i++)
                nn[i] ^= (byte)(55 + i + i);
            nn[30] = 0;
            for (int i = 0; i < 24; i++)
                rr[i] ^= (byte)(55 + i + 7);

            // 檢查 magic Num 是否正確
            for (int i = sMagicStr.Length, it = 0; it < i && it < 4; it++)
            {
                if (mn[it] != sMagicStr[it])
                {
                    if (bShowErrorMessage)
                        GUtDebug.Print("GUtFile::ReadHeader() error!",
                        string.Format("File[ {0} ], File magic[ {1} ], parameter magic[ {2} ]",
                        sName, mn, sMagicStr));
                    return false;
                }
            }

            // 取出檔案 version -- version 另外判斷
            piFileVersion = ver;

            // 檢查讀出來的名稱是否正確
            int nn_len = Math.Min(30, sCheckName.Length);
            // Decodes only as many name bytes as sCheckName has, capped at 30, so the test is a
            // case-insensitive prefix match: checking "AB" against a stored "ABC" reads "AB" and
            // succeeds.
            string sRealName = System.Text.Encoding.ASCII.GetString(nn, 0, nn_len);
            if (sCheckName.Length > 30)
            {
                string tmp = sCheckName.Substring(0, 30);
                if (tmp.ToUpper() != sRealName.ToUpper())
                {
                    if (bShowErrorMessage)
                        GUtDebug.Print("GUtFile::ReadHeader() error!",
                        string.Format("File[ {0} ], File name[ {1} ], parameter name[ {2} ]",
                        sName, nn, sCheckName));
                    return false;
                }
            }
            else
            {
                if (sCheckName.ToUpper() != sRealName.ToUpper())
                {
                    if (bShowErrorMessage)
                        GUtDebug.Print("GUtFile::ReadHeader() error!",
                        string.Format("File[ {0} ], File name[ {1} ], parameter name[ {2} ]",
                        sName, nn, sCheckName));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies a repeating-key XOR in place: byte j is XORed with sSalt[j % length], so salt
        /// "ab" uses a, b, a, b over four bytes. Running it twice restores the input, and only the
        /// low 8 bits of each salt character count. The result is always true.
        /// </summary>
        public static bool Decrypt(byte[] src, string sSalt)
        {
            // here we use XOR for our coding
            int index = 0;
            int iLen = sSalt.Length;
            for (int ij = 0; ij < src.Length; ij++)
            {
                // key little but change too many times
                src[ij] = (byte)(src[ij] ^ (byte)(sSalt[index]));
                index++;
                if (index == iLen)
                    index = 0;
            }
            return true;
        }

        /// <summary>
        /// Expects a 32-bit compressed length N, then N compressed bytes, then a 32-bit
        /// uncompressed length. Any failure is printed and returns null.
        /// </summary>
        public static byte[] UnCompressData(byte[] src, string sName)
        {
            GUtMemoryStream _dataStream = new GUtMemoryStream(0);
            _dataStream.AttachBuffer(src, src.Length, 0, 0);
            uint dataSize = 0;
            _dataStream.ReadUInteger(ref dataSize, 32);
            if (dataSize >= 100000000)
            {
                GUtDebug.Print("GUtFile::_InitCompressData",
                string.Format("data too huge!! perhaps the data is wrong !! {0}", sName));
                return null;
            }

            // The + 4 covers the length prefix itself: with N = 100, the source needs at least 104
            // bytes.
            if (src.Length < (dataSize + 4))
            {
                GUtDebug.Print("GUtFile::_InitCompressData() error !",
                string.Format("read src. buffer fail ! {0}", sName));
                return null;
            }
            byte[] cdata = new byte[dataSize];
            _dataStream.ReadCharPtr(cdata, (int)dataSize);

            uint inSize = 0;
            if (!_dataStream.ReadUInteger(ref inSize, 32))
            {
                GUtDebug.Print("GUtFile::_UnCompress() error !", "Read Compress Data size fail");
                return null;
            }

            // UnCompress takes inSize by ref, and any returned size that differs from the stored
            // length is treated as an error below.
            uint originalSize = inSize;
            byte[] outBuf = new byte[inSize];
            if (!GUtCompress.UnCompress(outBuf, 0, ref inSize,
                cdata, 0, dataSize))
            {
                GUtDebug.Print("GUtFile::_UnCompress() error !",
                    "Uncompress Data fail !");
                outBuf = null;
                return null;
            }

            if (originalSize != inSize)
            {
                GUtDebug.Print("GUtFile::_InitCompressData() error !",
                    "Uncompress Data inconsistent !!");
                outBuf = null;
                return null;
            }
            return outBuf;
        }
    } // end GUtFile class
}
