/*
 * Keeps an account name and password in memory only as obscured bytes and gives them back as plain
 * text or, for the password, as an uppercase hex MD5 or SHA-1 digest. Each instance draws two
 * random 128-byte XOR keys, one for the account and one for the password, and builds one shuffled
 * character table. On the way in, the password goes through the table and then through the XOR. On
 * the way out, the XOR is undone and then the table lookup is reversed. The table is built only in
 * the constructor, so later setters and Reset reuse it while drawing fresh XOR keys.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
 

namespace Zalrivio.Server
{
    public class CAccountPassword
    {
        public const int OUTPUT_PASSWORD_MD5 = 0;
        public const int OUTPUT_PASSWORD_SHA = 1;
        public const int OUTPUT_PASSWORD_NORMAL = 2;
        /// <summary>
        /// Holds the account bytes after the XOR, never the plain text.
        /// </summary>
        private byte[] m_sAccount;
        /// <summary>
        /// Holds the password after table mapping and then the XOR.
        /// </summary>
        private byte[] m_sPassword;
        private byte[] m_EncryptKeyAcc;
        private byte[] m_EncryptKeyPwd;
        /// <summary>
        /// Has 128 entries. Indexes 0–31 map to themselves, 32–126 hold a permutation of 32–126,
        /// and index 127 holds 0.
        /// </summary>
        private byte[] m_cKeyMap;


        public CAccountPassword(string sAccount, string sPwd) {
            m_sAccount = Encoding.ASCII.GetBytes(sAccount);
            m_sPassword = Encoding.ASCII.GetBytes(sPwd);
 
            _Encypt();
        }

        /// <summary>
        /// Draws a new account key, leaving the table and password untouched. This also works after
        /// Clear.
        /// </summary>
        public void SetAccount(string sAccount) {
            // 重新制作因子
            _MakeRandString(ref m_EncryptKeyAcc);
            // 先转换为byte
            m_sAccount = Encoding.ASCII.GetBytes(sAccount);
            _StringEncrypt(ref m_sAccount, m_EncryptKeyAcc);
        }

        public void SetPassword(string sPwd) {
            _MakeRandString(ref m_EncryptKeyPwd);
            m_sPassword = Encoding.ASCII.GetBytes(sPwd);
            MakeMapedString(ref m_sPassword, m_sPassword.Length);
            _StringEncrypt(ref m_sPassword, m_EncryptKeyPwd);
        }

        public string GetAccount() {
            return _StringDecrypt(m_sAccount, m_EncryptKeyAcc);
        }

        /// <summary>
        /// OUTPUT_PASSWORD_NORMAL and any unknown value both fall through to the plain password.
        /// </summary>
        public string GetPassword(int iEncryptType) {
            switch (iEncryptType) {
                case OUTPUT_PASSWORD_SHA:
                    return GetPasswordSHA1();
                case OUTPUT_PASSWORD_MD5:
                    return GetPasswordMD5();
                default:
                    return _GetPassword();
            }
        }

        public string GetPasswordMD5() {
            string ss = _GetPassword();
            byte[] sMDstr = null;

            byte[] str = Encoding.ASCII.GetBytes(ss);
            // The digest bytes placed in sMDstr become 32 hex characters, since MD5 is 16 bytes.
            GLib.GUtMd5.GetMD5CheckSum(str, str.Length, ref sMDstr);

            string sRes = _StringHex(sMDstr);

            return sRes;
        }

        public string GetPasswordSHA1() {
            string ss = _GetPassword();
            byte[] sSHAstr = null;

            byte[] str = Encoding.ASCII.GetBytes(ss);
            GLib.GUtSha1.GetSHA1CheckSum(str, str.Length, ref sSHAstr);

            string sRes = _StringHex(sSHAstr);

            return sRes;
        }

        /// <summary>
        /// Needed after Clear before any getter, because Clear nulls the arrays the getters read.
        /// The table survives Clear, so mapping still works.
        /// </summary>
        public void Reset(string sAccount, string sPwd) {
            _MakeRandString(ref m_EncryptKeyAcc);
            _MakeRandString(ref m_EncryptKeyPwd);
            // 先转换为byte
            m_sAccount = Encoding.ASCII.GetBytes(sAccount);
            m_sPassword = Encoding.ASCII.GetBytes(sPwd);
            _StringEncrypt(ref m_sAccount, m_EncryptKeyAcc);
            MakeMapedString(ref m_sPassword, m_sPassword.Length);
            _StringEncrypt(ref m_sPassword, m_EncryptKeyPwd);
        }

        public void Clear() {
            m_EncryptKeyAcc = null;
            m_EncryptKeyPwd = null;
            m_sAccount = null;
            m_sPassword = null;
        }

        ////////////////////////////////////////////////
        #region map process
        public byte GetMapedKey(byte c) {
            if (c < 0) { return 0; }
            // Encoding.ASCII turns non-ASCII characters into '?', so c stays below 128 and within
            // the table.
            return m_cKeyMap[c];
        }

        /// <summary>
        /// Entries from iLen to the end of the new array stay 0.
        /// </summary>
        public void MakeMapedString(ref byte[] str, int iLen) {
            byte[] bTemp = new byte[str.Length];
            for (int i = 0; i < iLen; i++) {
                bTemp[i] = GetMapedKey(str[i]);
            }

            str = bTemp;
        }

        /// <summary>
        /// Each character is turned back into its table index by a linear search in _GetKey.
        /// </summary>
        public void RestoreMapedString(ref string str, int iLen) {
            string ss = string.Empty;
            for (int i = 0; i < iLen; i++) {
                ss += _GetKey((char)str[i]);
            }
            str = ss;
        }

        /// <summary>
        /// Accepts printable ASCII 32–126 except the nine characters listed below.
        /// </summary>
        public bool IsValidKey(char c) {
            if (c < ' ') { return false; }
            if (c >= 127) { return false; }

            byte[] b = Encoding.ASCII.GetBytes("\"'?\\/:|<>");
            foreach (byte bb in b) {
                if (bb == c) { return false; }
            }
            return true;
        }

        #endregion

        #region private method

        private static string _StringHex(byte[] bContext) {
            string sHex = string.Empty;
            foreach (byte b in bContext) {
                // Gives uppercase two-digit hex, so byte 10 becomes "0A".
                sHex += b.ToString("X2");
            }
            return sHex;
        }

        /// <summary>
        /// XOR undoes itself, so this walks the key exactly as _StringEncrypt does. With a 128-byte
        /// key, a 70-byte input uses key[64..127] and then wraps to key[0..5].
        /// </summary>
        private static string _StringDecrypt(byte[] s, byte[] sEncryptStr) {
            if (s.Length == 0) { return string.Empty; }

            byte[] bStr = new byte[s.Length];
            int iKeyLen = sEncryptStr.Length;
            int iStart = sEncryptStr.Length / 2;

            for (int i = 0; i < s.Length; i++) {
                bStr[i] = (byte)(s[i] ^ sEncryptStr[iStart]);
                iStart++;
                if (iStart >= iKeyLen) { iStart = 0; }
            }


            return Encoding.ASCII.GetString(bStr, 0, bStr.Length);
        }

        private static void _StringEncrypt(ref byte[] s, byte[] sEncryptStr) {
            // Empty input is left as it is, and decrypting it returns an empty string.
            if (s.Length == 0) { return; }

            int iKeyLen = sEncryptStr.Length;
            int iStart = sEncryptStr.Length / 2;


            for (int i = 0; i < s.Length; i++) {
                s[i] = (byte)(s[i] ^ sEncryptStr[iStart]);
                iStart++;
                if (iStart >= iKeyLen) { iStart = 0; }
            }
        }

        private string _GetPassword() {
            string ss = _StringDecrypt(m_sPassword, m_EncryptKeyPwd);
            // Must run after the XOR is undone, the reverse of the order used on the way in.
            RestoreMapedString(ref ss, m_sPassword.Length);
            return (ss);
        }

        private void _CreateKey() {
            _MakeRandString(ref m_EncryptKeyAcc);
            _MakeRandString(ref m_EncryptKeyPwd);

            // Array.Resize on a null array allocates 128 zeroed bytes, which is why index 127 ends
            // up 0.
            Array.Resize<byte>(ref m_cKeyMap, 128);
            for (byte i = 0; i < 127; i++) {
                m_cKeyMap[i] = i;
            }
            _Swap(m_cKeyMap, 32, 127 - 32, 10);
        }

        private static void _MakeRandString(ref byte[] s) {
            byte[] b1 = new byte[128];
            new RNGCryptoServiceProvider().GetBytes(b1);
            for (int i = 0; i < 128; i++) {
                // Maps each random byte into 1–253, so no key byte except the last is 0.
                b1[i] = (byte)(1 + b1[i] % 253);
            }
            b1[127] = 0;

            s = b1;
        }

        private char _GetKey(char c) {
            int iIndex = 0; char theChar;

            foreach (byte b in m_cKeyMap) {
                theChar = (char)b;
                // Returns the first matching index. For '\0' that is index 0, before index 127,
                // which also holds 0.
                if (theChar == c) { return (char)iIndex; }
                iIndex++;
            }

            return '\0'; // for error
        }

        private void _Swap(byte[] pc, int iStart, int iLen, int iTimes) {
            System.Random r = new System.Random();
            for (; iTimes > 0; iTimes--) {
                byte temp;
                int r1;
                for (int i = 0; i < iLen; i++) {
                    // r1 falls in 32–93 and i + iStart runs over 32–126, so swaps stay inside the
                    // printable range and leave 0–31 alone.
                    r1 = r.Next(iStart, iLen - 1);
                    temp = pc[i + iStart]; pc[i + iStart] = pc[r1]; pc[r1] = temp;
                }
            }
        }
        #endregion

        // 加密，char by char
        private void _Encypt() {
            // The keys and table must exist before either string is encrypted or mapped.
            _CreateKey();
            _StringEncrypt(ref m_sAccount, m_EncryptKeyAcc);
            MakeMapedString(ref m_sPassword, m_sPassword.Length);
            _StringEncrypt(ref m_sPassword, m_EncryptKeyPwd);
        }
    }
}
