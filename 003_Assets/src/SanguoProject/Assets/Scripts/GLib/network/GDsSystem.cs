using System.Collections.Generic;
using GLib;

namespace GLib.Network
{
    /*
     Interface class to derive for custom declared a system instance
     */
    public abstract class GDsSystem
    {
        /// <summary>
        /// Records every ID this system inserted, so _UnRegisterMsgFacotryEntries erases exactly
        /// those entries and no others.
        /// </summary>
        HashSet<int> m_setRegistedMsgFactoryID;
        List<int> m_listSystemDependency;
        int m_iRegisteredSystemID;
        internal long m_tInitStartTime;
        bool m_bInitialized;
        bool m_bOneTimeInitialized;

        internal GDsMsgHandler m_MsgHandler;

        private GDsApp m_ParentApp;

        /*
         Constructor.
         */
        public GDsSystem()
        {
            m_iRegisteredSystemID = 0;
            m_bInitialized = false;
            m_bOneTimeInitialized = false;
            m_tInitStartTime = 0;
            m_ParentApp = null;
            m_MsgHandler = new GDsMsgHandler();
            m_setRegistedMsgFactoryID = new HashSet<int>();
            m_listSystemDependency = new List<int>();
        }

        /*
         * Returns true if the system has been initialized at least once, otherwise
         * false, even though the system is in the middle of initializing.
         */
        public bool IsOneTimeInitialized()
        {
            return m_bOneTimeInitialized;
        }

        /*
         * Returns true if the system has finish its all initializations.
         */
        public bool IsInitialized()
        {
            return m_bInitialized;
        }

        /*
         * Gets the system type.
         */
        public virtual int SystemType()
        {
            return 0;
        }

        /*
         Declares a dependency on the system. The system must initialise its dependencies before it.
         * iSystemID - ID of dependent system
         */
        public void SetDependency(int iSystemID)
        {
            // Duplicates are not checked and are kept.
            m_listSystemDependency.Add(iSystemID);
        }

        /*
         Processes OnConnected messages at the stub level
         */
        public virtual void OnConnected(GDsMsg pMsg, GDsStub pStub)
        {
        }

        /*
         Processes OnDisconnected messages at the stub level
         */
        public virtual void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
        }

        //////////////////////////////////////////////////////////////////////////
        //
        //  protected interface
        //
        /*
         * Fore internal use only. Please use public interface to do all initialization.
         * iSkip - skip intervals
         * fTimePass - pass intervals
         * Returns true if successful, false otherwise.
         */
        virtual protected bool _InitializeLoop(int iSkip, float fTimePass)
        {
            return true;
        }

        /*
         * Fore internal use only. Please use public interface to do initializatin.
         * Returns true if successful, false otherwise.
         */
        abstract protected bool _Initialize();

        public abstract string SystemName();

        public abstract int SystemID();

        //////////////////////////////////////////////////////////////////////////
        //
        //  Private interface
        //
        ~GDsSystem()
        {
            // Runs on the finalizer thread, and only after nothing, the parent app included, still
            // references this system.
            if (GetParentApp() != null)
            {
                GetParentApp().UnRegisterSystem(this);
            }
        }

        /*
         App starts to initialize the systems one by one ...
         */
        public bool Initialize()
        {
            // _Initialize runs at most once. A failure is only logged and the system is still
            // marked one-time initialized, so _Initialize is never retried. The first loop pass
            // then runs with no skip and no elapsed time.
            if (m_bOneTimeInitialized)
            {
                return true;
            }

            if (m_bOneTimeInitialized == false)
            {
                // Start tick for the elapsed time printed once initialization finishes.
                m_tInitStartTime = GUtTime.GetTimeTickCount();
                if (_Initialize() == false)
                {
                    GUtDebug.Print("GDsSystem::Initialize error !", string.Format("Initialize fail ! (system Name:{0}, ID:{1})", SystemName(), SystemID()));
                }
                m_bOneTimeInitialized = true;
            }

            return InitializeLoop(0, 0);
        }

        public virtual bool InitializeLoop(int iSkip, float fTimePass)
        {
            if (false == m_bOneTimeInitialized)
            {
                Initialize();
                if (false == m_bOneTimeInitialized)
                {
                    return false;
                }
            }

            if (m_bInitialized)
            {
                return true;
            }
            // Call repeatedly until _InitializeLoop returns true. After that the method returns
            // true without calling it again.
            if (_InitializeLoop(iSkip, fTimePass))
            {
                m_bInitialized = true;
                long iCurrClock = GUtTime.GetTimeTickCount();
                int iSystemID = SystemID();
                // The tick difference is divided by 1000 to print seconds; for example, a
                // difference of 2500 prints 2.5.
                GUtDebug.Print("      ", string.Format("System: {0}({1}) go !! used {2} seconds", SystemName(), iSystemID, (iCurrClock - m_tInitStartTime) / 1000f));
                return true;
            }
            return false;
        }

        //////////////////////////////////////////////////////////////////////////
        //
        //  Message functions
        //
        private GDsSerializableFactory _GetMsgFactory()
        {
            if (GetParentApp() != null)
            {
                return GetParentApp().GetMsgFactory();
            }
            return null;
        }

        /*
         * Inserts a unique message entry to the message factory. Once the system is destructed,
         * all entries that are inserted will be erased.
         * pEntry - A message instance, which was derived for GDsSerializable class.
         */
        public void InsertMsgFactoryEntry(GDsSerializable pEntry)
        {
            GDsSerializableFactory pFactory = _GetMsgFactory();
            m_setRegistedMsgFactoryID.Add(pEntry.GetTypeID());
            pFactory.InsertFactoryEntry(pEntry);
        }

        public void EraseMsgFactoryEntry(int iEntryID)
        {
            GDsSerializableFactory pFactory = _GetMsgFactory();
            pFactory.EraseFactoryEntry(iEntryID);
        }

        internal void _UnRegisterMsgFacotryEntries()
        {
            // Without a factory nothing is erased, but the recorded IDs are still cleared.
            GDsSerializableFactory pFactory = _GetMsgFactory();
            if (null != pFactory)
            {
                foreach (int m in m_setRegistedMsgFactoryID)
                {
                    pFactory.EraseFactoryEntry(m);
                }
            }
            m_setRegistedMsgFactoryID.Clear();
        }

        /*
         * Handles external messages. Once the system is destructed,
         * all messages that are handled will be removed.
         * pMsg - message
         * pStub - a stub that's sent this message in.
         */
        public bool HandleMsg(GDsMsg msg, GDsStub stub)
        {
            return m_MsgHandler.HandleMsg(msg, stub, false);
        }

        public void RegisterMsg(GDsMsg msg, GDsMsgHandler.FnMsgEvent fn)
        {
            // The factory entry is inserted before the handler, so a throw from a missing parent
            // app leaves no handler registered.
            InsertMsgFactoryEntry(msg);
            m_MsgHandler.RegisterMsgHandler(msg.GetTypeID(), fn);
        }

        /*
         * Returns the message handler.
         */
        public GDsMsgHandler GetMsgHandler()
        {
            return m_MsgHandler;
        }

        //////////////////////////////////////////////////////////////////////////
        //
        //  private interface
        //        
        public GDsApp GetParentApp()
        {
            return m_ParentApp;
        }

        internal void _SetParentApp(GDsApp app)
        {
            m_ParentApp = app;
        }

        internal List<int> _GetSystemDependancyList()
        {
            return m_listSystemDependency;
        }

        internal void _SetRegisteredSystemID(int iSystemID)
        {
            m_iRegisteredSystemID = iSystemID;
        }

        internal int _GetRegisteredSystemID()
        {
            return m_iRegisteredSystemID;
        }

    } //GDsSystem
}
