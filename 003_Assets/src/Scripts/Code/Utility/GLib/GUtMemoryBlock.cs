/*
 * Pools byte arrays by size so callers can reuse buffers instead of allocating new ones. GetBlock
 * rounds each request up to a multiple of the alignment. It then hands out a queued array from any
 * size class at least that large, or allocates a fresh one, and records the array with its aligned
 * size while pooling is on. ReleaseBlock looks the array up in that record and either queues it in
 * its size class, within the keep count and the 512 KB cap, or forgets it. GetBlock and
 * ReleaseBlock both lock the used map, and one shared instance is created lazily through Inst.
 */
using System;
using System.Collections.Generic;

namespace GLib
{
    //------------------------------------------------------------------------
    // class _GUtMemoryBlockEntry 
    //------------------------------------------------------------------------
    internal class _GUtMemoryBlockEntry
    {
        public int m_iBlockSize = 0;
        /// <summary>
        /// Queued free arrays of one size class; GetBlock takes from index 0 and ReleaseBlock
        /// appends at the end.
        /// </summary>
        public System.Collections.Generic.List<byte[]> m_setBlocks = new System.Collections.Generic.List<byte[]>();
    }

    //------------------------------------------------------------------------
    // class _GUtMemoryBlock
    //------------------------------------------------------------------------
    internal class _GUtMemoryBlock
    {
        /// <summary>
        /// Largest aligned size ReleaseBlock may queue for reuse; a larger block is dropped from
        /// tracking when it is released.
        /// </summary>
        private const int MAX_MEMORY_BLOCK = 512 * 1024 * 1;// 512k
        /// <summary>
        /// Most arrays ReleaseBlock queues per size class; once a class holds this many, further
        /// releases of that size are dropped.
        /// </summary>
        private int m_iKeepCount = 2;
        /// <summary>
        /// Granularity of GetBlock's rounding, e.g. a 3000-byte request becomes (3000 + 2047) /
        /// 2048 * 2048 = 4096 bytes.
        /// </summary>
        private int m_iAlign = 2048;
        /// <summary>
        /// When false, GetBlock returns an exact-size array and ReleaseBlock does nothing, so
        /// nothing is tracked.
        /// </summary>
        private bool m_bUsePool = true;
        private System.Collections.Generic.Dictionary<int, _GUtMemoryBlockEntry> m_listEntry = new System.Collections.Generic.Dictionary<int, _GUtMemoryBlockEntry>();
        /// <summary>
        /// Handed-out arrays keyed by reference, each with the aligned size that was requested;
        /// also the lock object for both maps.
        /// </summary>
        private System.Collections.Generic.Dictionary<byte[], int> m_Usedmap = new System.Collections.Generic.Dictionary<byte[], int>();
        private _GUtMemoryBlock() { }
        #region inst
        private static _GUtMemoryBlock s_Inst = null;
        public static _GUtMemoryBlock Inst 
        {
            get 
            {
                if (s_Inst == null)
                {
                    s_Inst = new _GUtMemoryBlock();
                }
                return s_Inst;
            }
        }
        #endregion
        ~_GUtMemoryBlock()
        {
            lock (m_Usedmap)
            {
                m_Usedmap.Clear();
            }
        }
        //------------------------------------------------------------------------
        // public:
        public byte[] GetBlock(int iSize)
        {
            if (!m_bUsePool)
            {
                return new byte[iSize]; ;
            }
            // 转化对齐
            int iAlignSize = (iSize + m_iAlign-1) / m_iAlign * m_iAlign;
            lock (m_Usedmap)
            {
                // Takes the first size class, in dictionary enumeration order, that is at least
                // the aligned size and still has a queued array. The returned array can be longer
                // than requested, but the used map records the aligned request size, not the
                // array's length.
                foreach (KeyValuePair<int, _GUtMemoryBlockEntry> kvp in m_listEntry) 
                {
                    if (kvp.Key >= iAlignSize)
                    {
                        _GUtMemoryBlockEntry pEntry = kvp.Value;
                        if (pEntry.m_setBlocks.Count > 0) 
                        {
                            byte[] p = pEntry.m_setBlocks[0];
                            pEntry.m_setBlocks.RemoveAt(0);
                            m_Usedmap.Add(p, iAlignSize);
                            return p;
                        }
                    }
                }

                // No queued array fits, so allocate exactly the aligned size.
                byte[] pNew = new byte[iAlignSize];
                m_Usedmap.Add(pNew, iAlignSize);
                return pNew;
            }
        }
        public void ReleaseBlock(byte[] p)
        {
            if (!m_bUsePool) 
            {
                return ;
            }
            lock (m_Usedmap)
            {
                int iCap = 0;
                // An array that GetBlock did not hand out, or that was already dropped, is
                // ignored.
                if (!m_Usedmap.TryGetValue(p, out iCap))
                {
                    p = null;
                    return;
                }
                int iBlockSize = iCap;
                bool bShouldDispose = true;
                // Only a size class already present in m_listEntry can take the array;
                // ReleaseBlock never creates a class.
                if (iBlockSize <= MAX_MEMORY_BLOCK)
                {
                    if (m_listEntry.ContainsKey(iBlockSize))
                    {
                        if (m_listEntry[iBlockSize].m_setBlocks.Count < m_iKeepCount)
                        {
                            bShouldDispose = false;
                            m_listEntry[iBlockSize].m_setBlocks.Add(p);
                        }
                    }
                }

                // A dropped array leaves the used map; a queued one keeps its entry.
                if (bShouldDispose) {
                    m_Usedmap.Remove(p);
                    p = null;
                }
            }
        }
        /// <summary>
        /// 空闲内存块队列所占的内存, 单位:KB
        /// </summary>
        /// <returns></returns>
        public ulong CountQueuedMemoryUsageKB() {
            ulong iTotalSize = 0;
            // Adds each size-class key once, so the sum counts one block per class however many
            // arrays are queued; the result is then truncated to whole KB.
            foreach (int k in m_listEntry.Keys) {
                iTotalSize += (ulong)k;
            }
            return iTotalSize/ 1024;
        }
        /// <summary>
        /// 当前申请的内存快所占的总大小，单位:KB
        /// </summary>
        /// <returns></returns>
        public ulong CountUsedMemoryKB(){
            ulong result = 0;
            // Sums the sizes recorded by GetBlock, e.g. 2048 + 4096 bytes gives 6144 / 1024 = 6
            // KB; integer division drops any remainder below 1 KB.
            foreach(int m in m_Usedmap.Values){
                result += (ulong)m;
            }
            return result/1024;
        }
    };
}
