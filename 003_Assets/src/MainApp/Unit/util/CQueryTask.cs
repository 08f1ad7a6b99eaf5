/*
 * Runs tree-shaped query tasks under a manager that ticks them. Each CQueryTaskBase registers
 * itself with its manager when constructed and may hang under a parent, while the manager keeps
 * every task by ID, a running set and a finished queue. RunTask calls _Process on each running
 * task, and _End finishes a task only once all its subtasks are past running, starting pending
 * ones on the way. A finished subtask leaves the running set and notifies its parent, whereas a
 * finished root is queued and deleted along with its whole subtree on the next RunTask.
 */
using System;
using System.Collections.Generic;

using GLib;


namespace Zalrivio.Server
{
    public class CQueryTaskBase
    {
        /// <summary>
        /// States are ordered; IsProcessed treats any value from ETS_RUNNING upward as started.
        /// </summary>
        public const int ETS_NONE = 0;
        public const int ETS_RUNNING = 1;
        public const int ETS_FINISHED = 2;
        public const int ETS_ERROR = 3;
        public const int ETS_TIMEOUT = 4;
        /// <summary>
        /// Cached result of _ProcesSubTask; AddSubTask resets it so that a newly added child is
        /// waited for.
        /// </summary>
        bool m_bAllTaskFinished = false;
        int m_iTaskState = ETS_NONE;
        /// <summary>
        /// ETS_NONE means no error; _Timeout stores the task state here, and IsError reads it.
        /// </summary>
        int m_iErrorState = ETS_NONE;
        int m_iTaskID;
        CQueryTaskBase m_pTaskParent;
        internal Dictionary<int, CQueryTaskBase> m_mapSubTask = new Dictionary<int, CQueryTaskBase>();
        long m_tStart;
        long m_tEnd;
        CQueryTaskManager m_pManager = null;
        /// <summary>
        /// The task takes its ID and joins the manager's map without starting, then links under the
        /// parent if one is given.
        /// </summary>
        public CQueryTaskBase(CQueryTaskManager pManager, CQueryTaskBase pTaskParent)
        {
            m_pManager = pManager;
            m_iTaskID = pManager.NextTaskID();
            pManager.AddTask(this, false); // auto add to manager.

            if (pTaskParent != null)
                pTaskParent.AddSubTask(this);
        }

        public virtual string TaskName()
        {
            return string.Empty;
        }

        public int TaskID()
        {
            return m_iTaskID;
        }

        public virtual void OnStart()
        {
        }
        public virtual void OnProcess(float fTimePass)
        {
        }
        public virtual void OnEnd()
        {
        }
        public virtual void OnError()
        {
        }

        /// <summary>
        /// Goes through the manager's TaskStart, which calls _Start.
        /// </summary>
        public virtual void Start()
        {
            if (m_pManager != null)
                m_pManager.TaskStart(this);
        }

        public CQueryTaskBase SubTask(int iTaskID)
        {
            CQueryTaskBase pSubTask = null;
            m_mapSubTask.TryGetValue(iTaskID, out pSubTask);
            return pSubTask;
        }

        /// <summary>
        /// Re-parents the child, removing it from its old parent's map first; Dictionary.Add throws
        /// if this parent already holds the same task ID.
        /// </summary>
        public void AddSubTask(CQueryTaskBase pTaskSub)
        {
            if (null == pTaskSub)
                return;
            if (pTaskSub.m_pTaskParent != null)
                pTaskSub.m_pTaskParent.m_mapSubTask.Remove(pTaskSub.m_iTaskID);
            pTaskSub.m_pTaskParent = this;
            m_mapSubTask.Add(pTaskSub.m_iTaskID, pTaskSub);
            m_bAllTaskFinished = false;
        }

        public void TaskState(int eState)
        {
            m_iTaskState = eState;
        }

        public bool IsProcessed()
        {
            return m_iTaskState >= ETS_RUNNING;
        }

        /// <summary>
        /// get task time in seconds.
        /// </summary>
        public float TaskTime()
        {
            // Seconds from tick counts divided by 1000; example: start 2000, end 3500 gives 1.5. A
            // task that has not started, or any state other than running or finished, gives -1.
            float dTimeSeconds = -1;
            switch (m_iTaskState)
            {
                case ETS_NONE:
                    dTimeSeconds = -1;
                    break;
                case ETS_RUNNING:
                    dTimeSeconds = (float)(GUtTime.GetTimeTickCount() - m_tStart) / 1000.0f;
                    break;
                case ETS_FINISHED:
                    dTimeSeconds = (float)(m_tEnd - m_tStart) / 1000.0f;
                    break;
            }
            return dTimeSeconds;
        }

        public void ResetStartTime()
        {
            // Moving the start forward also postpones the timeout check in _Process, which
            // measures from m_tStart.
            m_tStart = GUtTime.GetTimeTickCount();
        }

        public bool IsError()
        {
            return !(ETS_NONE == m_iErrorState);
        }


        #region internal
        internal void _Start()
        {
            // Starting is ignored while running or after finishing; otherwise the task enters the
            // manager's running set, and OnStart runs after the state and start time are set.
            if (ETS_RUNNING == m_iTaskState)
                return;
            if (ETS_FINISHED == m_iTaskState)
                return;
            m_iTaskState = ETS_RUNNING;
            m_tStart = GUtTime.GetTimeTickCount();
            m_pManager._TaskStart(this);
            OnStart();
        }
        internal void _Process(float fTimePass, long tNow)
        {
            // A task processed before it started is started first; OnProcess then runs on every
            // tick.
            if (ETS_RUNNING != m_iTaskState)
                _Start();
            OnProcess(fTimePass);
            // Elapsed whole seconds, by integer division, are compared with the manager's timeout.
            // Example with timeout 5: 5999 ms gives 5, no timeout; 6000 ms gives 6, timeout. With
            // the default of 0, any task running a full second times out.
            if ((m_tStart != 0) && (((tNow - m_tStart) / 1000) > m_pManager.Timeout()))
                _Timeout();
        }



        internal void _End()
        {
            if (ETS_FINISHED == m_iTaskState)
                return;
            if (ETS_NONE == m_iTaskState)
                _Start();//流程未啟動，先啟動再結束。

            // Example with no subtasks: the first _End finds the flag false, _ProcesSubTask
            // returns true on the empty map, and the recursive _End then finishes the task.
            if (m_bAllTaskFinished)
            {
                m_iTaskState = ETS_FINISHED;
                OnEnd();
                m_tEnd = GUtTime.GetTimeTickCount();
                // A subtask leaves the running set and lets its parent check again; a root goes to
                // the finished queue for RunTask to delete.
                if (m_pTaskParent != null) //大家不再掛在 pManager上面，改在上層Task上面。
                {
                    m_pManager._TaskStop(this);
                    m_pTaskParent._SubTaskFinished(this);
                }
                else
                    m_pManager._TaskFinished(this); // Parent Task move to Finished queue.
            }
            else
            {
                // Otherwise the call returns, and the task ends later when its last subtask's
                // finish reaches _SubTaskFinished.
                if (_ProcesSubTask())
                    _End();
            }
        }

        private void _Error()
        {
            int iTemp = m_iTaskState;
            m_iErrorState = iTemp;
            OnError();
            _End();
        }

        private void _SubTaskFinished(CQueryTaskBase pSubTask)
        {
            // A parent that was never started is started, not ended, once its subtasks are done.
            bool bFirst = m_iTaskState == ETS_NONE;
            if (true == _ProcesSubTask())
            {
                if (bFirst)
                    _Start();
                else
                    _End();
            }
        }

        /// <summary>
        /// Starts every subtask still at ETS_NONE and reports finished only when no subtask is new
        /// or running, so errors and timeouts count as done. The values are copied to an array
        /// first so that changes OnStart makes to the map do not break the loop.
        /// </summary>
        private bool _ProcesSubTask()
        {
            if (m_bAllTaskFinished)
            {
                return true;
            }
            bool bFinished = true;
            CQueryTaskBase[] v = new CQueryTaskBase[m_mapSubTask.Count];
            m_mapSubTask.Values.CopyTo(v, 0);
            foreach (var it in v)
            {
                if (it.m_iTaskState == ETS_NONE)
                {
                    it._Start();
                    bFinished = false;
                }
                else if (it.m_iTaskState == ETS_RUNNING)
                {
                    bFinished = false;
                }
            }
            m_bAllTaskFinished = bFinished;
            return bFinished;
        }

        /// <summary>
        /// Copies the current state into the error state, so IsError turns true unless that state
        /// is ETS_NONE, then runs OnError and ends the task.
        /// </summary>
        private void _Timeout()
        {
            int iTemp = m_iTaskState;
            m_iErrorState = iTemp;
            OnError();
            _End();
        }
        #endregion
    }

    public class CQueryTaskManager
    {
        int m_iSecondsTimeout = 0;

        Dictionary<int, CQueryTaskBase> m_mapTasks = new Dictionary<int, CQueryTaskBase>();

        /// <summary>
        /// Used as a set with each task as both key and value, so _TaskStart's Add throws if a task
        /// is added twice.
        /// </summary>
        Dictionary<CQueryTaskBase, CQueryTaskBase> m_lstTaskRunning = new Dictionary<CQueryTaskBase, CQueryTaskBase>();  // 重複兩種容器，先用Dictionary模擬List Presort methed.
        /// <summary>
        /// Root tasks finished by _End, deleted in arrival order by RunTask.
        /// </summary>
        List<CQueryTaskBase> m_lstTaskFinninshed = new List<CQueryTaskBase>();// Task Queue 

        int m_iNextTaskID = 1; // left range.

        /// <summary>
        /// default constructor
        /// </summary>
        public CQueryTaskManager()
        {
        }

        /// <summary>
        /// run all task and remove finished.
        /// </summary>
        /// <param name="fTimePass">time since last run</param>
        /// <param name="bProcessTask">flag: true do process, false not.</param>
        public void RunTask(float fTimePass, bool bProcessTask)
        {
            if (bProcessTask)
            {
                long tNow = GUtTime.GetTimeTickCount();
                // Iterates a copy because _Process can add to or remove from the running set;
                // tasks started during the pass are processed on the next call.
                foreach (var it in new List<CQueryTaskBase>(m_lstTaskRunning.Keys))
                {
                    it._Process(fTimePass, tNow);
                }
            }

            // Drains the finished queue, removing each task and its subtree from the manager.
            while (m_lstTaskFinninshed.Count > 0)
            {
                CQueryTaskBase pFinished = m_lstTaskFinninshed[0];
                m_lstTaskFinninshed.RemoveAt(0);
                m_lstTaskRunning.Remove(pFinished);
                _SubTaskDelete(pFinished);
            }
        }

        /// <summary>
        /// get the next free task id
        /// </summary>
        /// <returns>the next unused task id</returns>
        public int NextTaskID()
        {
            // Resets to 1 once the counter overflows to a negative value in an unchecked context,
            // so IDs stay positive; AddTask throws if a reused ID is still taken.
            if (m_iNextTaskID < 0)
            {
                m_iNextTaskID = 1;
            }
            return m_iNextTaskID++;
        }

        /// <summary>
        /// find the task by TaskID
        /// </summary>
        /// <param name="iTaskID">TaskID</param>
        public CQueryTaskBase FindTask(int iTaskID)
        {
            CQueryTaskBase pTask = null;
            if (false == m_mapTasks.TryGetValue(iTaskID, out pTask))
                return null;
            return pTask;
        }

        /// <summary>
        /// add a task to map.
        /// </summary>
        /// <param name="pTask">task to be added</param>
        /// <param name="bStart">immediate start</param>
        public void AddTask(CQueryTaskBase pTask, bool bStart)
        {
            // Dictionary.Add throws on a duplicate task ID.
            m_mapTasks.Add(pTask.TaskID(), pTask);
            if (bStart)
            {
                TaskStart(pTask);
            }
        }

        /// <summary>
        /// remove and delete a task and its subtask, if any.
        /// </summary>
        /// <param name="iTaskID">TaskID</param>
        public void RemoveTask(int iTaskID)
        {
            CQueryTaskBase pTask = null;
            if (false == m_mapTasks.TryGetValue(iTaskID, out pTask))
                return;
            // The queue is copied before the search, and only the first match is removed.
            var array = m_lstTaskFinninshed.ToArray();//修改方式
            foreach (var it in array)
            {
                if (it == pTask)
                {
                    m_lstTaskFinninshed.Remove(it);
                    break;
                }
            }

            m_lstTaskRunning.Remove(pTask);
            _SubTaskDelete(pTask);
        }

        /// <summary>
        /// start the task.
        /// </summary>
        /// <param name="pTask">task to start.</param>
        public void TaskStart(CQueryTaskBase pTask)
        {
            pTask._Start();
        }

        /// <summary>
        /// setup end task
        /// </summary>
        /// <param name="pTask">task to end</param>
        public void TaskEnd(CQueryTaskBase pTask)
        {
            pTask._End();
        }

        /// <summary>
        /// get timeout
        /// </summary>
        /// <returns>timeout in seconds</returns>
        public int Timeout()
        {
            return m_iSecondsTimeout;
        }

        /// <summary>
        /// set timeout
        /// </summary>
        /// <param name="iSeconds">timeout in seconds</param>
        public void Timeout(int iSeconds)
        {
            m_iSecondsTimeout = iSeconds;
        }

        #region internal

        internal void _TaskStart(CQueryTaskBase pTask)
        {
            m_lstTaskRunning.Add(pTask, pTask);
        }

        internal void _TaskStop(CQueryTaskBase pTask)
        {
            m_lstTaskRunning.Remove(pTask);
        }

        internal void _TaskFinished(CQueryTaskBase pTask)
        {
            m_lstTaskRunning.Remove(pTask);
            m_lstTaskFinninshed.Add(pTask);
        }

        internal void _SubTaskDelete(CQueryTaskBase pTask)
        {
            // Walks the subtree breadth-first collecting every descendant, then removes each one
            // from the running set and the task map before removing the task itself.
            if (pTask.m_mapSubTask.Count > 0)
            {
                List<CQueryTaskBase> lstDel = new List<CQueryTaskBase>();
                List<CQueryTaskBase> lstPending = new List<CQueryTaskBase>();
                CQueryTaskBase pQuery = pTask;
                while (pQuery != null)
                {
                    foreach (var it in pQuery.m_mapSubTask.Values)
                    {
                        lstDel.Add(it);
                        lstPending.Add(it);
                    }

                    if (lstPending.Count > 0)
                    {
                        pQuery = lstPending[0];
                        lstPending.RemoveAt(0);
                    }
                    else
                        pQuery = null;

                }
                foreach (var it in lstDel)
                {
                    CQueryTaskBase pTaskFindIt = it;
                    m_lstTaskRunning.Remove(pTaskFindIt);
                    m_mapTasks.Remove(pTaskFindIt.TaskID());
                }
            }
            m_mapTasks.Remove(pTask.TaskID());
            pTask = null;
        }
        #endregion
    }
}
