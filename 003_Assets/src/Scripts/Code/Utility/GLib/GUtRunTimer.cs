/*
 * GUtRunTimer is one slot of GUtRun with its own clock. On each RunOnce call it checks whether its
 * next due time has passed; if so it reports how many intervals elapsed and how much time to
 * simulate, to its callback or else to GUtRun.OnTimer. It clamps both values, tracks the rate it
 * achieves, and soft-resets its clock after 3 s or after an abnormally large skip. GUtSafeMap is a
 * sorted map allowing up to four open cursors that survive inserts and erases: cursors index a
 * shared snapshot of the sorted keys, and each insert or erase rebuilds it and shifts the cursors
 * to keep their next element. Iterator wraps one cursor slot and releases it at the end of
 * iteration, on Detach or on Dispose.
 */
using System;
using System.Collections.Generic;

namespace GLib
{
    //------------------------------------------------------------------------
    //
    //
    //------------------------------------------------------------------------
    public class GUtRunTimer
    {
        public delegate void FnTimerEvent(int iTimerID, int iSkip, float fTimePass);

        //------------------------------------------------------------------------
        // public:
        //------------------------------------------------------------------------
        public GUtRunTimer(GUtRun pRun, int iTimerID)
        {
            m_iTimerID = iTimerID;
            // These defaults matter only before the first bind; _Bind recomputes both skip limits.
            m_iMaxSkip = 3;
            m_iMinAbnormalSkip = 30;
            m_fFPS = 0;
            m_fIntervalPerRun = 0;
            m_fMaxTimePass = 0;
            m_fCurTimeStamp = 0;
            m_fNextTimeStamp = 0;
            m_iRunCounter = 0;
            m_fCurrentFPS = 0;
            m_pRun = pRun;
            m_bAlignedTimePass = true;
            m_bEnable = false;
            m_bAlwaysEnable = false;
            m_bUsed = false;
            m_bFirstTimeInit = false;

            // Private clock counted from its last Reset; every timestamp in this class is in
            // seconds on it.
            m_Timer = new GUtTimer();
        }

        public bool Used()
        {
            return m_bUsed;
        }
        public bool Enable()
        {
            return m_bEnable;
        }
        public void Enable(bool bEnable)
        {
            // While always-enable is set, Enable(false) is ignored.
            if (m_bAlwaysEnable)
            {
                m_bEnable = true;
            }
            else
            {
                m_bEnable = bEnable;
            }
        }
        public void AlwaysEnable(bool bAlwaysEnable)
        {
            m_bAlwaysEnable = bAlwaysEnable;
            // Clearing always-enable leaves the current enabled state unchanged.
            if (m_bAlwaysEnable)
            {
                m_bEnable = true;
            }
        }
        /// <summary>
        /// The callback and settings stay in place until a later bind overwrites them.
        /// </summary>
        public void UnBind()
        {
            m_bEnable = false;
            m_bUsed = false;
        }
        public float MaxRPS()
        {
            return m_fFPS;
        }
        public float CurrentRPS()
        {
            return m_fCurrentFPS;
        }
        ~GUtRunTimer()
        {
            m_Timer = null;
        }
        /// <summary>
        /// bJustInit also clears the measured rate; a soft reset passes false so the last rate
        /// stays visible across the restart. fNextTimeStamp is relative to the restarted clock.
        /// </summary>
        public void Reset(float fNextTimeStamp, bool bJustInit)
        {
            if (bJustInit)
            {
                m_fCurrentFPS = 0;
            }
            m_fCurTimeStamp = 0;
            m_fNextTimeStamp = fNextTimeStamp;
            m_Timer.Reset(false);
            m_iRunCounter = 0;
        }
        public void Bind(float fFPS, FnTimerEvent fun, float fMaxTimePass, bool bAlignedTimePass)
        {
            // Binding a used slot only prints a warning; the slot is rebound anyway.
            if (m_bUsed)
            {
                GUtDebug.Print("GUtRunTimer::Bind() Error !", string.Format("TimerID:{0} have been used already !!", m_iTimerID));
            }
            _Bind(fFPS, fun, fMaxTimePass, bAlignedTimePass);
        }
        internal void _Bind(float fFPS, FnTimerEvent fun, float fMaxTimePass, bool bAlignedTimePass)
        {
            // A non-positive rate is stored as -1 with a zero interval, so RunOnce fires on every
            // call.
            if (fFPS <= 0)
            {
                m_fFPS = -1;
                m_fIntervalPerRun = 0;
                m_fMaxTimePass = 0;
            }
            else
            {
                m_fFPS = fFPS;
                m_fIntervalPerRun = 1 / (fFPS);
                m_fMaxTimePass = fMaxTimePass;
            }

            if (m_fIntervalPerRun > 0)
            {
                // For example, 4 FPS (0.25 s interval) with a 1 s cap gives a max skip of 4 and an
                // abnormal threshold of 200 * 1 / 0.25 = 800. A cap of -1 gives -4 and -800, which
                // disables both limits because RunOnce applies only positive ones.
                m_iMaxSkip = (int)(fMaxTimePass / m_fIntervalPerRun);
            }
            else
            { //timepass <= 0, no skip
                m_iMaxSkip = -1;
            }

            if (m_fIntervalPerRun > 0)
            {
                m_iMinAbnormalSkip = (int)(200.0f * fMaxTimePass / m_fIntervalPerRun);
            }
            else
            { //timepass <= 0, no skip
                m_iMinAbnormalSkip = -1;
            }
            m_FnCallback = fun;
            // The first firing is due one interval after the restarted clock.
            Reset(m_fIntervalPerRun, true);
            m_bAlignedTimePass = bAlignedTimePass;
            m_bEnable = true;
            m_bUsed = true;
        }
        public void RunOnce()
        {
            // Disabling does not stop m_Timer, so the first call after re-enabling counts the
            // paused time as missed intervals.
            if ((!m_bEnable) || (!m_bUsed))
            {
                return;
            }

            // The first RunOnce after construction only restarts the clock and returns without
            // firing; a later rebind does not repeat this.
            if (!m_bFirstTimeInit)
            { //for frame search, 初始化
                Reset(m_fIntervalPerRun, true); // must be m_fIntervalPerRun, then only calculate once every second.
                m_bFirstTimeInit = true;
                return;
            }

            // fTimeNow and fTimeTemp hold the same reading, so the two lateness values below are
            // equal.
            float fTimeNow = m_Timer.Seconds();
            float fTimeTemp = fTimeNow;
            int iSkip = 1;
            float fTimePass;
            if (m_fIntervalPerRun > 0)
            {
                // nextTimeStamp表示，如果此跳当前帧的时间戳过期，而是下一跳的时间戳，此跳没有效果，就直接返回
                float fTimePast_From_NextStampSign = fTimeNow - m_fNextTimeStamp;
                //nTemp表示距离上一次时间戳的时间
                float fTimepass_Cur_FromTimeNowTimeStamp = fTimeTemp - m_fNextTimeStamp;

                //说明当前的时间戳没有走过，但是时间戳记录掉失败的那部分时间还是没有走过，所以直接返回
                if (fTimePast_From_NextStampSign < 0 || fTimepass_Cur_FromTimeNowTimeStamp < 0)
                {
                    // Not due yet.
                    return;
                }

                // 表示过了几个帧间隔fTimeTemp
                iSkip += (int)(fTimepass_Cur_FromTimeNowTimeStamp / m_fIntervalPerRun);

                // For example, with a 0.25 s interval, a firing due at 0.5 s and now at 1.1 s, the
                // 0.6 s of lateness gives iSkip = 1 + (int)2.4 = 3 and a step of 0.75 s, so the
                // next firing is due at 1.25 s.
                float fTmpTimeStamp = m_fCurTimeStamp;
                m_fCurTimeStamp = fTimeTemp;
                float fTmpTimePass = m_fIntervalPerRun * iSkip;

                // 带上Skip帧的时间差，是为了应付偶尔间隔时间变大的情况
                if (m_bAlignedTimePass)
                {
                    // Aligned mode reports whole intervals (0.75 s in the example above), so
                    // simulation steps stay multiples of the interval.
                    fTimePass = fTmpTimePass;
                }
                else
                {
                    // Unaligned mode reports the real time since the previous firing, counted from
                    // 0 after a reset.
                    fTimePass = m_fCurTimeStamp - fTmpTimeStamp;
                }

                // Advancing by whole steps rather than to the present moment keeps the schedule's
                // phase.
                m_fNextTimeStamp += fTmpTimePass;

                // 这里的fTimeTemp是进入这个RunOnce函数的当前绝对时间
                // 当m_fNextTimeStamp大于这个fTimeTemp都是进入，去等待
                if (m_fNextTimeStamp < m_fCurTimeStamp)
                {
                    // If rounding left the due time behind the present moment, restart the clock
                    // with the next firing one step away.
                    Reset(fTmpTimePass, true);
                }
            }
            else
            {
                // A timer with no rate fires on every call, with the measured time since the
                // previous call.
                float fTmpTimeStamp = m_fCurTimeStamp;
                m_fCurTimeStamp = fTimeTemp;
                fTimePass = m_fCurTimeStamp - fTmpTimeStamp;
            }

            ++m_iRunCounter;
            if (fTimeTemp > 0.1f)  // prevent m_fRPS become too large.
            {
                //在0.1f以后用Run以后真正获得的总帧数除以timepasss计算出RPS
                m_fCurrentFPS = (float)(m_iRunCounter) / fTimeTemp;
            }
            // Skip is too large. maybe device got problem, restart timer.
            if (m_iMinAbnormalSkip > 0 && iSkip > m_iMinAbnormalSkip)
            {
                // The threshold is checked against the unclamped skip; the soft reset keeps the
                // remaining distance to the next firing and keeps the measured rate.
                Reset(m_fNextTimeStamp - fTimeTemp, false); // soft reset
            }
            // 计时超过3秒则软重置，避免累计误差过大
            else if (fTimeTemp > 3.0)
            {
                // Restarting after 3 s keeps the float timestamps small; the run counter restarts
                // as well, so m_fCurrentFPS reflects only the last few seconds.
                Reset(m_fNextTimeStamp - fTimeTemp, false); // soft reset
            }
            //设定skip的跳的最大帧进行截断
            if (m_iMaxSkip > 0 && iSkip > m_iMaxSkip)
            {
                // Clamped after the reset checks, e.g. with a max skip of 4 a skip of 6 is
                // reported as 4.
                iSkip = m_iMaxSkip;
            }
            if (m_fMaxTimePass > 0f && fTimePass > m_fMaxTimePass)
            {
                // For example, with a 1 s cap a 1.5 s pass is reported as 1 s; a zero or negative
                // cap means no limit.
                fTimePass = m_fMaxTimePass;
            }
            //有回调则调用回调，否则调用GUtRun的OnTimer
            if (m_FnCallback != null)
            {
                // A callback replaces the call to GUtRun.OnTimer rather than adding to it.
                m_FnCallback(m_iTimerID, iSkip, fTimePass);
                return;
            }
            m_pRun.OnTimer(m_iTimerID, iSkip, fTimePass);
        }

        //------------------------------------------------------------------------
        // private:
        private GUtTimer m_Timer;
        private int m_iTimerID;
        private int m_iMaxSkip;
        private int m_iMinAbnormalSkip;
        private float m_fFPS;
        private float m_fIntervalPerRun;
        private float m_fMaxTimePass;
        private float m_fCurTimeStamp;
        private float m_fNextTimeStamp;
        private int m_iRunCounter;
        private float m_fCurrentFPS;
        private FnTimerEvent m_FnCallback;
        private GUtRun m_pRun;
        private bool m_bAlignedTimePass;
        private bool m_bUsed;
        private bool m_bEnable;
        private bool m_bAlwaysEnable;
        private bool m_bFirstTimeInit;
    }

    /// <summary>
    /// 迭代器应用，对map的操作和迭代
    /// </summary>
    /// <typeparam name="Index"></typeparam>
    /// <typeparam name="Type"></typeparam>
    public class GUtSafeMap<Index, Type> : IDisposable
        where Index : System.IComparable<Index>
    {
        /// <summary>
        /// Number of cursor slots, so at most four iterations can be open at once.
        /// </summary>
        public const int GUTSAFEMAP_MAXKEY = 4;
        private System.Collections.Generic.SortedDictionary<Index, Type> m_mapStorage;
        /// <summary>
        /// For each slot, the snapshot position of the next element to return; the current element
        /// sits one position earlier.
        /// </summary>
        private int[] m_pIter;
        private bool[] m_bKeyUsed;
        /// <summary>
        /// Snapshot of the keys in ascending order, shared by all open cursors. It is null until a
        /// cursor starts, kept current by Insert and Erase, and dropped when the last cursor
        /// closes.
        /// </summary>
        private Index[] m_TempKey;

        public GUtSafeMap()
        {
            m_mapStorage = new System.Collections.Generic.SortedDictionary<Index, Type>();
            m_pIter = new int[GUTSAFEMAP_MAXKEY];
            m_bKeyUsed = new bool[GUTSAFEMAP_MAXKEY];
        }
        //------------------------------------------------------------------------
        // public:
        public void Dispose()
        {
            CleanUp();
        }
        /// <summary>
        /// Size()取得此map对象的节点的数量 
        /// </summary>
        /// <returns></returns>
        public int Size()
        {
            if (null != m_mapStorage)
            {
                return m_mapStorage.Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// GetCurrentIndex 得到指定节点的Index引用
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="key">指定的节点key</param>
        /// <returns></returns>
        public bool GetCurrentIndex(ref Index idx, int key)
        {
            if (key < 0 || key >= GUTSAFEMAP_MAXKEY)
            {
                return false;
            }
            if (!m_bKeyUsed[key])
            {
                return false;
            }
            if (m_mapStorage.Count == 0)
            {
                return false;
            }

            // Before the cursor has returned anything, idx stays unchanged, yet true is still
            // returned.
            int iIter = m_pIter[key];
            if (iIter > 0)
            {
                idx = m_TempKey[iIter - 1];
            }
            return true;
        }

        //------------------迭代器 Start-----------------

        /// <summary>
        /// GetFirst 
        /// </summary>
        /// <param name="key">从0标识的key值</param>
        /// <returns>一个指向GetFirst/GetNext调用后指向节点的数据类型Type</returns>
        public Type GetFirst(ref int key)
        {
            //减少用户操作，外部调用不需传入key的开始值
            key = -1;
            // 根据 GUTSAFEMAP_MAXKEY 的限定遍历找到一个可用的Key
            for (int i = 0; i < GUTSAFEMAP_MAXKEY; i++)
            {
                // Claims the lowest free slot; the slot stays claimed even when the map is empty
                // and default is returned, so the caller must release it with CloseGet.
                if (!m_bKeyUsed[i])
                {
                    m_bKeyUsed[i] = true;
                    key = i;
                    break;
                }
            }

            // All four slots are busy, so key stays -1.
            if (key == -1)
            {
                return default(Type);
            }

            if (m_mapStorage.Count == 0)
            {
                return default(Type);
            }

            // An existing snapshot is reused while other cursors are open, since Insert and Erase
            // keep it current.
            if (m_TempKey == null)
            {
                m_TempKey = new Index[m_mapStorage.Count];
                m_mapStorage.Keys.CopyTo(m_TempKey, 0);
            }

            // Starts at 0, then moves to 1 once the first element is returned.
            m_pIter[key] = 0;

            int nIter = m_pIter[key];
            if (nIter >= m_TempKey.Length)
            {
                return default(Type);
            }

            Index idx = m_TempKey[nIter];
            ++m_pIter[key];

            return m_mapStorage[idx];
        }

        /// <summary>
        /// GetNext 取得下一个节点的Type引用，到边界时返回默认值并关闭Key
        /// </summary>
        /// <param name="key"> key:标识的可用key的值 </param>
        /// <param name="bLoop"></param>
        /// <returns> Type </returns>
        public Type GetNext(int key, bool bLoop)
        {
            // An empty map returns default without releasing the slot.
            if (m_mapStorage.Count == 0)
            {
                return default(Type);
            }
            if (key < 0 || key >= GUTSAFEMAP_MAXKEY)
            {
                return default(Type);
            }
            if (!m_bKeyUsed[key])
            {
                return default(Type);
            }

            int m_iIter = m_pIter[key];

            // Past the end the slot is released, which marks the end of iteration; a default value
            // alone cannot mark it, because a stored value may itself be default.
            if (m_TempKey == null || m_iIter >= m_TempKey.Length)
            {
                CloseGet(key);
                return default(Type);
            }

            ++m_pIter[key];
            Index idx = m_TempKey[m_iIter];
            return m_mapStorage[idx];
        }

        /// <summary>
        /// CloseGet 关闭一个key标识的遍历，并做为一种清理方法
        /// </summary>
        /// <param name="key">当前可用的Key</param>
        /// <returns>true 或 false</returns>
        public bool CloseGet(int key)
        {
            if (key < 0 || key >= GUTSAFEMAP_MAXKEY)
            {
                return false;
            }
            if (!m_bKeyUsed[key])
            {
                return false;
            }

            m_bKeyUsed[key] = false;
            bool bKeysUsing = false;
            for (int i = 0; i < GUTSAFEMAP_MAXKEY; i++)
            {
                if (m_bKeyUsed[i])
                {
                    bKeysUsing = true;
                    break;
                }
            }
            // The snapshot is dropped only when the last cursor closes.
            if (!bKeysUsing)
            {
                //clean up when no keys at using
                m_TempKey = null; //unity gc会自动进行内存回收
            }
            return true;
        }
        //------------------迭代器End-----------------<<<<<<<<<------------


        /// <summary>
        /// Erase 根据参数传入的Index删除一个节点
        ///</summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public bool Erase(Index idx)
        {
            // Returns false only for an empty map; otherwise it returns true, even if idx was
            // absent.
            if (m_mapStorage.Count == 0)
            {
                return false;
            }

            bool bErase = m_mapStorage.Remove(idx);

            if (m_TempKey != null)
            {
                // Position of idx in the old snapshot, taken before the snapshot is rebuilt.
                int findIdx = System.Array.FindIndex<Index>(m_TempKey, new _CFindInArray(idx).FindTarget);
                if (bErase)
                {
                    for (int i = 0; i < GUTSAFEMAP_MAXKEY; i++)
                    {
                        if (m_bKeyUsed[i])
                        {
                            // Cursors past the erased key step back one, so they keep the same
                            // next element: with [a, b, c, d] and a cursor at 3 (next d), erasing
                            // b at 1 gives 2 in [a, c, d], still next d. Cursors at or before that
                            // position are unchanged.
                            if (m_pIter[i] > findIdx)
                            {
                                --m_pIter[i];
                            }
                        }
                    }

                    // Left null if the map becomes empty; GetNext then treats open cursors as
                    // finished.
                    m_TempKey = null;
                    if (m_mapStorage.Count > 0)
                    {
                        m_TempKey = new Index[m_mapStorage.Count];
                        m_mapStorage.Keys.CopyTo(m_TempKey, 0);
                    }
                }
            }

            return true;
        }
        //------------------------------------------------------------------------
        // friend:
        private class _CFindInArray
        {
            private Index m_Target;
            public _CFindInArray(Index idx)
            {
                m_Target = idx;
            }
            /// <summary>
            /// Matches by CompareTo, not Equals.
            /// </summary>
            public bool FindTarget(Index rhs)
            {
                return rhs.CompareTo(m_Target) == 0;
            }

        }
        /// <summary>
        /// Find 查找指定Index的元素
        /// </summary>
        /// <param name="idx">传来的idx拷贝值</param>
        /// <returns></returns>
        public Type Find(Index idx)
        {
            if (m_mapStorage.Count == 0)
            {
                return default(Type);
            }

            Type pType;
            // A missing key yields default(Type), the same as a stored default value.
            m_mapStorage.TryGetValue(idx, out pType);
            return pType;
        }

        /// <summary>
        /// IsExist 判断某个元素是否存在
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public bool IsExist(Index idx)
        {
            return m_mapStorage.ContainsKey(idx);
        }
        /// <summary>
        /// Insert 插入元素
        /// </summary>
        /// <param name="idx"> 元素的Index </param>
        /// <param name="pType"> 元素</param>
        /// <param name="bAllowReplace"></param>
        /// <returns></returns>
        public bool Insert(Index idx, Type pType, bool bAllowReplace)
        {
            /* gmMdl的特有机制实现，主要目的是在插入元素后设置对应标记支持迭代器 */
            bool bIdxExists = m_mapStorage.ContainsKey(idx);
            // An existing key without bAllowReplace changes nothing and returns false.
            if (bIdxExists && !bAllowReplace)
            {
                return false;
            }

            if (bIdxExists)
            {
                m_mapStorage[idx] = pType;
            }
            else
            {
                m_mapStorage.Add(idx, pType);
            }

            if (m_TempKey != null)
            {
                int iIdx = -1;
                // Only a new key changes positions, so only then is the snapshot rebuilt;
                // replacing a value keeps it.
                if (!bIdxExists)
                {
                    m_TempKey = new Index[m_mapStorage.Count];
                    m_mapStorage.Keys.CopyTo(m_TempKey, 0);
                }
                iIdx = System.Array.FindIndex<Index>(m_TempKey, new _CFindInArray(idx).FindTarget); 

                if (!bIdxExists)
                {
                    for (int i = 0; i < GUTSAFEMAP_MAXKEY; i++)
                    {
                        if (m_bKeyUsed[i])
                        {
                            // Cursors beyond the new key move forward one to keep their next
                            // element: with [a, c, d] and a cursor at 2 (next d), inserting b at 1
                            // gives 3 in [a, b, c, d]. A new key at or after a cursor's position
                            // is still visited by it.
                            if (m_pIter[i] > iIdx)
                            {
                                ++m_pIter[i];
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// CleanUp 清零函数，分析出来就是用来清除map所有内容
        /// </summary>
        public void CleanUp()
        {
            // Releases every cursor slot, including ones held by Iterator objects.
            m_mapStorage.Clear();
            for (int i = 0; i < GUTSAFEMAP_MAXKEY; i++)
            {
                m_bKeyUsed[i] = false;
                m_pIter[i] = 0;
            }
            //clean up when no keys at using
            m_TempKey = null;
        }

        //------------------------------------------------------------------------
        // public class Iterator
        //------------------------------------------------------------------------
        public class Iterator : IDisposable
        {
            /// <summary>
            /// Slot claimed in m_pSrc, or -1 when none is held.
            /// </summary>
            private int m_iKey;
            private GUtSafeMap<Index, Type> m_pSrc;

            public Iterator(GUtSafeMap<Index, Type> pSrc)
            {
                m_pSrc = pSrc;
                m_iKey = -1;
            }
            ~Iterator()
            {
                Dispose();
            }
            public void Dispose()
            {
                if (m_iKey != -1)
                {
                    m_pSrc.CloseGet(m_iKey);
                    m_iKey = -1;
                }
            }
            public bool GetCurrentIndex(ref Index idx)
            {
                return m_pSrc.GetCurrentIndex(ref idx, m_iKey);
            }
            public void Attach(GUtSafeMap<Index, Type> pSrc, bool bClearKey)
            {
                if (bClearKey && m_iKey != -1)
                {
                    m_pSrc.CloseGet(m_iKey);
                    m_iKey = -1;
                }
                m_pSrc = pSrc;
            }
            public void Detach()
            {
                if (m_iKey != -1)
                {
                    m_pSrc.CloseGet(m_iKey);
                    m_iKey = -1;
                }
                m_pSrc = null;
            }
            public Type GetFirst()
            {
                // A repeated GetFirst releases the old slot before claiming a new one, so one
                // Iterator never holds two.
                if (m_iKey != -1)
                {
                    m_pSrc.CloseGet(m_iKey);
                }
                if (m_pSrc != null)
                {
                    // GetFirst writes the claimed slot into m_iKey, or -1 when all four slots are
                    // busy.
                    return m_pSrc.GetFirst(ref m_iKey);
                }
                return default(Type);
            }
            public Type GetNext(bool bLoop)
            {
                Type ret = m_pSrc.GetNext(m_iKey, bLoop);
                // Once GetNext has released the slot at the end, forget it, so that Dispose or a
                // later GetFirst does not close a slot another cursor may since have claimed.
                if (m_iKey != -1 && !m_pSrc.m_bKeyUsed[m_iKey])
                {
                    m_iKey = -1;
                }
                return ret;
            }
            public Type Find(Index idx)
            {
                if (m_pSrc != null)
                {
                    return m_pSrc.Find(idx);
                }
                return default(Type);
            }
            public int Size()
            {
                if (m_pSrc != null)
                {
                    return m_pSrc.Size();
                }
                return 0;
            }
        }
    }
}
