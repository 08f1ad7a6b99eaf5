/*
 * Computes MD5 digests, either as 16 raw bytes or as a 32-character lowercase hex string.
 */
using System.Text;

namespace GLib
{
    public static class GUtMd5
    {
        //内建MD5
        public static bool GetMD5CheckSum(byte[] sContext, int iSize, ref byte[] ucCheckSum)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Hashes only the first iSize bytes and always reports true.
            ucCheckSum = md5.ComputeHash(sContext, 0, iSize); 
            return true;
        }
        public static string GetMD5Hash(string input)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Encoding.Default depends on the runtime and the system, so non-ASCII input may hash
            // differently across machines.
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }//end class GUtMD5
}
