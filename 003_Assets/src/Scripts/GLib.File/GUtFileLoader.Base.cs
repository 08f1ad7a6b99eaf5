/*
 * Abstract contract for loaders: Load starts a synchronous or asynchronous read that reports
 * through a callback with an error string, Context returns the bytes, WaitFinish serves coroutines
 * and Cancel stops the load.
 */
using System.Collections;

namespace GLib
{
    public abstract class GUtFileLoaderBase
    {
        public delegate void FnOnFileLoaded(GUtFileLoaderBase loader, string error);
        string m_FileName;
        public FnOnFileLoaded OnFileLoader; 

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        public abstract bool Load(string sPath, FnOnFileLoaded fn, bool bAsync);
        public abstract byte[] Context();
        public abstract IEnumerator WaitFinish();
        public abstract void Cancel();
    }

}
