/*
 * Front end that delegates to a GUtFileLoaderBase produced by the CreateLoader factory. Each Load
 * or LoadAndWait builds a fresh implementation, so CreateLoader must be set first. Context,
 * WaitFinish and Cancel need an earlier load, or they hit a null reference.
 */
using System.Collections;
namespace GLib
{
    public class GUtFileLoader
    {
        public delegate GUtFileLoaderBase FnLoaderCreator();
        public delegate void FnOnFileLoaded(GUtFileLoader f, string error);

        GUtFileLoaderBase m_LoaderImpl;

        public FnLoaderCreator CreateLoader;
        public FnOnFileLoaded OnFileLoaded;
        string m_FileName;

        public GUtFileLoader()
        {
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        public bool Load(string sPath,FnOnFileLoaded fn,bool bAsync)
        {
            _Initialize();
            OnFileLoaded = fn;
            FileName = sPath;
            // The implementation reports to _EventFileLoaded, which forwards to OnFileLoaded with
            // this wrapper in place of the inner loader.
            return m_LoaderImpl.Load(sPath, _EventFileLoaded, bAsync);
        }
        public byte[] Context()
        {
            return m_LoaderImpl.Context();
        }

        public IEnumerator LoadAndWait(string sName)
        {
            _Initialize();
            // Loads synchronously with no callback, then returns the implementation's WaitFinish
            // for a coroutine to run.
            m_LoaderImpl.Load(sName, null, false);
            return m_LoaderImpl.WaitFinish();
        }
        public IEnumerator WaitFinish()
        {
            return m_LoaderImpl.WaitFinish();
        }

        protected void _EventFileLoaded(GUtFileLoaderBase f, string error)
        {
            if (OnFileLoaded != null)
            {
                OnFileLoaded(this,error);
            }
        }

        void _Initialize()
        {
            m_LoaderImpl = CreateLoader();
        }

        public void Cancel()
        {
            m_LoaderImpl.Cancel();
        }
    }
}
