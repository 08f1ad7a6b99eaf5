/*
 * Reads a whole file from under WorkingDirectory into a byte array, either at once or through
 * FileStream.BeginRead, then reports through the callback with a null error. Context returns the
 * buffer only while the stream field is set, so after Cancel it returns null.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;

namespace GLib
{
    public class GUtFileLoaderFile : GUtFileLoaderBase
    {
        FileStream m_File;
        byte[] m_FileContext;
        Thread m_Thread;

        string m_WorkingDirectory = string.Empty;

        public GUtFileLoaderFile()
        {
            m_File = null;
            OnFileLoader = null;
            m_FileContext = null;
        }

        public string WorkingDirectory
        {
            get { return m_WorkingDirectory; }
            set
            {
                // Rejects a directory that does not exist; with the default empty value, Load
                // looks for "/" + sPath.
                if (!Directory.Exists(value))
                {
                    throw new ArgumentException("The working directory does not exist.");
                }
                m_WorkingDirectory = value;
            }
        }
        public override bool Load(string sPath, FnOnFileLoaded fn, bool bAsync)
        {
            string s = WorkingDirectory + "/" + sPath;
            if (!File.Exists(s))
            {
                // A missing file returns false and never calls fn.
                return false;
            }
            m_File = File.OpenRead(s);
            if (!bAsync)
            {
                m_FileContext = new byte[m_File.Length];
                // Reads the whole file in one Read call into a buffer sized to the file's length.
                m_File.Read(m_FileContext, 0, (int)m_File.Length);
                if(fn!=null)
                {
                    fn(this, null);
                }
            }
            else
            {
                // The buffer is allocated before the read starts. _OnFileLoaded runs when
                // BeginRead completes, possibly on another thread, and then fires OnFileLoader.
                m_FileContext = new byte[m_File.Length];
                OnFileLoader = fn;
                m_File.BeginRead(m_FileContext, 0, (int)(m_File.Length), _OnFileLoaded, null);
            }
            return true;
        }

        public override byte[] Context()
        {
            if (m_File != null)
            {
                return m_FileContext;
            }
            return null;
        }

        public override IEnumerator WaitFinish()
        {
            // Yields once and ends; it does not wait for an asynchronous read.
            yield return null;
        }

        protected void _OnFileLoaded(IAsyncResult ar)
        {
            m_File.EndRead(ar);
            if (ar.IsCompleted)
            {
                m_File.Close();
            }
            if (OnFileLoader != null)
            {
                OnFileLoader(this, null);
            }
        }

        public override void Cancel()
        {
            if (m_File != null)
            {
                m_File.Close();
                m_File = null;
            }
        }
    }
}
