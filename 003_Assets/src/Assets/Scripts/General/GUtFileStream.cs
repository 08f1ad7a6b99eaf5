/*
 * Overrides the string read and write of GUtMemoryStream with a length-prefixed form: a 32-bit
 * byte count, then the ASCII or UTF-16 bytes. iBitCnt is ignored.
 */
namespace GLib
{
    public class GUtFileStream : GUtMemoryStream
    {
        public GUtFileStream()
            : base(0)
        {
        }
        override public bool Read(ref string s, int iBitCnt, bool bUnicode)
        {
            int buflen = 0;
            Read(ref buflen, 32);
            // Counts above 100,000 bytes are refused before allocation.
            if (buflen > 100000)
                return false;
            byte[] buf = new byte[buflen];
            ReadCharPtr(buf, buflen);
            if (!bUnicode)
                s = System.Text.Encoding.ASCII.GetString(buf);
            else
                s = System.Text.Encoding.Unicode.GetString(buf);
            return true;
        }
        override public bool Write(string s, int iBitCnt, bool bUnicode)
        {
            byte[] buf = null;
            if (bUnicode)
                buf = System.Text.Encoding.Unicode.GetBytes(s);
            else
                buf = System.Text.Encoding.ASCII.GetBytes(s);
            int buflen = (int)buf.Length;
            Write(buflen, 32);
            // Shifting the count left by 3 passes it in bits, so 5 bytes become 40.
            WriteCharPtr(buf, buflen << 3, false, true);
            return true;
        }
    }
}
