/*
 * Drives a fixed-rate main loop and dispatches up to eight timer slots from it. Run paces itself
 * against a GUtTimer: it sleeps away any time left in the current slice or, when late, moves the
 * schedule several slices ahead at once. It then calls OnRunLoop and lets every created
 * GUtRunTimer decide whether to fire through AllTimerRunOnce. At the end of each control interval
 * (5 s by default) it recomputes the frame rate and the share of time not spent sleeping,
 * optionally prints the timers' rates, and rebases its schedule onto the restarted clock. The loop
 * stops once Quit(bool, object) sets the flag, which OnQuit may veto, and GUtRunFunc runs the same
 * pacing with delegates.
 */
using System;

namespace GLib
{
    //------------------------------------------------------------------------
    // public class GUtRun
    //------------------------------------------------------------------------
    public class GUtRun : IDisposable
    {
        //------------------------------------------------------------------------
        // public:
        public delegate void FnGUtRunTimerCallback(int iTimerID, int iSkipFrame, float fTimePass);
        //不为空并且返回true时才退出程序
        public delegate bool FnQuit(object obj);
        /// <summary>
        /// Optional veto read by Quit(bool, object): when set, a quit request takes effect only if
        /// it returns true.
        /// </summary>
        public FnQuit OnQuit;
        /// <summary>
        /// Fixed length of m_paTimer, so timer IDs run from 0 to 7.
        /// </summary>
        public const int GUT_RUN_MAXTIMERS                  = 8;     // timer的数量
        public const float GUTRUN_DEFAULT_RUNLOOP_RPS       = 60;    // Run的默认帧率。
        /// <summary>
        /// Seconds between statistics refreshes in Run; SetDumpRPSInterval changes it.
        /// </summary>
        public const float GUTRUN_TIMER_CONTROL_INTERVAL    = 5f;    // 统计当前每个实例定时器的频率的间隔时间。

        //------------------------------------------------------------------------
        // public:
        public GUtRun()
        {
            m_pTimerControl         = null;
            m_fMaxRPS               = GUTRUN_DEFAULT_RUNLOOP_RPS;
            m_fIntervalPerRun       = 1f / GUTRUN_DEFAULT_RUNLOOP_RPS;
            m_iRuns                 = 0;
            m_fRPS                  = 0;
            m_nStartTime            = 0;
            m_bDumpRPSInfo          = true;
            m_bQuit                 = false;
            m_bAutoDelDetector      = false;
            m_fTimerControlInterval = GUTRUN_TIMER_CONTROL_INTERVAL;
            m_fAverageTimeUsedPerSec = 0;

            // Slots start null and are created on demand by BindTimer or AdjustTimer.
            m_paTimer = new GUtRunTimer[GUT_RUN_MAXTIMERS];
        }
        public bool Quit()
        {
            return m_bQuit;
        }
        public void DumpRPSInfo(bool bDump)
        {
            m_bDumpRPSInfo = bDump;
        }
        public bool DumpRPSInfo()
        {
            return m_bDumpRPSInfo;
        }
        public void MaxRPS(float fRPS)
        {
            m_fMaxRPS = fRPS;
        }
        public float MaxRPS()
        {
            return m_fMaxRPS;
        }

        #region timer
        public float CurRPS()
        {
            return m_fRPS;
        }

        /// <summary>
        /// 每一秒内CPU真正使用的时间 + idle的时间=每一秒内的总时间
        /// </summary>
        public float CurAverageTimeUsedPerSec()
        { return m_fAverageTimeUsedPerSec; }

        public long StartTime()
        {
            return m_nStartTime;
        }

        /// <summary>
        /// Returns null for a slot that was never created; an index outside 0..7 throws.
        /// </summary>
        public GUtRunTimer GetRunTimer(int iIdx)
        {
            return m_paTimer[iIdx];
        }

        /// <summary>
        /// Run 每帧调用一次，子类重载以处理每帧的逻辑。
        /// </summary>
        public virtual void OnRunLoop(int iFrame, float fTime) { }
        /// <summary>
        /// Called by a bound timer that has no callback delegate, with its ID, the number of
        /// intervals it covers and the time to simulate.
        /// </summary>
        public virtual void OnTimer(int iTimerID, int iSkip, float fTimePass) { }

        public float IntervalPerRun()
        {
            return m_fIntervalPerRun;
        }
        /// <summary>
        /// Run recomputes this from its fRPS argument on entry; a change made while Run loops
        /// alters the slice length from the next iteration.
        /// </summary>
        public void IntervalPerRun(float f)
        {
            m_fIntervalPerRun = f;
        }
        ~GUtRun()
        {
            Dispose();
        }

        /// <summary>
        /// Other slot methods must not be called after Dispose, because of them only UnBindTimer
        /// checks for the null array.
        /// </summary>
        public void Dispose()
        {
            m_pTimerControl = null;
            if (null == m_paTimer)
            {
                return;
            }
            for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
            {
                m_paTimer[i] = null;
            }
            m_paTimer = null;
        }

        /// <summary>
        /// Also updates the live control timer, so a running loop picks up the new interval at its
        /// next check.
        /// </summary>
        public void SetDumpRPSInterval(float fSeconds)
        {
            m_fTimerControlInterval = fSeconds;
            if (null != m_pTimerControl)
            {
                m_pTimerControl.Interval(fSeconds);
            }
        }
        /// <summary>
        /// An index of -1 applies to every created slot; any other index is used directly, so that
        /// slot must already exist.
        /// </summary>
        public void Enable(bool bEnable, int iIdx = -1)
        {
            if (-1 == iIdx)
            {
                for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
                {
                    if (null != m_paTimer[i])
                    {
                        m_paTimer[i].Enable(bEnable);
                    }
                }
            }
            else
            {
                m_paTimer[iIdx].Enable(bEnable);
            }
        }
        /// <summary>
        /// Same addressing as Enable; turning always-enable on also enables the timer, and a later
        /// Enable(false) cannot switch it off.
        /// </summary>
        public void AlwaysEnable(bool bAlwaysEnable, int iIdx = -1)
        {
            if (-1 == iIdx)
            {
                for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
                {
                    if (null != m_paTimer[i])
                    {
                        m_paTimer[i].AlwaysEnable(bAlwaysEnable);
                    }
                }
            }
            else
            {
                m_paTimer[iIdx].AlwaysEnable(bAlwaysEnable);
            }
        }

        /// <summary>
        /// 绑定第一个可用Timer为一个Service定时器
        /// 如果没有可用Timer, 则返回-1
        /// </summary>
        public int BindTimer(float fFPS, GUtRunTimer.FnTimerEvent fun, float fMaxTimePass = -1, bool bAlignedTimePass = true, bool bSearchFromHead=true)
        {
            float fInterval;
            // A non-positive rate makes the timer fire on every RunOnce, with no cap on the time
            // passed.
            if (fFPS <= 0)
            {
                fInterval = 0;
                fMaxTimePass = 0;
            }
            else
            {
                fInterval = 1 / fFPS;
                // A non-negative cap below one interval is raised to one interval, e.g. 30 FPS
                // with a 0.01 s cap becomes about 0.0333 s; a negative cap stays negative and
                // means no cap.
                if (fMaxTimePass >= 0 && fMaxTimePass < fInterval)
                {
                    fMaxTimePass = fInterval;
                }
            }

            // A head-first search returns the lowest free ID and a tail-first search the highest.
            if (bSearchFromHead)
            {
                for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
                {
                    // A missing slot is created and is then unused, so the search stops at the
                    // first slot that is missing or unbound.
                    if (m_paTimer[i] == null)
                    {
                        m_paTimer[i] = new GUtRunTimer(this, i);
                    }
                    if (!m_paTimer[i].Used())
                    {
                        m_paTimer[i].Bind(fFPS, fun, fMaxTimePass, bAlignedTimePass);
                        return i;
                    }
                }
            }
            else
            {
                for (int i = GUT_RUN_MAXTIMERS - 1; i >= 0; i--)
                {
                    if (m_paTimer[i] == null)
                    {
                        m_paTimer[i] = new GUtRunTimer(this, i);
                    }
                    if (!m_paTimer[i].Used())
                    {
                        m_paTimer[i].Bind(fFPS, fun, fMaxTimePass, bAlignedTimePass);
                        return i;
                    }
                }
            }
            // All eight slots are bound.
            return -1;
        }

        //定时器ID必须先被绑定
        //绑定了返回true 否则返回false
        public bool AdjustTimer(int iTimerID, float fFPS, GUtRunTimer.FnTimerEvent fun, float fMaxTimePass = -1, bool bAlignedTimePass = true) {
            // Only IDs outside 0..7 return false. Any in-range ID is accepted: a missing slot is
            // created, an unused one is bound and a bound one is rebound, all returning true.
            if (iTimerID >= GUT_RUN_MAXTIMERS)
            {
                return false;
            }
            if (iTimerID < 0)
            {
                return false;
            }
            
            if (m_paTimer[iTimerID] == null)
            {
                m_paTimer[iTimerID] = new GUtRunTimer(this, iTimerID);
            }
            // Calls _Bind directly, skipping Bind's already-used warning; unlike BindTimer, the
            // cap is passed unadjusted, so a cap below one interval is kept.
            m_paTimer[iTimerID]._Bind(fFPS, fun, fMaxTimePass, bAlignedTimePass);
            return true;
        }

        public void UnBindTimer(int iID)
        {
            if (null == m_paTimer)
            {
                return;
            }
            // Out-of-range IDs and never-created slots are ignored; UnBind leaves the slot free
            // for BindTimer to reuse.
            if (iID < 0 || iID >= GUT_RUN_MAXTIMERS)
            {
                return;
            }
            if (null != m_paTimer[iID])
            {
                m_paTimer[iID].UnBind();
            }
        }


        /// <summary>
        /// 打印所有启用的Timer的RPS信息
        /// </summary>
        public void DumpAllTimerRPS()
        {
            // Lists only enabled timers, e.g. " tID:0 fps:59.8", and prints the string even when
            // it is empty.
            string sRPS = string.Empty;
            for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
            {
                if (m_paTimer[i] != null && m_paTimer[i].Enable())
                {
                    sRPS += string.Format(" tID:{0} fps:{1:###.###}", i, m_paTimer[i].CurrentRPS());
                }
            }
            GUtDebug.Print(sRPS);
        }

        /// <summary>
        /// Visits every created slot; each GUtRunTimer checks for itself whether it is bound,
        /// enabled and due.
        /// </summary>
        public void AllTimerRunOnce(bool bRunPlatformTasks)
        {
            for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
            {
                if (m_paTimer[i] != null)
                {
                    m_paTimer[i].RunOnce();
                }
            }
        }

        /// <summary>
        /// Run 此函数运行GUtRun仿真模型, 指定每秒运行次数fRPS，根据底层的实际情况，并不一定按照
        /// 期望的fRPS运行，然后运行每一个Timer的RunOnce运行每一个定时器。
        /// Run函数在每帧时间切片内都会检查是否Quit。
        /// </summary>
        /// <param name="fRPS"></param>
        /// <param name="bForceUseGeneralTimer"></param>
        /// <param name="bRunPlatformTasks"></param>
        public void Run(float fRPS, bool bForceUseGeneralTimer , bool bRunPlatformTasks)
        {
            m_nStartTime = GUtTime.GetTimeStamp();
            m_fMaxRPS = fRPS;
            // A non-positive rate gives a zero slice, so the loop never sleeps and runs as fast as
            // it can.
            if (m_fMaxRPS <= 0.0f) 
            {
                m_fIntervalPerRun = 0;
            }
            else
            {
                m_fIntervalPerRun = 1.0f / m_fMaxRPS; // 动态控制帧率，需与逻辑帧率联系起来。
            }

            // Schedule times are seconds on m_pTimerControl's clock; the first frame is due one
            // slice after the reset below.
            float fNextTimeStamp        = m_fIntervalPerRun;
            float fTotalTimeUsed        = 0f;
            float fIdleTime             = 0f;
            int iFrame                  = 0;
            int iSkipFrame              = 1;
            float fLastTimerControlTimeStamp = 0;

            float fMinIdleTime = 999f;
            int iIdleFrameOfMinIdleTime = 0;

            // Recreated on each Run with the current control interval; SetDumpRPSInterval reaches
            // it through this field.
            m_pTimerControl = new GUtTimer(m_fTimerControlInterval);
            m_pTimerControl.Reset(false);

            while (!m_bQuit)
            {
                //在当前时间片中的空闲时间
                fIdleTime = fNextTimeStamp - m_pTimerControl.Seconds();
                if (fIdleTime < fMinIdleTime)
                {
                    fMinIdleTime = fIdleTime;
                    iIdleFrameOfMinIdleTime = iFrame;
                }
                
                // When late, one extra slice is skipped per whole slice of lateness: at 60 RPS
                // (about 0.0167 s per slice) an idle time of -0.04 s gives 1 + (int)2.4 = 3, so
                // the next due time moves three slices ahead rather than queuing catch-up frames.
                iSkipFrame = 1;
                // // sleep until next time 时间切片后还存在有帧率配额
                if (fIdleTime > 0.001f)
                {
                    // The slept seconds build up in fTotalTimeUsed, which later gives the share of
                    // the window not spent sleeping.
                    GUtTimer.Sleep(fIdleTime);
                    fTotalTimeUsed += fIdleTime;
                    fLastTimerControlTimeStamp += fIdleTime;
                }
                // // time is async if previous state not dump PRS and have no control
                else if (m_fIntervalPerRun > 0.0f)
                {
                    // 时间切片后还存在有帧率配额（比如帧率30，最终达到32）的补偿计算
                    iSkipFrame += (int)(-fIdleTime / m_fIntervalPerRun);
                }

                //用当前时间片减去剩下的空闲时间等于应该下一个时间片的起始时间
                fNextTimeStamp += m_fIntervalPerRun * iSkipFrame;

                // OnRunLoop receives the frame count since the last statistics reset and the next
                // due time on the control clock, not the time elapsed.
                OnRunLoop(iFrame, fNextTimeStamp);
                AllTimerRunOnce(bRunPlatformTasks);
                iFrame ++;
                // do RPS statics
                float fTimerControlTimeElapsed = m_pTimerControl.Seconds();
                if (fTimerControlTimeElapsed > 0.1f)  // prevent m_fRPS become too large.
                {
                    // For example, 150 frames in 2.5 s gives a rate of 60.
                    m_fRPS = (float)iFrame / fTimerControlTimeElapsed;
                }
                // Once the control interval has passed, the window's statistics are finished and
                // the clock restarts.
                if (fTimerControlTimeElapsed >= m_pTimerControl.Interval())
                {
                    //每一秒内真正使用的时间和空闲时间的比率
                    if (0.0f == fTimerControlTimeElapsed)
                    { 
                        // Reachable only when the control interval is zero or negative; the tiny
                        // divisor avoids dividing by zero.
                        m_fAverageTimeUsedPerSec = 1 - fTotalTimeUsed / 0.00000001f; 
                    }
                    else
                    { 
                        // Share of the window not spent sleeping, e.g. 3 s slept in a 5 s window
                        // gives 1 - 3 / 5 = 0.4.
                        m_fAverageTimeUsedPerSec = 1 - fTotalTimeUsed / fTimerControlTimeElapsed;
                    }
                    

                    if (DumpRPSInfo())
                    {
                        DumpAllTimerRPS();
                    }
                    // Restarting the clock and subtracting the elapsed window from fNextTimeStamp
                    // keeps the next due time the same distance from now, so the schedule
                    // continues without a jump.
                    m_pTimerControl.Reset(false);
                    fNextTimeStamp -= fTimerControlTimeElapsed;
                    iFrame = 0;

                    fLastTimerControlTimeStamp = 0;
                    fTotalTimeUsed = 0;
                    fIdleTime = 0f;
                    fMinIdleTime = 999f;
                    iIdleFrameOfMinIdleTime = 0;
                }
            }//end while (!m_bQuit)
        }

        /// <summary>
        /// Selects timers as DumpAllTimerRPS does but returns the text through sStr, each entry
        /// like "tID:0 fps:059.80, " with a trailing separator.
        /// </summary>
        public void DumpAllTimerRPSToString(ref string sStr)
        {

            sStr = string.Empty;
            for (int i = 0; i < GUT_RUN_MAXTIMERS; i++)
            {
                if (m_paTimer[i] != null && m_paTimer[i].Enable())
                {
                    sStr += ("tID:");
                    sStr += (i);
                    sStr += (" fps:");
                    sStr += string.Format("{0:000.00}", m_paTimer[i].CurrentRPS());
                    sStr += (", ");
                }
            }
        }

        /// <summary>
        /// With OnQuit set, Quit(true) quits only if OnQuit returns true. A veto or Quit(false)
        /// clears any earlier request, and Quit(false) does not call OnQuit. Without OnQuit the
        /// flag is copied as given.
        /// </summary>
        public void Quit(bool bQuit, object obj)
        {
            //OnQuit为空或者返回true时退出
            if (null != OnQuit)
            {
                if (bQuit && OnQuit(obj))
                {
                    m_bQuit = bQuit;
                }
                else
                {
                    m_bQuit = false;
                }
            }
            else
            {
                m_bQuit = bQuit;
            }
        }

        //------------------------------------------------------------------------
        // private:

        #region private
        private GUtRunTimer[] m_paTimer;
        private GUtTimer      m_pTimerControl; // control the timer dump rps func.
        private float m_fMaxRPS;          // Run
        private float m_fIntervalPerRun;  // Run
        private float m_fRPS;             // Run
        private float m_fAverageTimeUsedPerSec; // Run
        private int m_iRuns;                // Run
        private long m_nStartTime;          // Run
        private float m_fTimerControlInterval; // Run
        private bool m_bDumpRPSInfo;        // Run
        private bool m_bQuit;               // Run
        private bool m_bAutoDelDetector;    // Run
        #endregion

        #endregion
    }

    #region class GUtRunFunc
    public static class GUtRunFunc
    {
        public delegate void FnRun(int iSkip, float fTimePass);
        public delegate bool FnQuit();
        /// <summary>
        /// Uses the same pacing as GUtRun.Run, but asks fnQuit before every frame, including the
        /// first, and calls fnRun with the skip count and the nominal slice length rather than a
        /// measured time. The statistics window uses the fixed 5 s interval.
        /// </summary>
        public static void RunFunc(float fRPS, FnRun fnRun, FnQuit fnQuit, bool bPeekMsg)
        {
            float fMaxRPS = fRPS;
            float fIntervalPerRunFrame;
            if (fMaxRPS <= 0.0f)
            {
                fIntervalPerRunFrame = 0;
            }
            else
            {
                fIntervalPerRunFrame = 1.0f / fMaxRPS;
            }
            float fNextTimeStamp = fIntervalPerRunFrame;
            float fTotalTimeUsed = 0f;
            float fIdleTime = 0f;
            float fLastTimerControlTimeStamp = 0;
            int iFrame = 0;
            int iSkipFrame = 1;
            float fMinIdleTime = 999f;
            int iIdleFrameOfMinIdleTime = 0;

            float fAverageTimeUsedPerSec = 0f;

            //作为输出RPS信息的定时器
            GUtTimer pTimerTota = new GUtTimer(GUtRun.GUTRUN_TIMER_CONTROL_INTERVAL);

            pTimerTota.Reset(false);
            while (!fnQuit())
            {
                //在当前时间片中的空闲时间
                fIdleTime = fNextTimeStamp - pTimerTota.Seconds();
                if (fIdleTime < fMinIdleTime)
                {
                    fMinIdleTime = fIdleTime;
                    iIdleFrameOfMinIdleTime = iFrame;
                }

                iSkipFrame = 1;
                // // sleep until next time 时间切片后还存在有帧率配额
                if (fIdleTime > 0.001f)
                {
                    GUtTimer.Sleep(fIdleTime);
                    fTotalTimeUsed += fIdleTime;//统计真正空闲时间
                    fLastTimerControlTimeStamp += fIdleTime;//统计一秒下来真正空闲时间，用于计算做出准确的每秒运行配额补偿
                }
                // // time is async if previous state not dump PRS and have no control
                else if (fIntervalPerRunFrame > 0.0f)
                {
                    // 时间切片后还存在有帧率配额（比如帧率30，最终达到32）的补偿计算
                    iSkipFrame += (int)(-fIdleTime / fIntervalPerRunFrame);
                }

                //用当前时间片减去剩下的空闲时间等于应该下一个时间片的起始时间
                fNextTimeStamp += fIntervalPerRunFrame * iSkipFrame;

                //在此处调用了实际make的程序，fIntervalPerRunFrame是当前的时间片；
                //iSkipFrame比较有意思，应该是指真正跳了多少帧
                fnRun(iSkipFrame, fIntervalPerRunFrame);
                iFrame++;

                //计算真实RPS
                float fTimerControlTimeElapsed = pTimerTota.Seconds();
                if (fTimerControlTimeElapsed > 0.1f)  // prevent m_fRPS become too large.
                {
                    fRPS = (float)iFrame / fTimerControlTimeElapsed;
                }
                //每秒进行的计算
                if (fTimerControlTimeElapsed >= pTimerTota.Interval())
                {
                    //每一秒内真正使用的时间和空闲时间的比率
                    if (0.0f == fTimerControlTimeElapsed)
                    {
                        fAverageTimeUsedPerSec = 1 - fTotalTimeUsed / 0.00000001f;
                    }
                    else
                    {
                        fAverageTimeUsedPerSec = 1 - fTotalTimeUsed / fTimerControlTimeElapsed;
                    }

                    //重置控制定时器，以取得更精确的执行的RPS
                    pTimerTota.Reset(false);
                    // Rebases the next due time onto the restarted timer, e.g. a frame due at 5.01
                    // s in a window closed at 5.0 s is now due at 0.01 s.
                    fNextTimeStamp -= fTimerControlTimeElapsed;//rps 增减砝码计算
                    iFrame = 0;

                    fLastTimerControlTimeStamp = 0;
                    fTotalTimeUsed = 0;
                    fIdleTime = 0f;
                    fMinIdleTime = 999f;
                    iIdleFrameOfMinIdleTime = 0;
                }
            }//end while (!m_bQuit)
            pTimerTota = null;
        }
    }
    #endregion class GUtRunFunc
}
