/*
 * Wraps a List<T> with a cursor. SeekBegin, SeekNext, SeekEnd and SeekAt move the cursor and
 * return the element there, and default(T) signals an empty list or a position outside it. PointTo
 * reads by index without moving the cursor.
 */
using System;
using System.Collections.Generic;

namespace GLib
{
    public class GUtStdList<T>
    {
        int m_SeekPos;
        List<T> m_List = new List<T>();
        bool m_bAutoDelete = false;
        public GUtStdList()
        {
            // The value -1 marks no position yet, so a first SeekNext returns element 0.
            m_SeekPos = -1;
        }
        ~GUtStdList()
        {
            m_List.Clear();;
        }
        public T SeekBegin()
        {
            if (m_List.Count == 0)
                return default(T);
            m_SeekPos = 0;
            return m_List[0];
        }
        public T SeekNext()
        {
            // The cursor advances even past the end, and from there every call returns default(T)
            // until another Seek method resets it.
            m_SeekPos++;
            if (m_SeekPos >= m_List.Count)
                return default(T);
            return m_List[m_SeekPos];
        }
        public T SeekEnd()
        {
            if (m_List.Count == 0)
                return default(T);
            m_SeekPos = m_List.Count - 1;
            return m_List[m_SeekPos];
        }
        public T SeekAt(int iNum)
        {
            if (iNum < 0 || iNum >= m_List.Count)
                return default(T);
            m_SeekPos = iNum;
            return m_List[iNum];
        }
        public T PointTo(int iNum)
        {
            if (iNum < 0 || iNum >= m_List.Count)
                return default(T);
            return m_List[iNum];
        }
        public void AddList(T pList)
        {
            m_List.Add(pList);
        }
        public void SetAutoDelListFlag(bool b)
        {
            m_bAutoDelete = b;
        }
        public int GetSeekHeaderPosition()
        {
            return m_SeekPos;
        }
        public void Reset()
        {
            m_List.Clear();
            m_SeekPos = -1;
        }
        public int GetSize()
        {
            return m_List.Count;
        }
        public void ReserveSize(int n)
        {
            // Only grows the capacity; a smaller n leaves it unchanged.
            if (m_List.Capacity < n)
                m_List.Capacity = n;
        }
        public void EngageIndexMode()
        {

        }
        private void _ClearList()
        {
            m_List = null;
        }
    } // end GUtStdList class
}
