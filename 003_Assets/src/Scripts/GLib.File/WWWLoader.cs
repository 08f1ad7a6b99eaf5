/*
 * Queues asynchronous WWW loads and starts their WaitFinish coroutines, keeping at most
 * ConcurrentWorker of them running at once. A loader leaves m_LoadingList through LoadFinished or
 * Cancel, which frees a slot for a later Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GLib
{
    public class WWWAssistLoader : MonoBehaviour
    {
        public int ConcurrentWorker = 2;

        List<GLib.GUtFileLoaderWww> m_LoaderList = new List<GLib.GUtFileLoaderWww>();
        List<GLib.GUtFileLoaderWww> m_LoadingList = new List<GLib.GUtFileLoaderWww>();

        public void LoadWWW(GLib.GUtFileLoaderWww loader)
        {
            // A value of zero or less turns the limit off: the coroutine starts at once and is not
            // tracked in m_LoadingList.
            if(ConcurrentWorker<=0)
            {
                
                  StartCoroutine(loader.WaitFinish());
            }
            else
            {
            m_LoaderList.Add(loader);
            }
        }

        public void Update()
        {
            if (m_LoaderList.Count == 0)
                return;
            // Free slots: with 2 workers and 1 load running, one queued loader starts on this
            // call.
            int iCurrWorkingCount = ConcurrentWorker;
            lock (m_LoadingList)
            {
                iCurrWorkingCount = iCurrWorkingCount - m_LoadingList.Count;
            }
            for(;iCurrWorkingCount>0;iCurrWorkingCount--)
            {
                GLib.GUtFileLoaderWww  loader = m_LoaderList[0];
                m_LoaderList.RemoveAt(0);
                lock(m_LoadingList)
                {
                    m_LoadingList.Add(loader);
                }
                StartCoroutine(loader.WaitFinish());
                if(m_LoaderList.Count==0)
                {
                    break;
                }
            }
        }


        public void Cancel(GLib.GUtFileLoaderWww loader)
        {
            m_LoaderList.Remove(loader);
            m_LoadingList.Remove(loader);
        }
        public void LoadFinished(GLib.GUtFileLoaderWww loader)
        {
            lock (m_LoadingList)
            {
                m_LoadingList.Remove(loader);
            }
        }
    }
}
