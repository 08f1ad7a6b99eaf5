/*
 * Runs one node of the P2P network. An app owns a GUtRun loop, a message factory and handler,
 * systems keyed by system ID, stub managers keyed by stub type, and optional child apps. The
 * constructor binds OnTimer at 30 RPS and registers the big-message block system. Initialize must
 * then be called once to start system initialization. Each app timer tick runs _PreRunOnce
 * (transport layer for a root app, stub managers, pending initialization, block system), then
 * RunOnce and _PostRunOnce, then the child apps' timers. Incoming messages reach HandleMsg, which
 * routes them by message type to the app handler, the matching system, or the parent message
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GLib
{
    namespace Network
    {
        // Every process which want to join the P2P network must create a GDsApp
        // instance. The GDsApp instance manages several GDsSystems. Every
        // application may have different set of GDsSystems.
        //
        //   Example: GDsNodeApp can run without GDxPlayerSystem, GDxNavigateSystem...
        //            GDsPlayerApp can run without GDxWorldSystem...
        //
        public class GDsApp : IDisposable
        {
            /// <summary>
            /// Registered systems keyed by SystemID(). The same ID is the message type that
            /// SendMsgToSystems routes on, and the key of the system's sub-handler in m_MsgHandler.
            /// </summary>
            private Dictionary<int, GDsSystem> m_mapSystems;
            /// <summary>
            /// Stub managers keyed by StubType(). RegisterStubManager expects the type to be in
            /// 1..255.
            /// </summary>
            private Dictionary<int, GDsStubManager> m_mapStubManagers;
            private string m_StoredAppName;
            /// <summary>
            /// Timer ID of OnTimer in m_Run. It is -1 until SetSysLoopRPS first binds it, which the
            /// constructor does.
            /// </summary>
            private int m_iAppTimerID;
            /// <summary>
            /// Counts the registered systems whose InitializeLoop has returned true. All-go is
            /// declared only when this equals m_mapSystems.Count, so UnRegisterSystem lowers it
            /// when an initialized system leaves.
            /// </summary>
            private int m_iInitializedSystemsCount;
            /// <summary>
            /// Set by Initialize. Until then _PreRunOnce makes no attempt to initialize systems.
            /// </summary>
            private bool m_bStartInitSystems;
            private bool m_bAllSystemGo;
            /// <summary>
            /// Timestamp of the last slow-initialization report. _InitializeSystems prints again
            /// only when GUtTime.GetTimeStamp() has moved more than 5 past it.
            /// </summary>
            private long m_tSystemInitWarning;
            private GDsSerializableFactory _m_MsgFactory;
            /// <summary>
            /// Child apps. Their timers run after this app's own frame work, and their parent links
            /// are cleared on dispose.
            /// </summary>
            private List<GDsApp> m_vectorApps;
            private GDsBlockSystem m_pBlockSystem;
            /// <summary>
            /// Measures time since its last reset, which happens at the end of each _PreRunOnce and
            /// in Initialize. Its Seconds() replaces the fTimePass handed to _PreRunOnce.
            /// </summary>
            private GUtTimer m_pappTimeCount;
            private GDsApp m_ParentApp;
            private GDsMsgHandler m_MsgHandler;
            private GUtRun m_Run;
            private bool m_bDisposed;

            // Serial number appended to the name of every big message sent
            private static int sm_BlockSendiSerial = 0;

            // ------------------------------------------------
            // Public methods, for @override or ex-builder only
            // ------------------------------------------------
            public GDsApp()
            {
                _ConstructorObj();
            }

            /// <summary>
            /// Registers with the parent before _ConstructorObj runs. The parent link set by
            /// RegisterApp survives because _ConstructorObj never touches m_ParentApp.
            /// </summary>
            public GDsApp(GDsApp pParentApp)
            {
                if (pParentApp != null)
                    pParentApp.RegisterApp(this);
                _ConstructorObj();
            }
            
            // Return application name, Default = "GDsApp".
            //
            // Note: Call this function after Register App to GDsTransportLayer
            public virtual string AppName() { return "GDsApp"; }

            public int GetSysLoopTimerID() { return m_iAppTimerID; }

            // Insert more Factory entry to this app for sender and receiver
            public GDsSerializableFactory GetMsgFactory() { return _m_MsgFactory; }

            // Get the system map with key = int(first 7-bit of the 16bit serial number),
            // so key will be 0~127. Every subclass of GDsSystem should define it's own 
            // system id.
            public Dictionary<int, GDsSystem> GetSystemMap() { return m_mapSystems; }

            // Return the count of the child apps registered to this app.
            public int NumRegisteredApp() { return m_vectorApps.Count; }

            // Find a GDsStub with specified stub type and stub id
            public GDsStub FindRunningStub(GDsStubTypeID stubTypeID)
            {
                return FindRunningStub(stubTypeID.GetStubType(), stubTypeID.GetStubID());
            }

            // Return the map which has pairs of <stub type, stub manager>
            public Dictionary<int, GDsStubManager> GetStubManagerMap() { return m_mapStubManagers; }

            // Callback function when all systems are go!
            public virtual void OnAllSystemsGo() { }

            // Override this function for per-frame work
            // @param: iSkip = 0 represent game timer is calling this RunOnce() in average
            //         iSkip > 0 represent game timer is calling this function with iSkip passes
            //                   missing...
            // 
            // @param: fTimePass is the seconds from last RunOnce..()
            // 
            public virtual void RunOnce(int iSkip, float fTimePass)
            {
            }

            // Return if all systems are really initialized
            public bool IsAllSystemInitialize() { return m_bAllSystemGo; }

            // Return the pointer to GDsBlockSystem for extra works
            public GDsBlockSystem GetBlockSystem() { return m_pBlockSystem; }

            public virtual string GDsClassInfo() { return "GDsApp"; }
            /// <summary>
            /// With bDisposeThis true, the teardown in _Dispose runs once. Later calls and the
            /// finalizer's Dispose(false) only set m_bDisposed, so nothing is unlinked when only
            /// the finalizer runs.
            /// </summary>
            public virtual void Dispose(bool bDisposeThis)
            {
                if (!m_bDisposed && bDisposeThis == true)
                {
                    _Dispose();
                }
                m_bDisposed = true;
            }

            /// <summary>
            /// Unbinds the app timer and unlinks this app from its parent, children, systems and
            /// stub managers, then logs the end time and drops its references. The systems,
            /// managers and children are only unlinked, not disposed.
            /// </summary>
            private void _Dispose()
            {
                m_pBlockSystem = null;

                if (m_Run != null)
                {
                    // 拆解 Mono Timer(游戏引擎必需此 Run back批次检查)
                    m_Run.UnBindTimer(m_iAppTimerID);
                    m_Run = null;
                }

                // 我是 Child, 所以解除本身和 Parent 的关系
                if (GetParentApp() != null)
                    GetParentApp().UnRegisterApp(this);

                // 解除我的 Childs 跟我之间关联
                for (int iLoop = 0; iLoop < m_vectorApps.Count; iLoop++)
                {
                    // Only the child's back-link is cleared. m_vectorApps itself is set to null
                    // further down.
                    m_vectorApps[iLoop]._SetParentApp(null);
                }

                foreach (var pSystem in m_mapSystems.Values)
                {
                    pSystem._SetParentApp(null);
                }
                foreach (var pStubManager in m_mapStubManagers.Values)
                {
                    pStubManager._SetParentApp(null);
                }

                string ClockTorage = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
                GUtDebug.Print("-----------------------------------------------------------------------------");
                GUtDebug.Print(string.Format(" APP: {0} ended at {1}", m_StoredAppName, ClockTorage));
                GUtDebug.Print("-----------------------------------------------------------------------------");

                // From here the maps, run loop, handler and factory are null, so any method that
                // uses them throws NullReferenceException on a disposed app.
                m_pappTimeCount = null;
                m_mapSystems = null;
                m_mapStubManagers = null;
                m_Run = null;
                m_vectorApps = null;
                m_MsgHandler = null;
                _m_MsgFactory = null;
                m_pBlockSystem = null;

                m_pappTimeCount = null;
                m_StoredAppName = string.Empty;
            }

            public void Dispose()
            {
                Dispose(true);
            }
            

            // Bind App self to the GDsTransportLayer
            public int BindTimer(float fRPS, GUtRunTimer.FnTimerEvent fn, 
                float fMaxTimePass, bool bAlignedTimePass)
            {
                // Binds fn, or OnTimer when fn is null, on this app's GUtRun at fRPS. It returns
                // the timer ID that GUtRun.BindTimer gives.
                int iResult = -1;

                if(fn == null)
                {
                    fn = OnTimer;
                    iResult = m_Run.BindTimer(fRPS, fn, -1, false, false);
                }
                else
                {
                    iResult = m_Run.BindTimer(fRPS, fn, -1, false, false);
                }

                return iResult;
            }

            // Change the system loop frequency(how many RunOnce() will happen per sec)
            public void SetSysLoopRPS(float fAppSysLoopRPS)
            {
                // The first call, made from the constructor, binds OnTimer and stores its ID.
                // Later calls re-time that same timer through AdjustTimer instead of binding a
                // second one.
                if (m_iAppTimerID == -1)
                {
                    GUtRunTimer.FnTimerEvent fn = OnTimer;
                    m_iAppTimerID = m_Run.BindTimer(fAppSysLoopRPS, fn, -1, false, false);
                }
                else
                {
                    GUtRunTimer.FnTimerEvent fn = OnTimer;
                    m_Run.AdjustTimer(m_iAppTimerID, fAppSysLoopRPS, fn, -1, false);
                }

                // Change the network speed
                GDsTransportLayer pTpLayer = GDsTransportLayer.Instance;
                // The value is a period in seconds: 30 RPS gives 1/30 ≈ 0.033 s. The transport
                // layer interval is only ever lowered to it, never raised, so a slower loop such
                // as 10 RPS (0.1 s) leaves a shorter interval untouched. An RPS of 0 yields
                // positive infinity, which lowers nothing.
                float fNetRPS = 1.0f / fAppSysLoopRPS;
                if (pTpLayer.GetRunInterval() > fNetRPS)
                {
                    pTpLayer.SetRunInterval(fNetRPS);
                }
            }

            // Return the SetSysLoopRPS()'s last setting value.
            public float GetSysLoopRPS()
            {
                // Reads the current maximum RPS of the bound app timer rather than a stored copy.
                return m_Run.GetRunTimer(m_iAppTimerID).MaxRPS();
            }

            public void Quit()
            {
                // Only the run loop is told to quit. Dispose is still needed to unlink systems,
                // managers and apps.
                m_Run.Quit(true, null);
            }

            // Call this function only once to initialize the APP stuffs.
            public virtual bool Initialize()
            {
                // Call after the systems are registered. A first pass with bFirstTime true
                // initializes as many systems as dependencies allow, and _PreRunOnce retries the
                // rest each tick. Returns false when a dependency is missing or a system fails
                // outright.
                GUtDebug.Print("-----------------------------------------------------------------------------");
                GUtDebug.Print(string.Format(" APP: {0}, Run Loop in {1:.##} RPS, System Loop in {2:.##} RPS",
                    AppName(), m_Run.MaxRPS(), m_Run.GetRunTimer(m_iAppTimerID).MaxRPS()));
                GUtDebug.Print("-----------------------------------------------------------------------------");

                m_StoredAppName = AppName();
                m_bStartInitSystems = true;
                m_tSystemInitWarning = GUtTime.GetTimeStamp();
                bool bResult = _InitializeSystems(true, 0, 0.0f);

                // Resetting here makes the first tick's measured time start from the end of
                // initialization, not from construction.
                m_pappTimeCount.Reset(false);

                return bResult;
            }

            public void RegisterStubManager(GDsStubManager pManager)
            {
                // A type below 1 or above 255, or one already present, is only reported through
                // GUtDebug.Print, and execution continues. For a duplicate type, Dictionary.Add
                // below then throws ArgumentException.
                int iStubType = pManager.StubType();

                if (iStubType < 1)
                {
                    GUtDebug.Print("GDsApp::RegisterStubManager() Error !",
                        string.Format("Type({0}) of StubManager must greater than GDS_MIN_STUB_TYPE({1}) !!",
                        iStubType, 1));
                }
                if (iStubType > 255)
                {
                    GUtDebug.Print("GDsApp::RegisterStubManager() Error !",
                        string.Format("Type({0}) of StubManager must smaller than GDS_MAX_STUB_TYPE({1}) !!",
                        iStubType, 255));
                }

                GDsStubManager pOldManager = null;
                m_mapStubManagers.TryGetValue(iStubType, out pOldManager);
                if (pOldManager != null)
                {
                    GUtDebug.Print("GDsApp::RegisterStubManager() Error !", string.Format("Type({0}) of StubManager is duplicated !!", iStubType));
                }

                pManager._SetParentApp(this);
                pManager._SetRegisteredStubType(iStubType);
                m_mapStubManagers.Add(iStubType, pManager);

                // A manager that already has its own factory or handler keeps it. Otherwise it
                // shares the app's instances, so what it reads is decoded and dispatched through
                // the app.
                if (pManager.GetMsgFactory() == null)
                    pManager.SetMsgFactory(GetMsgFactory());
                if (pManager.GetMsgHandler() == null)
                    pManager.SetMsgHandler(m_MsgHandler, false);
            }

            public void DumpMsgTable()
            {
                _m_MsgFactory.Dump();
            }

            public GDsMsgHandler GetMsgHandler() { return m_MsgHandler; }

            public void UnRegisterStubManager(GDsStubManager pManager)
            {
                // Acts only on a manager that has some parent, not necessarily this app. It
                // removes the entry by the type stored at registration, which is captured before
                // that stored type is reset to 0.
                if (pManager.GetParentApp() != null)
                {
                    int iStubType = pManager._GetRegisteredStubType();
                    pManager._SetParentApp(null);
                    pManager._SetRegisteredStubType(0);
                    m_mapStubManagers.Remove(iStubType);
                }
            }

            // A system must be registered to app to achieve "is a" relationship
            public void RegisterSystem(GDsSystem pSystem)
            {
                int iSystemID = pSystem.SystemID();
                // SystemID() is the map key. A duplicate ID is reported, and Dictionary.Add then
                // throws ArgumentException.
                if (m_mapSystems.ContainsKey(iSystemID))
                {
                    GUtDebug.Print("GDsApp::RegisterSystem() Error !", "System ID duplicated !!");
                }

                pSystem._SetParentApp(this);
                pSystem._SetRegisteredSystemID(iSystemID);
                m_mapSystems.Add(iSystemID, pSystem);

                // 确认 All System go 没有被执行过，且新的 System 必须被 Initialize
                if (!pSystem.IsInitialized())
                {
                    m_bAllSystemGo = false;
                }

                // The system's handler becomes a sub-handler under its system ID. UnRegisterSystem
                // removes it by the same ID.
                m_MsgHandler.AddSubHandler(pSystem.SystemID(), pSystem.GetMsgHandler());
            }

            // 解除 system 和 App 之间的关系，但是不需要 delete，因为 system 是 app 的参考
            public void UnRegisterSystem(GDsSystem pSystem)
            {
                // Ignored unless the system has a parent. Factory entries are removed and the
                // parent cleared before the map removal. The initialized count drops for an
                // initialized system, so the all-go comparison with the map size stays balanced.
                if (pSystem.GetParentApp() != null)
                {
                    pSystem._UnRegisterMsgFacotryEntries();
                    pSystem._SetParentApp(null);

                    // 从 map 中删除一个 system
                    int iSystemID = pSystem._GetRegisteredSystemID();
                    m_mapSystems.Remove(iSystemID);
                    pSystem._SetRegisteredSystemID(0);
                    if (pSystem.IsInitialized())
                    {
                        m_iInitializedSystemsCount -= 1;
                    }
                    m_MsgHandler.RemoveSubHandler(pSystem.SystemID());
                }
            }

            /// <summary>
            /// Makes pApp a child of this app. Its timers then run from this app's AllTimerRunOnce
            /// and OnTimer, GetStubManager searches it, and it no longer drives the transport layer
            /// itself.
            /// </summary>
            public void RegisterApp(GDsApp pApp)
            {
                pApp._SetParentApp(this);
                m_vectorApps.Add(pApp);
            }

            public void UnRegisterApp(GDsApp pApp)
            {
                // List.Remove does nothing when pApp is not a child, but the parent link is
                // cleared either way.
                m_vectorApps.Remove(pApp);
                pApp._SetParentApp(null);
            }

            public virtual bool HandleMsg(GDsMsg pMsg, GDsStub pStub, bool bShowNoHandle)
            {
                bool bResult = false;

                // Message type 0 goes to the app's own handler only. Any other type is treated as
                // a system ID. The matching system tries first, and the parent of m_MsgHandler is
                // consulted only when that fails.
                int iSystemID = pMsg.GetMsgType();
                if (iSystemID == 0)
                {
                    bResult = m_MsgHandler.HandleMsg(pMsg, pStub);
                }
                else
                {
                    bResult = SendMsgToSystems(pMsg, pStub);

                    if (bResult == false)
                    {
                        GDsMsgHandler parentMsgHandler = m_MsgHandler.GetParentMsgHandler();
                        if (parentMsgHandler != null)
                            bResult = parentMsgHandler.HandleMsg(pMsg, pStub);
                    }
                }

                // The report names the system registered under the message type if there is one,
                // otherwise the app, and then dumps the message. pStub is dereferenced here, so
                // this path needs a non-null stub.
                if (bResult == false && bShowNoHandle)
                {
                    string sWhatApp;
                    
                    sWhatApp = AppName();

                    GDsSystem pSystem;
                    m_mapSystems.TryGetValue(iSystemID, out pSystem);
                    if (pSystem != null)
                        sWhatApp = pSystem.SystemName();

                    GUtDebug.Print("GDsApp::HandleMsg()",
                        string.Format("Message not handled !! {2} from {0} for {1}", pStub.StubName(), sWhatApp, pMsg.MsgName()));
                    pMsg.Dump();
                }

                return bResult;
            }

            // Process all Run(tasks) which under this GDsApp's GUtRun(Linux like event driven mechanism)
            // NOTE: If the Run's RPS = Inf, this function have to call Run::ForceRun() explicitly.
            public void AllTimerRunOnce(bool bRunPlatformTasks)
            {
                // Runs this app's timers first, then each child's AllTimerRunOnce, which recurses
                // down the tree.
                m_Run.AllTimerRunOnce(bRunPlatformTasks);
                _AllAppsTimerRunOnce(bRunPlatformTasks);
            }

            public void DumpAllTimerRPS()
            {
                // The app name and its timers print only when DumpRPSInfo returns true, but the
                // child apps are visited either way.
                if (m_Run.DumpRPSInfo())
                {
                    GUtDebug.Print(AppName());
                    m_Run.DumpAllTimerRPS();
                }

                _DumpAllAppTimerRPS();
            }

            // Run the embedded Run at least 1/fHZ sec, if Run is idle for a while !
            public void Run(float fRPS, bool bForceUseGeneralTimer, bool bRunPlatformTasks)
            {
                m_Run.Run(fRPS, bForceUseGeneralTimer, bRunPlatformTasks);
            }

            // Timer of App was called
            public virtual void OnTimer(int iTimerID, int iSkip, float fTimePass)
            {
                // Only the app's own system-loop timer drives a frame, and other IDs are ignored.
                // _PreRunOnce pumps the network and pending initialization before RunOnce, so the
                // override sees this tick's updates, and child apps run last.
                if (iTimerID != m_iAppTimerID)
                    return;

                // @override this function, but must keep return value as it is.
                _PreRunOnce(iSkip, fTimePass);
                RunOnce(iSkip, fTimePass);
                _PostRunOnce(iSkip, fTimePass);

                _AllAppsTimerRunOnce(false);
            }

            /// <summary>
            /// Calls InitializeLoop on each uninitialized system whose dependencies are all
            /// initialized. Returns false if a dependency ID is unregistered or a system fails with
            /// IsOneTimeInitialized false. Otherwise it returns true, even while systems are still
            /// pending. All-go is set only after a full pass initializes nothing new and the
            /// initialized count equals the map size.
            /// </summary>
            protected virtual bool _InitializeSystems(bool bFirstTime, int iSkip, float fTimePass)
            {
                // 無系统直接 Set
                if (m_mapSystems.Count == 0)
                {
                    m_bAllSystemGo = true;
                    GUtDebug.Print("GDsApp:", "All systems go...!");
                    OnAllSystemsGo();

                    return true;
                }

                // 统计这个张次实际初始化多少个 System
                int iInitialized = 0;

                // 检查所有还没 initialze 的成功的系统来 call initialize loop
                long nowTime = GUtTime.GetTimeStamp();
                bool bPrintout = false;
                // bPrintout covers this whole call. Each still-pending system is reported at most
                // once per call, and only when more than 5 timestamp units have passed since the
                // last report.
                if (nowTime - m_tSystemInitWarning > 5)
                {
                    m_tSystemInitWarning = GUtTime.GetTimeStamp();
                    bPrintout = true;
                }

                int iTotalChecked = 0;
                var enumSystems = m_mapSystems.GetEnumerator();
                while (enumSystems.MoveNext())
                {
                    iTotalChecked++;

                    GDsSystem pSystem = enumSystems.Current.Value;

                    if (pSystem.IsInitialized() == false)
                    {
                        // 检查相依是否全部 go...
                        // 获得相依 System 的 ID 列表
                        var vectorDependancyList = pSystem._GetSystemDependancyList();
                        var enumDplist = vectorDependancyList.GetEnumerator();
                        bool bAllStandbyOrInitialized = true;
                        while (enumDplist.MoveNext())
                        {
                            int iSystemID = enumDplist.Current;
                            GDsSystem pCheckSystem;
                            m_mapSystems.TryGetValue(iSystemID, out pCheckSystem);
                            if (pCheckSystem != null)
                            {
                                // 假如 Check 的系统还没进入
                                if (pCheckSystem.IsInitialized() == false)
                                {
                                    bAllStandbyOrInitialized = false;
                                    break;
                                }
                            }
                            else
                            {
                                // An unregistered dependency aborts the whole call with false.
                                // Systems later in the map are not checked this time.
                                GUtDebug.Print("GDsApp::_InitializeSystems() error !",
                                    string.Format("Can't find the dependent system(ID:{0}) for system(Name:{1}, ID:{2})!!",
                                    iSystemID, pSystem.SystemName(), pSystem.SystemID()));
                                return false;
                            }
                        }

                        bool bJustInitialized = false;
                        // 相依通过，此次循环开始初始化
                        if (bAllStandbyOrInitialized)
                        {
                            // True means the system finished on this call. A false result is fatal
                            // only when IsOneTimeInitialized is false; otherwise the system stays
                            // pending and is retried on a later pass or tick.
                            if (pSystem.InitializeLoop(iSkip, fTimePass) == true)
                            {
                                iInitialized++;
                                m_iInitializedSystemsCount += 1;
                                bJustInitialized = true;
                            }

                            // initialize 失败就表示这系统完全没 initialize， 因此
                            // 需要 return 回去，且以后的 systems 都不检查
                            else if (pSystem.IsOneTimeInitialized() == false)
                            {
                                GUtDebug.Print("GDsApp::_InitializeSystems() error !", string.Format("Init system(Name:{0}, ID:{1} fail !", pSystem.SystemName(), pSystem.SystemID()));
                                return false;
                            }
                        }
                        if (bJustInitialized == false && bPrintout == true)
                        {
                            // Converts the tick-count difference from m_tInitStartTime into
                            // seconds. For example, 7500 ticks apart prints 7.5.
                            float fElapsedSecond = (GUtTime.GetTimeTickCount() - pSystem.m_tInitStartTime) / 1000.0f;
                            GUtDebug.Print(string.Format("Init system(Name:{0}, ID:{1}) Initialize over{2} seconds", pSystem.SystemName(), pSystem.SystemID(), fElapsedSecond));
                        }
                    }

                    // Reached after the last system of a pass. Example: order A then B, with A
                    // depending on B. Pass 1 skips A and initializes B, so the loop restarts. Pass
                    // 2 initializes A and restarts again. Pass 3 initializes nothing, the count is
                    // 2 of 2, and all systems go. With bFirstTime false there is no restart: the
                    // loop ends and the next tick repeats the check.
                    if (iTotalChecked == m_mapSystems.Count)// 已经 check 完所有 systems 一次但还有不在状态的 Systems
                    {
                        // 没有任何 system 是第一次进入状态，就 disble 以后的回圈
                        if (iInitialized == 0)
                        {
                            if (m_iInitializedSystemsCount == m_mapSystems.Count)
                            {
                                m_bAllSystemGo = true;
                                GUtDebug.Print("GDsApp:", "All systems go...!");
                                OnAllSystemsGo();
                            }

                            return true;
                        }
                        else
                        {
                            // 有任何 system 进入相依关系，loop 重来一次
                            if (bFirstTime)
                            {
                                iTotalChecked = 0;
                                iInitialized = 0;
                                // A new enumerator starts again from the first entry. Restarts
                                // happen only while passes keep initializing something, so the
                                // loop ends once a pass finds nothing new.
                                enumSystems = m_mapSystems.GetEnumerator();
                            }

                            // 没有关系到的话，就等下一次 Run 再 loop 一次
                        }
                    }
                }

                return true;
            }

            // A Stub with a session layer connected to this app
            public virtual void OnConnected(GDsMsg pMsg, GDsStub pStub)
            {
                // 传递 message 给所有 system 知道
                var enumSystems = m_mapSystems.GetEnumerator();
                // Every registered system is told about the connection, in dictionary enumeration
                // order.
                while (enumSystems.MoveNext())
                {
                    enumSystems.Current.Value.OnConnected(pMsg, pStub);
                }                
            }

            // for debugging
            public virtual void OnDisconnectedResult(GDsStub pstub, int iReason)
            {
            }

            // A Stub with a session layer disconnected to this app
            public virtual void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
            {
                // The cast expects the disconnect message type this handler is registered for.
                // OnDisconnectedResult sees the reason before any system is notified.
                GDsMsgStubDisconnected pMessage = (GDsMsgStubDisconnected)pMsg;
                OnDisconnectedResult(pStub, pMessage.m_iReason);

                // 传递 message 给所有 system 知道
                var enumSystems = m_mapSystems.GetEnumerator();
                while (enumSystems.MoveNext())
                {
                    enumSystems.Current.Value.OnDisconnected(pMsg, pStub);
                }
            }

            public virtual void OnNetworkError(GDsMsg pMsg, GDsStub pStub)
            {
                GDsMsgNetErrorMsg pMessage = (GDsMsgNetErrorMsg)pMsg;
            }

            public virtual void OnRecvClock(GDsMsg pMsg, GDsStub pStub)
            {
            }

            // use GDsStub::MessageForward() or GDsStub::GetMessageForwardToSendTo()
            // or GDsStub::GetRealStub() instead
            private void _OnRecvMsgWrapEx(GDsMsg pMsg, GDsStub pStub)
            {
                // Only a wrapper without an assigned m_MsgTo is unwrapped. One with m_MsgTo
                // assigned is not processed here.
                var pMessage = (GDsMsgWrapEx)pMsg;

                bool bMalform = false;
                uint uiRevision = 0;
                if (pMessage.m_MsgTo.IsAssigned())
                {
                    // we do not need it in P2P network
                }
                else
                {
                    // Decodes the inner message with the app's factory, then rewinds the wrapper's
                    // stream to 0 so it can be read again. A malformed message is discarded. A
                    // good one is dispatched with bShowNoHandle false, so an unhandled one stays
                    // silent.
                    GDsMsg pOrgMsg = GDsMsg.UnSerialize(pMessage.GetRecvStream(), GetMsgFactory(), true, ref bMalform, ref uiRevision);
                    (pMessage.GetRecvStream()).Seek(0, false);

                    if (bMalform == false)
                    {
                        HandleMsg(pOrgMsg, pStub, false);
                    }
                    pOrgMsg = null;
                }
            }

            // use GDsStub::MessageForward() or GDsStub::GetMessageForwardToSendTo()
            // or GDsStub::GetRealStub() instead
            private void _OnRecvMsgWrap(GDsMsg pMsg, GDsStub pStub)
            {
                // Same unwrapping as _OnRecvMsgWrapEx, without the m_MsgTo check.
                var pMessage = (GDsMsgWrap)pMsg;
                
                bool bMalform = false;
                uint uiRevision = 0;
                GDsMsg pOrgMsg = GDsMsg.UnSerialize(pMessage.GetRecvStream(), GetMsgFactory(), true, ref bMalform, ref uiRevision);
                (pMessage.GetRecvStream()).Seek(0, false);

                if (bMalform == false)
                {
                    HandleMsg(pOrgMsg, pStub, false);
                }
                pOrgMsg = null;
            }

            public int CountConnections()
            {
                // Sums the stubs of this app's own stub managers only. Child apps are not counted.
                int iResult = 0;

                var enumStubManager = m_mapStubManagers.GetEnumerator();
                while (enumStubManager.MoveNext())
                {
                    iResult += enumStubManager.Current.Value.GetTotalNumStubs();
                }
                

                return iResult;
            }

            internal void _OnRoutableStubChanged(GDsRouteIdentifyInfo id, int eRouteOP)
            {
                var enumStubManager = m_mapStubManagers.GetEnumerator();
                while (enumStubManager.MoveNext())
                {
                    GDsStubManager pStubManager = enumStubManager.Current.Value;

                    // Only managers reporting class type 1 are cast to GDsStdStubManager. The
                    // change is forwarded to every entry of their _VirStubManagerMap.
                    if(pStubManager.StubManagerClsType() == 1)
                    {
                        var enumVirManager = ((GDsStdStubManager)pStubManager)._VirStubManagerMap().GetEnumerator();
                        while (enumVirManager.MoveNext())
                        {
                            GDsVirStubManager pVirStubManager = enumVirManager.Current.Value;
                            pVirStubManager._OnRoutableStubChanged(id, eRouteOP);
                        }
                    }
                }
            }

            public GDsStubManager GetStubManager(int iStubType)
            {
                // Checks this app first, then searches child apps depth-first in registration
                // order. It returns the first match, or null.
                GDsStubManager pResult = null;
                m_mapStubManagers.TryGetValue(iStubType, out pResult);
                if (pResult == null)
                {
                    foreach (GDsApp pIterator in m_vectorApps)
                    {
                        pResult = pIterator.GetStubManager(iStubType);
                        if (pResult != null)
                            break;
                    }
                }

                return pResult;
            }

            public GDsStub FindRunningStub(int iStubType, int iStubID)
            {
                // Unlike GetStubManager, this looks only at this app's managers. An unknown type
                // or stub gives null.
                GDsStubManager pResult = null;
                m_mapStubManagers.TryGetValue(iStubType, out pResult);
                if (pResult != null)
                    return pResult.FindRunningStub(iStubID);

                return null;
            }

            // The following functions are delegeted from member GDsApp::m_MsgFactory
            public void InsertMsgFactory(GDsSerializableFactory pFact)
            {
                _m_MsgFactory.MergeFactory(pFact);
            }

            public void InsertMsgFactoryEntry(GDsSerializable pEntry)
            {
                GetMsgFactory().InsertFactoryEntry(pEntry);
            }

            /// <summary>
            /// Both steps are needed for a received message to reach fn: the factory entry lets it
            /// be decoded, and the handler entry maps its ID to fn.
            /// </summary>
            public void RegisterMsg(GDsMsg msg, GDsMsgHandler.FnMsgEvent fn)
            {
                this.InsertMsgFactoryEntry(msg);
                m_MsgHandler.RegisterMsgHandler(msg.GetMsgID(), fn);
            }

            /// <summary>
            /// The message type doubles as a system ID. Returns false when no system has that ID or
            /// the system does not handle the message.
            /// </summary>
            private bool SendMsgToSystems(GDsMsg pMsg, GDsStub pStub)
            {
                GDsSystem pSystem;
                m_mapSystems.TryGetValue(pMsg.GetMsgType(), out pSystem);
                if (pSystem != null && pSystem.HandleMsg(pMsg, pStub))
                    return true;

                return false;
            }

            private void _PreRunOnce(int iSkip, float fTimePass)
            {
                // The caller's fTimePass is overwritten with the measured seconds since the last
                // reset. Stub managers, initialization and the block system all get that value.
                fTimePass = m_pappTimeCount.Seconds();

                // 因为我们是 Run 在一般的设定底下，所以让基本的 TransportLayer Run 起来...
                if (GetParentApp() == null)
                {
                    // Only a root app, one without a parent, runs the shared transport layer. So a
                    // tree of apps pumps it once per root tick.
                    GDsTransportLayer.Instance.Run(iSkip, fTimePass);
                }

                // 更新该 app 底下的所有 StubManager 的 Update，让各项更新网路封包...
                _RunStubManagers(iSkip, fTimePass);

                // 检查是否 Initialize 还没 done down...
                // 重要： 在每次 RunOnce 前检查，可以保证 systems 每次 RunOnce 中，
                //       连锁的 initializes 是已經被執行過的。
                if (m_bStartInitSystems && !m_bAllSystemGo)
                {
                    _InitializeSystems(false, iSkip, fTimePass);
                }

                if (m_pBlockSystem != null)
                {
                    // The block system is updated only while it is enabled, using the measured
                    // time.
                    m_pBlockSystem.Update(fTimePass);
                }

                // Update after all other is updated first.
                m_pappTimeCount.Reset(false);
            }

            public virtual void _PostRunOnce(int iSkip, float fTimePass)
            {

            }

            // Find a registered system by its system id
            public GDsSystem GetSystem(int iSystemID)
            {
                GDsSystem pSystem = null;
                m_mapSystems.TryGetValue(iSystemID, out pSystem);
                return pSystem;
            }

            // Create and register the block system which carries big messages
            public void EnableBigMsg(bool bEnable)
            {
                // Enabling creates the block system once, routes completed blocks to
                // _OnEventRecvBlock and registers it as a system; a repeat enable returns early.
                // Disabling only clears the field and does not call UnRegisterSystem.
                if (bEnable)
                {
                    if (m_pBlockSystem != null)
                        return;

                    m_pBlockSystem = new GDsBlockSystem();
                    m_pBlockSystem.OnReceiveBlock = _OnEventRecvBlock;
                    RegisterSystem(m_pBlockSystem);
                }
                else
                {
                    m_pBlockSystem = null;
                }
            }

            // Send a message split into blocks through the block system
            public bool SendBigMsg(GDsStub pStub, GDsMsg pMsg, int iMsgSizeBytes, int iBytesSeconds)
            {
                // A null stub sends nothing. Without a block system, the message goes through the
                // stub's ordinary SendMsg and that result is returned.
                if (pStub == null)
                    return false;

                if (m_pBlockSystem == null)
                {
                    GUtDebug.Print("SendBigMsg", "couldn't find BlockSystem, please register a block system, msg send by default way");
                    return pStub.SendMsg(pMsg);
                }

                // The message is serialized into a stream created with iMsgSizeBytes. Its buffer
                // and byte size become the block payload.
                GUtMemoryStream pStream = new GUtMemoryStreamEx(iMsgSizeBytes);
                pStream.AdvanceToNearestByteBoundary();
                pStream.EnableGuardByte(false);
                pMsg.Serialize(pStream);
                pStream.EnableGuardByte(false);

                string sBlockName = "GDsBigMsg";
                // The static counter is shared by every app and rises by one per send. Two sends
                // in a row give names ending in .0 and .1, after the dumped stub inner ID.
                sBlockName = sBlockName + "(" + pStub.StubInnerID().Dump() + ").";
                sBlockName += sm_BlockSendiSerial++;

                m_pBlockSystem.SendBlock(pStub, sBlockName, pStream.GetBuffer(), pStream.GetByteSize(), true, 4096, iBytesSeconds, null);
                return true;
            }

            // 收到完整的 Block 后，还原成 message 并处理
            private void _OnEventRecvBlock(GDsBlockItem rItem, ref bool bKeepData, GDsStub pStub)
            {
                // Wraps the received buffer in a stream and decodes it with the stub manager's
                // factory, not the app's. A malformed message is dropped. A good one is dispatched
                // with unhandled reporting turned on.
                GUtMemoryStream pStream = new GUtMemoryStream(rItem.GetBuff(), rItem.BufferSize());
                GDsSerializableFactory pFactory = pStub.GetStubManager().GetMsgFactory();

                bool bMalform = false;
                uint uiRevision = 0;
                GDsMsg pMsg = GDsMsg.UnSerialize(pStream, pFactory, true, ref bMalform, ref uiRevision);
                if (bMalform == false)
                {
                    HandleMsg(pMsg, pStub, true);
                }

                // Cleared whether or not the message decoded.
                bKeepData = false;
            }

            public GDsApp GetParentApp() { return m_ParentApp; }

            /// <summary>
            /// Only sets the back-link. RegisterApp and UnRegisterApp are what change the parent's
            /// child list.
            /// </summary>
            public void _SetParentApp(GDsApp app) { m_ParentApp = app; }

            /// <summary>
            /// The order is required: SetSysLoopRPS needs m_Run, and EnableBigMsg calls
            /// RegisterSystem, which needs m_mapSystems and m_MsgHandler. The maps are therefore
            /// created before EnableBigMsg.
            /// </summary>
            private void _ConstructorObj()
            {
                m_Run = new GUtRun();
                m_vectorApps = new List<GDsApp>();
                m_MsgHandler = new GDsMsgHandler();
                m_iAppTimerID = -1;
                m_iInitializedSystemsCount = 0;
                m_bStartInitSystems = false;
                m_bAllSystemGo = false;
                m_pBlockSystem = null;
                m_pappTimeCount = null;
                m_tSystemInitWarning = 0;

                _m_MsgFactory = new GDsSerializableFactory();
                _m_MsgFactory.SetRegistryKeyBoundary(0, 127, 1, 511);

                GDsAppMsgFactory pAppFactory = new GDsAppMsgFactory();
                InsertMsgFactory(pAppFactory);

                // Maps fixed message IDs to the app's connection, disconnection, network error,
                // clock and wrapped-message handlers.
                m_MsgHandler.RegisterMsgHandler(492, OnConnected);
                m_MsgHandler.RegisterMsgHandler(493, OnDisconnected);
                m_MsgHandler.RegisterMsgHandler(496, OnNetworkError);
                m_MsgHandler.RegisterMsgHandler(502, OnRecvClock);
                m_MsgHandler.RegisterMsgHandler(508, _OnRecvMsgWrapEx);

                // Runs before the maps exist. SetSysLoopRPS only touches m_Run and the transport
                // layer, so that is enough here.
                SetSysLoopRPS(30.0f);

                m_mapSystems = new Dictionary<int, GDsSystem>();
                m_mapStubManagers = new Dictionary<int, GDsStubManager>();
                m_pappTimeCount = new GUtTimer();

                EnableBigMsg(true);

                // AppName() is virtual, so a derived override runs here before the derived
                // constructor body. Initialize stores the name again.
                m_StoredAppName = AppName();
            }

            ~GDsApp()
            {
                // Passes false, so _Dispose is skipped and the object is only marked disposed.
                Dispose(false);
            }

            private void _AllAppsTimerRunOnce(bool bRunPlatformTasks)
            {
                // Each child runs its own timers and, recursively, its children's, with platform
                // tasks off.
                var enumApps = m_vectorApps.GetEnumerator();
                while (enumApps.MoveNext())
                {
                    enumApps.Current.AllTimerRunOnce(false);
                }
            }

            private void _DumpAllAppTimerRPS()
            {
                int iNumApps = m_vectorApps.Count;
                // With more than 20 children, nothing below this app is dumped.
                if (iNumApps > 20)
                    return;

                var enumApps = m_vectorApps.GetEnumerator();
                while (enumApps.MoveNext())
                {
                    enumApps.Current.DumpAllTimerRPS();
                }
            }

            private int _RunStubManagers(int iSkip, float fTimePass)
            {
                // Each local stub manager's Run gets this tick's measured time. Child apps run
                // theirs from their own ticks.
                var enumStubManager = m_mapStubManagers.GetEnumerator();
                while (enumStubManager.MoveNext())
                {
                    enumStubManager.Current.Value.Run(iSkip, fTimePass);
                }

                return 4;
            }
        }
    }
}
