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
                m_Request.BeginGetResponse(_ASyncGetResponseStream, this);
            }
            else
            {
                m_Response = m_Request.GetResponse();
                Stream stream = m_Response.GetResponseStream();
                m_Context = new byte[stream.Length];
                stream.Read(m_Context, 0, (int)(stream.Length));
                m_Response.Close();
                stream = null;
            }
            return true;
        }

        protected void _ASyncGetResponseStream(IAsyncResult rslt)
        {
            m_Request.EndGetResponse(rslt);
            m_Response = m_Request.GetResponse();
            Stream stream = m_Response.GetResponseStream();
            m_Context = new byte[stream.Length];
            stream.Read(m_Context, 0, (int)(stream.Length));
            m_Response.Close();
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
                m_Request.Abort();
                m_Request = null;
            }
        }
    }
}
