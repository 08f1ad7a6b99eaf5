/*
 * Keeps a simple event-driven state machine. Handlers are registered by state name and event name,
 * and ChangeStat selects one state's handler table. SendEvent looks up the event only in that
 * selected table and calls the handler with a JSON parameter and a by-ref result string. Until
 * ChangeStat has switched to a state with at least one registered handler, every SendEvent does
 * nothing.
 */
using System.Collections.Generic;

namespace Game
{
    public class CCtAutoState
    {
        public delegate void FnOnStateEvent(JSONObject jsParam, ref string rslt);

        /// <summary>
        /// The outer key is the state name and the inner key is the event name. A state exists only
        /// after RegEvent has been called for it.
        /// </summary>
        private Dictionary<string, Dictionary<string, FnOnStateEvent> > m_mapState = new Dictionary<string, Dictionary<string, FnOnStateEvent>>();
        /// <summary>
        /// Points to the same inner dictionary held in m_mapState, so handlers registered or
        /// removed later for the current state take effect at once. It stays null until the first
        /// ChangeStat succeeds.
        /// </summary>
        private Dictionary<string, FnOnStateEvent> m_currEventStat;
        private string m_scurrStatName = string.Empty;

        public CCtAutoState()
        {
        }

        public void RegEvent(string stat, string sEvtName, FnOnStateEvent fn)
        {
            Dictionary<string, FnOnStateEvent> dicEv = null;
            if (!m_mapState.TryGetValue(stat, out dicEv))
            {
                dicEv = new Dictionary<string, FnOnStateEvent>();
                m_mapState.Add(stat, dicEv);
            }
            // Dictionary.Add throws if the same event is registered twice for one state, so a
            // handler must be unregistered before it is replaced.
            dicEv.Add(sEvtName, fn);
        }

        public void UnRegEvent(string stat, string sEvtName)
        {
            Dictionary<string, FnOnStateEvent> dicEv = null;
            if (!m_mapState.TryGetValue(stat, out dicEv))
            {
                return;
            }

            if (dicEv.ContainsKey(sEvtName))
                dicEv.Remove(sEvtName);
        }
        public void ChangeStat(string stat)
        {
            if (m_scurrStatName == stat)
                return;

            Dictionary<string, FnOnStateEvent> dicEv = null;
            // An unknown state is ignored and the previous state stays current.
            if (!m_mapState.TryGetValue(stat, out dicEv))
            {
                return;
            }

            m_currEventStat = dicEv;
            m_scurrStatName = stat;
        }

        public void SendEvent(string sEvtName, string sParam, ref string sRslt)
        {
            if (m_currEventStat == null)
                return;

            FnOnStateEvent fn = null;
            if (!m_currEventStat.TryGetValue(sEvtName, out fn))
                return;

            // sParam is parsed into a JSONObject only after a handler has been found. When no
            // handler takes the event, sRslt is left as it was.
            JSONObject jsParam = new JSONObject(sParam);
            fn(jsParam, ref sRslt);
             
        }
        public void SendEvent(string sEvtName, JSONObject jsParam, ref string sRslt)
        {
            if (m_currEventStat == null)
                return;

            FnOnStateEvent fn = null;
            if (!m_currEventStat.TryGetValue(sEvtName, out fn))
                return;
            fn(jsParam, ref sRslt);

        }

    }//end class CCtAutoState
}//end namespace Game


//end file CtAutoState.cs
