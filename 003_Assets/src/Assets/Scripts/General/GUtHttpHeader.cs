/*
 * Collects an HTTP message that arrives in chunks and splits it into header fields and body.
 * AppendBuffer stores a copy of each chunk. IsHeaderCompleted joins the chunks and parses header
 * lines up to the blank line, caching the body offset once it is found. IsCompleted also needs
 * Content-Length and enough bytes, and GetContext then returns the bytes after the header.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GLib
{
    public class GUtHttpHeader
    {
        private byte[] m_Context;
        private Dictionary<string, string> m_Tags = new Dictionary<string, string>();

        private int m_iTotalSize;
        private int m_iContextStart;
        private List<byte[]> m_lstRecBuffer = new List<byte[]>();

        /// <summary>
        /// Returns the offset just past the blank line that ends the header, or 0 while that line
        /// has not arrived. Each byte is read as a char. Text before the first colon becomes an
        /// upper-cased key and later characters become the value with its leading space kept, so
        /// "Content-Length: 12" stores " 12". A line with no colon, such as a status line, becomes
        /// a key with an empty value, and a repeated key keeps its last value.
        /// </summary>
        static protected int _ParseHttpHeader(byte[] sBuffer, Dictionary<string, string> mapHeader)
        {
            int iIndex = 0;
            int iLength = sBuffer.Length;

            string key = string.Empty;
            string value = string.Empty;
            bool bSerchingKey = true;

            int iContextStart = 0;
            while (iIndex + 1 < iLength)
            {
                char c = (char)sBuffer[iIndex];
                char n = (char)sBuffer[iIndex + 1];
                if (c == '\r' && n == '\n')
                {
                    iIndex += 2;
                    if (key == string.Empty && value == string.Empty)
                    {
                        iContextStart = iIndex;
                        break;// all header data has been found
                    }
                    mapHeader[key.ToUpper()] = value;
                    key = string.Empty;
                    value = string.Empty;
                    bSerchingKey = true;
                }
                else
                {
                    if (c == ':')
                        bSerchingKey = false;
                    else if (bSerchingKey)
                        key += c;
                    else
                        value += c;
                    iIndex++;
                }
            }
            return iContextStart;
        }

        public string MakeRequestString(string sURI)
        {
            // LocalPath leaves out any query string and Host leaves out the port. The text ends
            // with the blank line that closes the header and carries no body.
            Uri URI = new Uri(sURI);
            string path = URI.LocalPath;
            string host = URI.Host;
            // Keep-Alive
            string sRequest = "POST " + path + " HTTP/1.1" + "\r\n" +
                "Host:" + host + "\r\n" +
                "Connection: keep-alive\r\n" +
                "Content-Type: application/x-www-form-urlencoded; charset=UTF-16\r\n" +
                "Accept: */*\r\n" +
                "Accept-Encoding: text\r\n" +
                "Accept-Lntent-Length:0\r\n\r\n";
            return sRequest;
        }

        public void AppendBuffer(byte[] bBufSource, int iCount)
        {
            // Copies only the first iCount bytes, so the caller may reuse its receive buffer.
            byte[] buf = new byte[iCount];
            System.Array.Copy(bBufSource, 0, buf, 0, iCount);
            m_lstRecBuffer.Add(buf);
            m_iTotalSize += buf.Length;
        }

        public bool IsHeaderCompleted
        {
            get
            {
                return _ParseHeader();
            }
        }
        public bool IsCompleted
        {
            get
            {
                return _IsCompleted();
            }
        }

        protected bool _ParseHeader()
        {
            if (m_lstRecBuffer.Count == 0)
                return false;

            // Until the header end is found, every call rejoins all chunks and parses them again;
            // clearing the tags drops fields taken from an incomplete header.
            if (m_iContextStart == 0)
            {
                byte[] b = new byte[m_iTotalSize];
                int iOff = 0;
                foreach (byte[] part in m_lstRecBuffer)
                {
                    System.Array.Copy(part, 0, b, iOff, part.Length);
                    iOff += part.Length;
                }
                m_iContextStart = _ParseHttpHeader(b, m_Tags);
                if (m_iContextStart == 0)
                {
                    m_Tags.Clear();
                    return false;
                }
            }
            return true;
        }

        protected bool _IsCompleted()
        {
            if (!_ParseHeader())
                return false;
            string sSize = GetParam("Content-Length");
            // Without a Content-Length field, the message never counts as complete.
            if (sSize == string.Empty)
                return false;
            int iSize = Convert.ToInt32(sSize);
            // A header ending at offset 120 with Content-Length 30 completes at 150 total bytes;
            // Convert.ToInt32 accepts the stored leading space.
            if (m_iTotalSize < m_iContextStart + iSize)
                return false;

            return true;
        }

        public string GetParam(string sName)
        {
            string res = string.Empty;
            if (!m_Tags.TryGetValue(sName.ToUpper(), out res))
                return string.Empty;
            return res;
        }

        public byte[] GetContext()
        {
            if (!_IsCompleted())
                return null;

            // The body is built once and cached, so chunks appended later do not change it. It
            // holds every byte after the header, which can be more than Content-Length.
            if (m_Context != null)
                return m_Context;

            byte[] big = new byte[m_iTotalSize];
            int iCpyCnt = 0;
            foreach (byte[] buf in m_lstRecBuffer)
            {
                int iLen = buf.Length;
                System.Array.Copy(buf, 0, big, iCpyCnt, iLen);
                iCpyCnt += iLen;
            }

            m_Context = new byte[big.Length - m_iContextStart];
            System.Array.Copy(big, m_iContextStart, m_Context, 0, m_Context.Length);
            return m_Context;
        }
    }
}
