using UnityEngine;
using System.Collections;

namespace GLib
{
    public class GUtFileLoaderWww : GUtFileLoaderBase
    {
        WWW m_Www;
        byte[] m_Context;
        /// <summary>
        /// Created by the first asynchronous Load and shared by all instances.
        /// </summary>
        static GameObject assistObject;

        string m_WorkingDirectory = string.Empty;

        public GUtFileLoaderWww()
        {
            OnFileLoader = null;
        }
        /// <summary>
        /// Copied into the component only when assistObject is first created; later changes do not
        /// reach it.
        /// </summary>
        public static int ConcurrentWorker = 2;

        public string WorkingDirectory
        {
            get { return m_WorkingDirectory; }
            set { m_WorkingDirectory = value; }
        }

        public override bool Load(string sPath, FnOnFileLoaded fn, bool bAsync)
        {
            FileName = sPath;
            string s = m_WorkingDirectory + "/"+ sPath;
            if (s.IndexOf("http://") < 0)
            {
                s = "file://" + s;
            }
            m_Www = new WWW(s);
            GUtDebug.Print("Load form:" + s);
            
            if (bAsync)
            {
                OnFileLoader = fn;
                WWWAssistLoader wloader = null;
                if (assistObject == null)
                {
                    assistObject = new GameObject("__WWWAssistObject__");
                    wloader = assistObject.AddComponent<WWWAssistLoader>();
                    wloader.ConcurrentWorker = ConcurrentWorker;
                }
                // Fetched here so that a newly created and an existing assistObject are both
                // handled.
                wloader = assistObject.GetComponent<WWWAssistLoader>();
                wloader.LoadWWW(this);
            }
            else
            {
                // Blocks the calling thread, sleeping 0.1 s between checks, and stops waiting
                // after 30 s even if the download has not finished.
                _WaitWww(30.0f);
                if (_Context() != null)
                {
                    // The bytes are cloned so that Context stays valid after the WWW is disposed
                    // below.
                    m_Context = (byte[])_Context().Clone();
                }
                if (fn != null)
                {
                    fn(this, m_Www.error);
                }
                m_Www.Dispose();
                m_Www = null;

            }
            return true;
        }

        byte[] _Context()
        {
            if (m_Www != null)
            {
                // On an error, the message is logged and null is returned, so m_Context stays
                // unset.
                if (m_Www.error != null)
                {
                    GUtDebug.Print(m_Www.error);
                    return null;
                }
                return m_Www.bytes;
            }
            return null;
        }
        public override byte[] Context()
        {
            return m_Context;
        }
        protected void _WaitWww(float fTimeout)
        {
            GUtDebug.Print("Start Wait");
            GUtTimer t = new GUtTimer();
            while (!m_Www.isDone)
            {
                if (fTimeout < t.Seconds())
                {
                    break;
                }
                GUtTimer.Sleep(0.1f);
            }
            GUtDebug.Print("End Wait");
        }

        /// <summary>
        /// Waits up to 30 seconds, then reports the WWW error without copying any bytes.
        /// </summary>
        protected void _ThreadWaitWww()
        {
            _WaitWww(30.0f);
            if (OnFileLoader != null)
            {
                OnFileLoader(this, m_Www.error);
            }
        }
        public override IEnumerator WaitFinish()
        {
            // Yielding a WWW makes the coroutine resume once the download is done.
            yield return m_Www;
            if (_Context() != null)
            {
                m_Context = (byte[])_Context().Clone();
            }
            if (OnFileLoader != null)
            {
                OnFileLoader(this, m_Www.error);
            }
            if (assistObject)
            {
                WWWAssistLoader wloader = assistObject.GetComponent<WWWAssistLoader>();
                wloader.LoadFinished(this);
            }
            
        }

        public override void Cancel()
        {
            if (m_Www != null)
            {
                m_Www.Dispose();
                // Also removes this loader from the component's lists so it no longer holds a
                // concurrency slot.
                if (assistObject)
                {
                    WWWAssistLoader wloader = assistObject.GetComponent<WWWAssistLoader>();
                    wloader.Cancel(this);
                }
                m_Www = null;
            }
        }
    }


}
