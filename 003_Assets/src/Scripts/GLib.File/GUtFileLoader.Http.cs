using System.Collections;
using System;
using System.Net;
using System.IO;

namespace GLib
{
    public class GUtFileLoaderHttp : GUtFileLoaderBase
    {
        WebRequest m_Request;
        WebResponse m_Response;
        byte[] m_Context;

        string m_WorkingDirectory = string.Empty;

        public GUtFileLoaderHttp()
        {

        }
        public string WorkingDirectory
        {
            get { return m_WorkingDirectory; }
            set { m_WorkingDirectory = value; }
        }

        public override bool Load(string sPath, FnOnFileLoaded fn, bool bAsync)
        {
            if (m_WorkingDirectory == string.Empty)
            {
                // Only logs the message; loading goes on with the path rooted at "/".
                GUtDebug.Print("Get Application dataPath fail");
            }
            string s = m_WorkingDirectory + "/" + sPath;
            if (s.IndexOf("http://") < 0)
            {
                s = "file://" + s;
            }
            GUtDebug.Print("Load form:" + s);
            m_Request = WebRequest.Create(s);
            m_Request.Method = "Get";
            if (bAsync)
            {
                OnFileLoader = fn;
                // Passes this as the async state, but the callback works from the fields rather
                // than the state.
                m_Request.BeginGetResponse(_ASyncGetResponseStream, this);
            }
            else
            {
                m_Response = m_Request.GetResponse();
                Stream stream = m_Response.GetResponseStream();
                m_Context = _ReadAll(stream);
                m_Response.Close();
                stream = null;
                if (fn != null)
                {
                    fn(this, null);
                }
            }
            return true;
        }

        protected void _ASyncGetResponseStream(IAsyncResult rslt)
        {
            // The body is read and the response closed before OnFileLoader runs, so Context
            // already holds the bytes when the callback fires.
            m_Response = m_Request.EndGetResponse(rslt);
            Stream stream = m_Response.GetResponseStream();
            m_Context = _ReadAll(stream);
            m_Response.Close();
            if (OnFileLoader != null)
            {
                OnFileLoader(this, null);
            }
        }

        private static byte[] _ReadAll(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            byte[] buf = new byte[4096];
            int n;
            // Read may return fewer bytes than asked, so the loop copies 4096-byte chunks until it
            // returns 0. A 10,000-byte body can arrive as 4096, 4096 and 1808 bytes.
            while ((n = stream.Read(buf, 0, buf.Length)) > 0)
            {
                ms.Write(buf, 0, n);
            }
            return ms.ToArray();
        }

        public override byte[] Context()
        {
            return m_Context;
        }

        public override IEnumerator WaitFinish()
        {
            yield return null;
        }

        public override void Cancel()
        {
            if (m_Request != null)
            {
                // Aborts the pending request; m_Context keeps any bytes read earlier.
                m_Request.Abort();
                m_Request = null;
            }
        }
    }
}
