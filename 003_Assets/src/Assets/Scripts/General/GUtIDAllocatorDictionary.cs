/*
 * Hands out integer IDs from tStart to tEnd that are not keys of a dictionary shared with the
 * caller, and returns the tNotAvailible value when none is free. Each search resumes one past the
 * last ID returned and wraps at tEnd. PopUnusedID does not insert the ID, so an ID stays free
 * until the caller adds it to the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GLib
{
    public class GUtIDAllocatorDictionary<TValue> : IDisposable
    {
        Dictionary<int, TValue> m_Map = null;
        private int m_tNextAvailibleID = 0;
        private int m_tStart = 0;
        private int m_tEnd = 0;
        private int m_tNotAvailible = 0;
        private bool m_bResetWhenEmpty = false;
        public void Dispose() { m_Map = null; }
        public GUtIDAllocatorDictionary(Dictionary<int,TValue> tCont, int tStart, int tEnd, int tNotAvailible)
        {
            m_Map = tCont;
            m_tStart = tStart;
            m_tEnd = tEnd;
            m_tNotAvailible = tNotAvailible;
        }
        public void AttachSafeMap(Dictionary<int, TValue> map)
        {
            m_Map = map;
        }
        public void DetachSafeMap()
        {
            m_Map = null;
        }
        public void SetLastAvailableID(int tLastAvailableID)
        {
            m_tNextAvailibleID = tLastAvailableID;
        }
        public int GetLastAvailableID()
        {
            return m_tNextAvailibleID;
        }
        public bool IsIDUsed(int theID)
        {
            if (null != m_Map)
                return m_Map.ContainsKey(theID);
            return false;
        }
        public bool ResetWhenEmpty()
        {
            return m_bResetWhenEmpty;
        }
        public void ResetWhenEmpty(bool b)
        {
            m_bResetWhenEmpty = b;
        }
        public int UnavailibeID()
        {
            return m_tNotAvailible;
        }
        public int GetUnusedID()
        {
            return PopUnusedID();
        }
        public int PopUnusedID()
        {
            if (m_Map == null)
                return m_tNotAvailible;

            // With the flag set and the dictionary empty, numbering restarts from tStart.
            if (m_Map.Count == 0 && m_bResetWhenEmpty)
                m_tNextAvailibleID = m_tNotAvailible;
            if (m_tNextAvailibleID == m_tNotAvailible)
                m_tNextAvailibleID = m_tStart;
            else
            {
                m_tNextAvailibleID++;
                if (m_tNextAvailibleID > m_tEnd)
                    m_tNextAvailibleID = m_tStart;
            }
            // loop to find unused ID
            bool bDoLoop = false;
            // For example, with a range of 1 to 3 where 1 and 2 are used, 1 and 2 are skipped and
            // 3 is returned. The sentinel comes back only when the scan crosses tEnd a second
            // time, which means every ID in the range was found used.
            while (m_Map.ContainsKey(m_tNextAvailibleID))
            {
                m_tNextAvailibleID++;
                if (m_tNextAvailibleID > m_tEnd)
                {
                    if (bDoLoop)
                        return m_tNotAvailible; // no more
                    m_tNextAvailibleID = m_tStart;
                    bDoLoop = true;
                }
            }
            return m_tNextAvailibleID;
        }

    }; // end GUtIDAllocatorDictionary class
}
