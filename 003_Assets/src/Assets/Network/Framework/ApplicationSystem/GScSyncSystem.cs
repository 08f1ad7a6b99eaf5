/*
 * Keeps the registry of sync bases (objects and maps) keyed by sync type ID, plus one GScSyncStub
 * record per remote stub that holds that stub's connected copies. Network messages registered in
 * _Initialize are routed to handlers that look up the base by type ID and class type, then
 * connect, disconnect, apply updates or move an object between owner and proxy roles. Run does the
 * per-tick work in a fixed order: connecting bases, stub flushes, role switches, then a capped
 * batch of queued object connect requests. m_Subscribers mirrors, per type ID, which stub records
 * hold a connected copy, and is kept in step by _CreateConnectedSyncBase, _DeleteConnectedSyncBase
 * and _DeleteConnectedSyncStub. Object connect messages are queued by their handler and accepted
 * only later, inside Run.
 */
using System;
using System.Collections.Generic;

namespace GLib.Network
{
    /// <summary>
    /// Registers under the name "SyncSystem" and a fixed system ID through the GDsSystem overrides.
    /// </summary>
    public class GScSyncSystem : GDsSystem
    {
        /// <summary>
        /// For each sync type ID, the set of stub records holding a connected copy of that base;
        /// the inner dictionary is used as a set, with key and value the same stub.
        /// _DeleteConnectedSyncStub removes a stub from every set without dropping sets that become
        /// empty, so GetSubscribers can return an empty dictionary as well as null.
        /// </summary>
        SortedDictionary<int, Dictionary<GScSyncStub, GScSyncStub>> m_Subscribers;

        /// <summary>
        /// Every registered sync base keyed by SyncTypeID; Add in _RegisterSyncBase throws
        /// ArgumentException if the ID is already present.
        /// </summary>
        SortedDictionary<int, GScSyncBase> _m_smapSyncBaseMap;
        /// <summary>
        /// Bases still establishing a connection; walked each Run by _ProcessConnecting and on stub
        /// loss by OnDisconnected, both through the GetFirst/GetNext/CloseGet handle calls.
        /// </summary>
        GUtSafeMap<int, GScSyncBase> _m_smapConnectingSyncBaseMap;
        /// <summary>
        /// Sync objects in the middle of a role switch; _ProcessRoleSwitch walks a snapshot of it
        /// so entries can be added or removed during processing.
        /// </summary>
        SortedDictionary<int, GScSyncBase> _m_smapSyncRoleSwitchingSyncBaseMap;
        /// <summary>
        /// One record per remote stub that currently holds connected copies, ordered by the
        /// comparer GDsStubTypeID supplies rather than a default one.
        /// </summary>
        SortedDictionary<GDsStubTypeID, GScSyncStub> _m_smapConnectedSyncStubMap;

        /// <summary>
        /// Passed to each GScSyncStub when it is created; changing it through the setter also
        /// flushes the existing stubs.
        /// </summary>
        float _m_fUpdateTimeInterval;
        float _m_fRunUpdate;

        /// <summary>
        /// Starts true and is only read back through IsAllReliableUpdate.
        /// </summary>
        bool _m_bAllReliableUpdate;

        /// <summary>
        /// Changed only by callers through IncConnectedSyncBaseCount and
        /// DescConnectedSyncBaseCount; this class never adjusts it itself.
        /// </summary>
        int m_iNumConnectedSyncBase;
        /// <summary>
        /// Reported as-is by DispatchUpdateCount; the shown code keeps the constructor value.
        /// </summary>
        int m_iConnectionUpdateObjectCount;
        float m_fConnectionUpdateObjectTime;

        bool m_bThreadRun;

        bool m_bShowSyncReport;
        float m_fTimeShowSyncReport;

        /// <summary>
        /// Pending object connect requests, one entry per remote stub, each holding its own list of
        /// requests; filled by _AddConnectRequest and drained by _ProcessConnectRequest.
        /// </summary>
        List<GScRemoteRequestConnectInfo> m_lsConnectRequest;
        /// <summary>
        /// Upper bound on accepted connect requests per Run, checked only between stub entries in
        /// _ProcessConnectRequest.
        /// </summary>
        int m_iProcessConnectRequestPerRun;

        /// <summary>
        /// Handed out directly by GetSyncObjectUpdateFrequency, so callers read and write this same
        /// one-element array.
        /// </summary>
        float[] m_vFrequency;

        //! constructor
        public GScSyncSystem(float fUpdateTimeInterval)
        {
            _m_smapSyncBaseMap = new SortedDictionary<int, GScSyncBase>();
            _m_smapConnectingSyncBaseMap = new GUtSafeMap<int, GScSyncBase>();
            _m_smapSyncRoleSwitchingSyncBaseMap = new SortedDictionary<int, GScSyncBase>();
            // The comparer is required here because ordering and key equality for GDsStubTypeID
            // come from it, not from the type's default comparison.
            _m_smapConnectedSyncStubMap = new SortedDictionary<GDsStubTypeID, GScSyncStub>(GDsStubTypeID.GetComparer);

            _m_fUpdateTimeInterval = fUpdateTimeInterval;
            _m_fRunUpdate = 0;

            _m_bAllReliableUpdate = true;
            m_iNumConnectedSyncBase = 0;
            m_iConnectionUpdateObjectCount = 9999;
            m_fConnectionUpdateObjectTime = 0f;
            m_bThreadRun = false;

            m_bShowSyncReport = false;
            m_fTimeShowSyncReport = 0.0f;

            m_iProcessConnectRequestPerRun = 300;
            m_lsConnectRequest = new List<GScRemoteRequestConnectInfo>();

            m_vFrequency = new float[1];

            m_Subscribers = new SortedDictionary<int, Dictionary<GScSyncStub, GScSyncStub>>();
        }
        //! destructor
        ~GScSyncSystem()
        {
        }
        // GDsSystem MAIN
        public override string SystemName()
        {
            return "SyncSystem";
        }
        public override int SystemID()
        {
            return 118;
        }
        
        //!	publibc method
        public float UpdateTimeInterval()
        {
            return _m_fUpdateTimeInterval;
        }
        /// <summary>
        /// Stores the new interval, then calls FlushTimeInterval on every stub already connected;
        /// stubs created later read the new value in _CreateConnectedSyncBase.
        /// </summary>
        public void UpdateTimeInterval(float fTime)
        {
            _m_fUpdateTimeInterval = fTime;
            foreach (GScSyncStub syncStub in _m_smapConnectedSyncStubMap.Values)
            {
                syncStub.FlushTimeInterval();
            }
        }

        /// <summary>
        /// Counts stub records, not connected bases; NumConnectedSyncBase gives the latter.
        /// </summary>
        public int NumConnectedSyncStub()
        {
            return _m_smapConnectedSyncStubMap.Count;
        }

        public void DeclareAllReliableUpdate()
        {
            _m_bAllReliableUpdate = true;
        }
        public bool IsAllReliableUpdate()
        {
            return _m_bAllReliableUpdate;
        }

        /// <summary>
        /// Order matters: connecting bases advance first; stubs are then flushed and any left with
        /// no connected bases are dropped; role switches run next; queued connects are accepted
        /// last, so stubs created by those accepts are first flushed on the next Run. iSkip is not
        /// read here.
        /// </summary>
        public void Run(int iSkip, float fTimePass)
        {
            _ProcessConnecting(fTimePass);
            _ProcessFlushSyncStub(fTimePass);
            _ProcessRoleSwitch(fTimePass);
            _ProcessConnectRequest();
        }
        /// <summary>
        /// Returns the base only when the type ID is registered and its ClassType matches eClsType;
        /// the handlers cast the result to GScSyncObj or GScSyncMap and depend on this check. For
        /// example, asking for prop_NormalObj on an ID registered as a map returns null.
        /// </summary>
        public GScSyncBase FindSyncBase(int iSyncTypeID, int eClsType)
        {
            GScSyncBase pSyncBase = null;
            if (_m_smapSyncBaseMap.TryGetValue(iSyncTypeID, out pSyncBase))
            {
                if (pSyncBase.ClassType() == eClsType)
                    return pSyncBase;
            }
            return null;
        }
        /// <summary>
        /// Returns the live map, not a copy, so changes made by a caller alter the registry itself.
        /// </summary>
        public SortedDictionary<int, GScSyncBase> SyncBaseMap()
        {
            return _m_smapSyncBaseMap;
        }
        /// <summary>
        /// Returns the live stub map; callers must not add or remove entries while Run or
        /// OnDisconnected is walking it.
        /// </summary>
        public SortedDictionary<GDsStubTypeID, GScSyncStub> SyncStubMap()
        {
            return _m_smapConnectedSyncStubMap;
        }

        /// <summary>
        /// Null when no record exists for the stub; records are only made by
        /// _CreateConnectedSyncBase.
        /// </summary>
        public GScSyncStub FindConnectedSyncStub(GDsStubTypeID StubID)
        {
            GScSyncStub pSyncStub = null;
            _m_smapConnectedSyncStubMap.TryGetValue(StubID, out pSyncStub);
            return pSyncStub;
        }
        /// <summary>
        /// Null when the stub has no record or the record holds no copy of pSyncBase.
        /// </summary>
        public GScConnectedSyncBase FindConnectedSyncBase(GDsStubTypeID SyncStubID, GScSyncBase pSyncBase)
        {
            GScSyncStub pSyncStub = FindConnectedSyncStub(SyncStubID);
            if (pSyncStub == null)
                return null;
            return pSyncStub.FindConnectedSyncBase(pSyncBase);
        }

        /// <summary>
        /// Resolves the running GDsStub through the parent application's manager for the stub's
        /// type, then by stub ID; null when there is no manager for that type.
        /// </summary>
        public GDsStub GetStub(GDsStubTypeID SyncStubID)
        {
            GDsStubManager pStubManager = GetParentApp().GetStubManager(SyncStubID.GetStubType());
            if (pStubManager == null)
            {
                return null;
            }
            return pStubManager.GetStub(SyncStubID.GetStubID());
        }

        //! message handler
        void _OnSyncObjConnect(GDsMsg pMsg, GDsStub pStub)
        {
            // Nothing is connected here: the type ID, levels and timestamp are queued by
            // _AddConnectRequest and accepted later by _ProcessConnectRequest during Run.
            GScMsgConnect pMsgTmp = (GScMsgConnect)(pMsg);
            int iSyncTypeIDTmp = pMsgTmp.m_iSyncTypeID;
            int iSyncLevelDL = (int)pMsgTmp.m_iSyncLevelDL;
            int iSyncLevelUL = (int)pMsgTmp.m_iSyncLevelUL;
            int iSyncTimeStamp = (int)pMsgTmp.m_iSyncTimeStamp;

            _AddConnectRequest(iSyncTypeIDTmp, pStub, iSyncLevelDL, iSyncLevelUL, iSyncTimeStamp);
        }
        void _OnSyncObjDisconnect(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgDisconnect pMsgTmp = (GScMsgDisconnect)pMsg;

            // Only plain sync objects are handled here; map disconnects arrive through
            // _OnSyncMapDisconnect. An unknown ID, or one registered as a map, is ignored.
            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj != null)
            {
                if (pSyncObj.SyncRole() == 1)
                {
                }
                // Passes the remote result code and the sending stub on to the object's own
                // disconnect logic.
                pSyncObj._Disconnect(
                    (int)pMsgTmp.m_eDisconnectRslt,
                    false,
                    true,
                    pStub,
                    false
                );

            }
            else
            {
            }
        }
        void _OnSyncObjFirstTimeUpdateAll(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgFirstTimeUpdateAll pMsgTmp = (GScMsgFirstTimeUpdateAll)pMsg;
            // The message applies itself, using the sending stub and this system to locate the
            // targets.
            pMsgTmp.UnSerialize(pStub, this);
        }
        /// <summary>
        /// Like the first-time update, the changed-values message applies itself against this
        /// system.
        /// </summary>
        void _OnSyncObjUpdateChanged(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgUpdateChanged pMsgTmp = (GScMsgUpdateChanged)pMsg;
            pMsgTmp.UnSerialize(pStub, this);
        }
        void _OnSyncObjSyncLevelChanged(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgSyncLevelChanged pMsgTmp = (GScMsgSyncLevelChanged)pMsg;

            // Resolves the sender's stub record and the connected copy of this object on it; the
            // object decides through OnConnectedObjectSyncLevelChange whether the copy's levels
            // are actually changed.
            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj != null)
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjSyncLevelChanged", "TypeID "+pMsgTmp.m_iSyncTypeID);
                // Stays true when the sender has no stub record or its record holds no copy of
                // this object, and only then is the skip message printed.
                bool bNeedPrintError = true;
                GScSyncStub pSyncStub = FindConnectedSyncStub(new GDsStubTypeID(pStub.StubType(), pStub.StubID()));
                if (pSyncStub == null)
                {
                }
                else
                {
                    GScConnectedSyncObj pConnectedSyncObj = (GScConnectedSyncObj)pSyncStub.FindConnectedSyncBase((GScSyncBase)pSyncObj);
                    if (pConnectedSyncObj != null)
                    {
                        if (pSyncObj.OnConnectedObjectSyncLevelChange(
                                      pStub,
                                      (int)pMsgTmp.m_iSyncLevelDL,
                                      (int)pMsgTmp.m_iSyncLevelUL))
                        {
                            pConnectedSyncObj.SyncLevel(
                              (int)pMsgTmp.m_iSyncLevelDL,
                              (int)pMsgTmp.m_iSyncLevelUL);
                        }
                        // Cleared once the copy is found, whether or not the object accepted the
                        // new levels.
                        bNeedPrintError = false;
                    }
                }
                if (bNeedPrintError)
                    GUtDebug.Print("OnSyncObjSyncLevelChanged",
                                    string.Format("Stub({0}:{1}) " + "can't found syncobj({2}:{3}) in it, skip change" + "..\nthe stub is not connected...",
                                    pStub.StubType(), pStub.StubID(),
                                    pSyncObj.SyncType(), pSyncObj.SyncID()));
            }
            else
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjSyncLevelChanged", string.Format("Not Found {0}", pMsgTmp.m_iSyncTypeID));
            }
        }
        void _OnSyncObjSwitchSyncRoleFromOwner(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgSwitchSyncRoleFromOwner pMsgTmp = (GScMsgSwitchSyncRoleFromOwner)pMsg;
            // Request from the owner side: the local object must be a proxy, otherwise the sender
            // gets SW_SR_NOT_PROXY and nothing changes.
            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj != null)
            {
                if (pSyncObj.SyncRole() != GScSyncBase.SR_PROXY)
                {
                    GUtDebug.Print("GScSyncSystem.OnSyncObjSwitchSyncRoleFromOwner()",
                                   string.Format("SyncRole is not Proxy(SyncObj:{0}), reply GScBase.SW_SR_NOT_PROXY !", pMsgTmp.m_iSyncTypeID));
                    GScMsgSwitchSyncRoleFailRslt pReplyMsg = new GScMsgSwitchSyncRoleFailRslt();
                    pReplyMsg.m_iSyncTypeID = pMsgTmp.m_iSyncTypeID;
                    pReplyMsg.m_eSwitchSyncRoleFailRslt = GScSyncBase.SW_SR_NOT_PROXY;
                    pStub.SendMsg(pReplyMsg);
                    return;
                }
                // Starts the switch with a placeholder stub ID of (0,0), SYNC_LEVEL_DL_MAX and
                // SYNC_LEVEL_UL_NONE; no reply is sent here on success.
                pSyncObj.SwitchSyncRole(
                    new GDsStubTypeID(0, 0),/*not used for switch to owner case.*/
                    GScSyncBase.SYNC_LEVEL_DL_MAX,
                    GScSyncBase.SYNC_LEVEL_UL_NONE
                );
            }
            else
            {
                // Unknown IDs, and IDs registered as maps, are answered with SW_SR_NOT_FOUND so
                // the requester can end its switch.
                GUtDebug.Print("GScSyncSystem.OnSyncObjSwitchSyncRoleFromOwner()",
                               string.Format("Can't find SyncObj - id:{0}", pMsgTmp.m_iSyncTypeID));
                GScMsgSwitchSyncRoleFailRslt pReplyMsg = new GScMsgSwitchSyncRoleFailRslt();
                pReplyMsg.m_iSyncTypeID = pMsgTmp.m_iSyncTypeID;
                pReplyMsg.m_eSwitchSyncRoleFailRslt = GScSyncBase.SW_SR_NOT_FOUND;
                pStub.SendMsg(pReplyMsg);
            }
        }
        void _OnSyncObjSwitchSyncRoleFromProxy(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgSwitchSyncRoleFromProxy pMsgTmp = (GScMsgSwitchSyncRoleFromProxy)pMsg;
            // Request from the proxy side: the local object must be the owner, otherwise the
            // sender gets SW_SR_NOT_OWNER.
            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj != null)
            {
                if (pSyncObj.SyncRole() != GScSyncBase.SR_OWNER)
                {
                    GUtDebug.Print("GScSyncSystem.OnSyncObjSwitchSyncRoleFromProxy()",
                                     string.Format("SyncRole is not Owner(SyncObj:{0}), reply GScBase.SW_SR_NOT_OWNER !", pMsgTmp.m_iSyncTypeID));
                    GScMsgSwitchSyncRoleFailRslt pReplyMsg = new GScMsgSwitchSyncRoleFailRslt();
                    pReplyMsg.m_iSyncTypeID = pMsgTmp.m_iSyncTypeID;
                    pReplyMsg.m_eSwitchSyncRoleFailRslt = GScSyncBase.SW_SR_NOT_OWNER;
                    pStub.SendMsg(pReplyMsg);
                    return;
                }

                // If the sender has no stub record or no connected copy of this object, the
                // request is dropped without any reply.
                GScSyncStub pSyncStub = FindConnectedSyncStub(new GDsStubTypeID(pStub.StubType(), pStub.StubID()));
                if (pSyncStub == null)
                    return;
                GScConnectedSyncObj pConnectedObj = (GScConnectedSyncObj)pSyncStub.FindConnectedSyncBase(pSyncObj);
                if (pConnectedObj == null)
                    return;
                // The full object state is serialized and sent before the local role changes, so
                // the sender receives the state as held while this side is still owner;
                // _OnSyncObjUpdateOneSyncObj handles it on arrival.
                GScMsgUpdateOneSyncObj pUpdateMsg = new GScMsgUpdateOneSyncObj();
                pUpdateMsg.Serialize(pSyncObj, pConnectedObj, this, pStub);
                pStub.SendMsg(pUpdateMsg);

                // Becomes proxy of the sender, taking the sender as connect stub and the levels
                // carried in the request.
                pSyncObj._SwitchSyncRole
                (
                    GScSyncBase.SR_PROXY,
                    new GDsStubTypeID(pStub.StubType(), pStub.StubID()),
                    (int)pMsgTmp.m_iSyncLevelDL,
                    (int)pMsgTmp.m_iSyncLevelUL,
                    pConnectedObj
                );
            }
            else
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjSwitchSyncRoleFromProxy()",
                               string.Format("Can't find SyncObj - id:{0}", pMsgTmp.m_iSyncTypeID));
                GScMsgSwitchSyncRoleFailRslt pReplyMsg = new GScMsgSwitchSyncRoleFailRslt();
                pReplyMsg.m_iSyncTypeID = pMsgTmp.m_iSyncTypeID;
                pReplyMsg.m_eSwitchSyncRoleFailRslt = GScSyncBase.SW_SR_NOT_FOUND;
                pStub.SendMsg(pReplyMsg);
            }
        }
        /// <summary>
        /// Logs the failure code, then ends the switch on this side regardless of whether the
        /// object is still registered.
        /// </summary>
        void _OnSyncObjSwitchSyncRoleFailRslt(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgSwitchSyncRoleFailRslt pMsgTmp = (GScMsgSwitchSyncRoleFailRslt)pMsg;
            GUtDebug.Print("GScSyncSystem.OnSyncObjSwitchSyncRoleFailRslt()",
                           string.Format("Switch SyncRole Fail! SyncObj-id:{0}, ErrCode: {1}:{2}!", pMsgTmp.m_iSyncTypeID, (int)pMsgTmp.m_eSwitchSyncRoleFailRslt, GScMsgSwitchSyncRoleFailRslt.DumpFailRsltString((int)pMsgTmp.m_eSwitchSyncRoleFailRslt)));

            // Removed by type ID first, so the entry leaves the switching map even when the object
            // lookup below fails.
            _UnRegisterSyncRoleSwitchingSyncBase(pMsgTmp.m_iSyncTypeID);

            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj != null)
            {
                // Resets the switch state before OnSwitchSyncRoleFailed runs, so the callback sees
                // the object as not switching.
                pSyncObj._SwitchSyncRoleState(GScSyncBase.SR_STATE_NO_SWITCH);
                pSyncObj.OnSwitchSyncRoleFailed((int)pMsgTmp.m_eSwitchSyncRoleFailRslt);
            }
        }
        /// <summary>
        /// Receiving end of the state sent by _OnSyncObjSwitchSyncRoleFromProxy: unserializing
        /// fills the object ID, the object and its connected copy through the ref arguments.
        /// </summary>
        void _OnSyncObjUpdateOneSyncObj(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgUpdateOneSyncObj pMsgTmp = (GScMsgUpdateOneSyncObj)pMsg;
            int iSyncObjID = 0;
            GScSyncObj pSyncObj_tmp = null;
            GScConnectedSyncObj pConnectedSyncObj_tmp = null;

            pMsgTmp.UnSerialize(this, pStub, ref iSyncObjID, ref pSyncObj_tmp, ref pConnectedSyncObj_tmp);

            GScSyncObj pSyncObj = pSyncObj_tmp;
            GScConnectedSyncObj pConnectedSyncObj = pConnectedSyncObj_tmp;

            if (pSyncObj != null)
            {
                // The local object must still be a proxy to take over ownership; otherwise
                // SW_SR_NOT_PROXY is returned to the sender.
                if (pSyncObj.SyncRole() != GScSyncBase.SR_PROXY)
                {
                    GUtDebug.Print("GScSyncSystem.OnSyncObjUpdateOneSyncObj()",
                                   string.Format("SyncRole is not Proxy(SyncObj:{0}), reply GScBase.SW_SR_NOT_PROXY !", iSyncObjID));
                    GScMsgSwitchSyncRoleFailRslt pReplyMsg = new GScMsgSwitchSyncRoleFailRslt();
                    pReplyMsg.m_iSyncTypeID = iSyncObjID;
                    pReplyMsg.m_eSwitchSyncRoleFailRslt = GScSyncBase.SW_SR_NOT_PROXY;
                    pStub.SendMsg(pReplyMsg);
                    return;
                }
                // Becomes owner with placeholder stub ID (0,0), SYNC_LEVEL_DL_MAX and
                // SYNC_LEVEL_UL_NONE, handing over the connected copy filled during
                // unserialization.
                pSyncObj._SwitchSyncRole
                ( 
                    GScSyncBase.SR_OWNER,
                    new GDsStubTypeID(0, 0),/*not used for switch to owner.*/
                    GScSyncBase.SYNC_LEVEL_DL_MAX,
                    GScSyncBase.SYNC_LEVEL_UL_NONE,
                    pConnectedSyncObj
                );
            }
            else
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjUpdateOneSyncObj()",
                               string.Format("Can't find SyncObj - id:{0}", iSyncObjID));
                GScMsgSwitchSyncRoleFailRslt pReplyMsg = new GScMsgSwitchSyncRoleFailRslt();
                pReplyMsg.m_iSyncTypeID = iSyncObjID;
                pReplyMsg.m_eSwitchSyncRoleFailRslt = GScSyncBase.SW_SR_NOT_FOUND;
                pStub.SendMsg(pReplyMsg);
            }
        }
        /// <summary>
        /// Applies one element: finds the object by type ID, then the local element at the received
        /// element's list position; a missing object or element is logged and ignored.
        /// </summary>
        void _OnSyncObjUpdateOneSyncElement(GDsMsg pMsg, GDsStub pStub)
        {
            GScMsgUpdateOneSyncElement pMsgTmp = (GScMsgUpdateOneSyncElement)(pMsg);

            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(pMsgTmp.ObjTypeID(), GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj == null)
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjUpdateOneSyncElement()", string.Format("Can't find SyncObj - id:{0}", pMsgTmp.ObjTypeID()));
                return;
            }
            int iIndex = pMsgTmp.RecvElement().GetPositionInList();
            GScElement pElement = pSyncObj._SyncElementList().PointTo(iIndex);
            if (pElement == null)
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjUpdateOneSyncElement()", string.Format("Can't find SyncObj element- id:{0}  {1}", pMsgTmp.ObjTypeID(), iIndex));
                return;
            }
            // Direction is judged from the sender: if it is the stub this object connects to, the
            // change counts as an upload checked against ConnectSyncLevelUL; from any other stub
            // it counts as a download checked against ConnectSyncLevelDL.
            bool bIsDownload = true;
            if (pSyncObj.ConnectSyncStubTypeID() == pStub.StubTypeID())
                bIsDownload = false;
            else
                bIsDownload = true;

            bool bLevelValid = true;
            if (bIsDownload)
            {
                bLevelValid = pSyncObj.CheckElementDownloadable(pSyncObj.ConnectSyncLevelDL(), pElement.SyncLevel(), pStub.StubTypeID(), pElement);
            }
            else
            {
                bLevelValid = pSyncObj.CheckElementUploadable(pSyncObj.ConnectSyncLevelUL(), pElement.SyncLevel(), pStub.StubTypeID(), pElement);
            }
            if (bLevelValid)
            {
                // After applying, the element's timestamp is recorded on the sender's stub record
                // when one exists; elements failing the level check are only logged.
                pSyncObj.UpdateElement(pMsgTmp.RecvElement(), false);
                GScSyncStub pSyncStub = FindConnectedSyncStub(pStub.StubTypeID());
                if (pSyncStub != null)
                {
                    pSyncStub.UpdateObjectElementTimeStamp(pSyncObj.SyncTypeID(), pElement);
                }
            }
            else
            {
                GUtDebug.Print("GScSyncSystem.OnSyncObjUpdateOneSyncElement()", string.Format("SyncObj element level invalid- id:{0}  {1}", pMsgTmp.ObjTypeID(), iIndex));
            }
        }
        //! message handle
        // ! for sync map services
        void _OnSyncMapConnect(GDsMsg pMsg, GDsStub pStub)
        {
            // Connects a remote stub to a local map, or replies DR_DENY_CONNECT when no map with
            // that type ID is registered.
            GScMapMsgConnect pMsgTmp = (GScMapMsgConnect)(pMsg);

            GScSyncMap pSyncMap = (GScSyncMap)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_MapObj);
            if (pSyncMap != null)
            {
                GScConnectedSyncMap pConnectedSyncMap = null;
                // Reuses or creates the sender's stub record and inserts a connected copy of the
                // map; a null result ends the handler after logging.
                pConnectedSyncMap = (GScConnectedSyncMap)
                    _CreateConnectedSyncBase(
                        pSyncMap,
                        new GDsStubTypeID(pStub.StubType(), pStub.StubID())
                        );
                if (pConnectedSyncMap == null)
                {
                    GUtDebug.Print("GScSyncSystem_OnSyncMapConnect", "Fail... maybe memory run out..");
                    return;
                }

                Dictionary<int, GScContainer> maps = pSyncMap.GetContainerMap();
                // Clearing the modified list and marking every current container ID as inserted
                // makes the following flush send all containers to the new stub.
                pConnectedSyncMap.ModifiedList().Clear();
                foreach (GScContainer pContainer in maps.Values)
                {
                    pConnectedSyncMap.InsertToInsertedIDSet(pContainer.ContainerID());
                }

                // The record was made or found by _CreateConnectedSyncBase above, and the map is
                // flushed to the stub right away instead of waiting for the next Run.
                GScSyncStub syncStub = FindConnectedSyncStub(new GDsStubTypeID(pStub.StubType(), pStub.StubID()));
                if (syncStub == null)
                    return;
                syncStub._FlushSyncMap(pStub);
            }
            else
            {
                GScMapMsgDisconnect pMsgReply = new GScMapMsgDisconnect();
                pMsgReply.m_iSyncTypeID = pMsgTmp.m_iSyncTypeID;
                pMsgReply.m_eDisconnectRslt = GScSyncBase.DR_DENY_CONNECT;
                pStub.SendMsg(pMsgReply);
            }
        }
        void _OnSyncMapConnected(GDsMsg pMsg, GDsStub pStub)
        {
            GScMapMsgConnected pMsgTmp = (GScMapMsgConnected)(pMsg);

            GScSyncMap pSyncMap =(GScSyncMap) FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_MapObj);
            if (pSyncMap != null)
            {
                GUtDebug.Print(string.Format("OnConnected at {0} {1}",pSyncMap.SyncType(), pSyncMap.SyncID()));
                // Moves to CS_CONNECTED and fires OnConnected only from CS_CONNECTING; in any
                // other state the message is logged and ignored.
                if(pSyncMap.ConnectionState() == GScSyncBase.CS_CONNECTING)
                {
                    pSyncMap._ConnectionState(GScSyncBase.CS_CONNECTED);
                    pSyncMap.OnConnected();
                }
                else
                {
                    GUtDebug.Print("GScSyncSystem.OnSyncMapConnected()",string.Format("Wrong connection state when receive CONNECTED message(SyncMap:{0}) !", pMsgTmp.m_iSyncTypeID));
                }
            }
            else
            {
            }
        }
        void _OnSyncMapDisconnect(GDsMsg pMsg, GDsStub pStub)
        {
            GScMapMsgDisconnect pMsgTmp = (GScMapMsgDisconnect)(pMsg);

            // Map counterpart of _OnSyncObjDisconnect; unknown IDs are ignored without a reply.
            GScSyncMap pSyncMap = (GScSyncMap)FindSyncBase(pMsgTmp.m_iSyncTypeID, GScSyncBase.META_CLASS.prop_MapObj);
            if (pSyncMap != null)
            {
                pSyncMap._Disconnect(
                    pMsgTmp.m_eDisconnectRslt,
                    false,
                    true,
                    pStub,
                    false
                );
            }
            else
            {
            }
        }

        void _OnSyncMapInsertContainers(GDsMsg pMsg, GDsStub pStub)
        {
            GScMapMsgInsertContainers pMsgTmp = (GScMapMsgInsertContainers)pMsg;
            // The message applies the inserted containers itself against this system.
            pMsgTmp.UnSerialize(pStub, this);
        }


        //overwrite --
        public override void OnDisconnected(GDsMsg pMsg, GDsStub pStub)
        {
            // The stub record is removed first, so FindConnectedSyncStub returns null for this
            // stub during the disconnect calls below.
            GDsStubTypeID pStubID = new GDsStubTypeID(pStub.StubType(), pStub.StubID());
            _DeleteConnectedSyncStub(pStubID);

            // Each of the registered, connecting and role-switching collections is scanned
            // separately, and every base whose connect stub is the lost one gets
            // DR_CONNECTION_BROKEN.
            foreach (GScSyncBase pSyncBase in SyncBaseMap().Values)
            {
                if (pSyncBase.ConnectSyncStubTypeID() == pStubID)
                {
                    pSyncBase._Disconnect(GScSyncBase.DR_CONNECTION_BROKEN,
                        false,
                        true,
                        pStub,
                        false);
                }
            }
            // Same handle pattern as _ProcessConnecting; CloseGet has to follow the loop to
            // release the handle.
            int iConnectingSyncBaseIterHandle = 0;
            GScSyncBase pCurr = _m_smapConnectingSyncBaseMap.GetFirst(ref iConnectingSyncBaseIterHandle);
            while (pCurr != null)
            {
                if (pCurr.ConnectSyncStubTypeID() == pStubID)
                {
                    pCurr._Disconnect(GScSyncBase.DR_CONNECTION_BROKEN,
                        false,
                        true,
                        pStub,
                        false);
                }
                pCurr = _m_smapConnectingSyncBaseMap.GetNext(iConnectingSyncBaseIterHandle, false);
            }
            _m_smapConnectingSyncBaseMap.CloseGet(iConnectingSyncBaseIterHandle);

            foreach (GScSyncBase syncBase in _m_smapSyncRoleSwitchingSyncBaseMap.Values)
            {
                if (syncBase.ConnectSyncStubTypeID() == pStubID)
                {
                    syncBase._Disconnect(GScSyncBase.DR_CONNECTION_BROKEN,
                        false,
                        true,
                        pStub,
                        false);
                }
            }
        }

        /// <summary>
        /// True only when the stub has a record and that record holds a copy of pSyncBase.
        /// </summary>
        public bool IsConnected(GScSyncBase pSyncBase, GDsStubTypeID rStubTypeID)
        {
            GScSyncStub pSyncStub = FindConnectedSyncStub(rStubTypeID);
            if (pSyncStub != null)
            {
                GScConnectedSyncBase pConnectedBase = pSyncStub.FindConnectedSyncBase(pSyncBase);
                return pConnectedBase == null ? false : true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Counts the stub records holding a copy of pSyncBase by checking each record in turn, so
        /// the cost grows with the number of connected stubs.
        /// </summary>
        public int CountConnection(GScSyncBase pSyncBase)
        {
            int iResult = 0;
            foreach (GScSyncStub pSyncStub in _m_smapConnectedSyncStubMap.Values)
            {
                GScConnectedSyncBase pConnectedBase = pSyncStub.FindConnectedSyncBase(pSyncBase);
                if (pConnectedBase != null)
                    iResult++;
            }
            return iResult;
        }

        /// <summary>
        /// Returns the live subscriber set, or null when the type ID has none.
        /// </summary>
        public Dictionary<GScSyncStub, GScSyncStub> GetSubscribers(int iTypeID)
        {
            Dictionary<GScSyncStub, GScSyncStub> DicRet = null;
            m_Subscribers.TryGetValue(iTypeID, out DicRet);
            return DicRet;
        }

        /// <summary>
        /// Maintained only by callers; nothing here keeps it in step with the stub records.
        /// </summary>
        public void IncConnectedSyncBaseCount() {  m_iNumConnectedSyncBase++; }
        public void DescConnectedSyncBaseCount() { m_iNumConnectedSyncBase--; }
        public int NumConnectedSyncBase() { return m_iNumConnectedSyncBase; }

        public int DispatchUpdateCount() 
        {
            return m_iConnectionUpdateObjectCount; 
        }
        public float DispatchUpdateTime() 
        { 
            return m_fConnectionUpdateObjectTime; 
        }

        /// <summary>
        /// Returns the stored array itself rather than a copy.
        /// </summary>
        public float[] GetSyncObjectUpdateFrequency() 
        { 
            return m_vFrequency; 
        }

        //! protected method
        protected override bool _Initialize()
        {
            // GScSyncMap pass-on
            RegisterMsg(new GScMapMsgConnected(), new GDsMsgHandler.FnMsgEvent(_OnSyncMapConnected));
            RegisterMsg(new GScMapMsgConnect(), new GDsMsgHandler.FnMsgEvent(_OnSyncMapConnect));
            RegisterMsg(new GScMapMsgDisconnect(), new GDsMsgHandler.FnMsgEvent(_OnSyncMapDisconnect));
            RegisterMsg(new GScMapMsgInsertContainers(), new GDsMsgHandler.FnMsgEvent(_OnSyncMapInsertContainers));

            // GScSyncObj pass-on
            RegisterMsg(new GScMsgConnect(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjConnect));
            RegisterMsg(new GScMsgDisconnect(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjDisconnect));
            RegisterMsg(new GScMsgFirstTimeUpdateAll(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjFirstTimeUpdateAll));
            RegisterMsg(new GScMsgSwitchSyncRoleFailRslt(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjSwitchSyncRoleFailRslt));
            RegisterMsg(new GScMsgSwitchSyncRoleFromOwner(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjSwitchSyncRoleFromOwner));
            RegisterMsg(new GScMsgSwitchSyncRoleFromProxy(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjSwitchSyncRoleFromProxy));
            RegisterMsg(new GScMsgSyncLevelChanged(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjSyncLevelChanged));
            RegisterMsg(new GScMsgUpdateChanged(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjUpdateChanged));
            RegisterMsg(new GScMsgUpdateOneSyncElement(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjUpdateOneSyncElement));
            RegisterMsg(new GScMsgUpdateOneSyncObj(), new GDsMsgHandler.FnMsgEvent(_OnSyncObjUpdateOneSyncObj));

            return true;
        }
        //! private method
        void _ProcessConnecting(float fTimePass)
        {
            int iIterHandle = 0;
            GScSyncBase pCurr = _m_smapConnectingSyncBaseMap.GetFirst(ref iIterHandle);
            while (pCurr != null)
            {
                pCurr._ConnectProcess(fTimePass);
                pCurr = _m_smapConnectingSyncBaseMap.GetNext(iIterHandle, false);
            }
            _m_smapConnectingSyncBaseMap.CloseGet(iIterHandle);
        }
        void _ProcessRoleSwitch(float fTimePass)
        {
            // A snapshot is taken because SortedDictionary enumeration throws if the map changes,
            // and a switch step may register or unregister entries. Each entry is cast to
            // GScSyncObj, so anything else in this map would throw InvalidCastException.
            GScSyncBase[] switching = new GScSyncBase[_m_smapSyncRoleSwitchingSyncBaseMap.Count];
            _m_smapSyncRoleSwitchingSyncBaseMap.Values.CopyTo(switching, 0);
            foreach (GScSyncBase pCurr in switching)
            {
                GScSyncObj pCurr2 = (GScSyncObj)pCurr;
                pCurr2._SwitchSyncRoleProcess(fTimePass);
            }
        }
        void _ProcessFlushSyncStub(float fTimePass)
        {
            // Iterates a snapshot so that stubs can be removed inside the loop; a stub left with
            // zero connected bases after its Update is removed along with its subscriber entries.
            GScSyncStub[] stubs = new GScSyncStub[_m_smapConnectedSyncStubMap.Count];
            _m_smapConnectedSyncStubMap.Values.CopyTo(stubs, 0);
            foreach (GScSyncStub pCurr in stubs)
            {
                pCurr.Update(fTimePass);
                if (pCurr.NumConnectedSyncBase() <= 0)
                {
                    _DeleteConnectedSyncStub(pCurr.StubTypeID());
                }
            }
        }
        //! for GScSyncBase method host
        internal void _RegisterSyncBase(GScSyncBase pSyncBase)
        {
            // Throws ArgumentException if a base with the same SyncTypeID is already registered.
            _m_smapSyncBaseMap.Add(pSyncBase.SyncTypeID(), pSyncBase);
        }
        internal void _UnRegisterSyncBase(GScSyncBase pSyncBase)
        {
            // Removes the base from the main, connecting and role-switching maps, so no later Run
            // step or disconnect scan reaches it.
            int iSyncBaseTypeID = pSyncBase.SyncTypeID();
            _m_smapSyncBaseMap.Remove(iSyncBaseTypeID);
            bool bFound = _m_smapConnectingSyncBaseMap.Erase(pSyncBase.SyncTypeID());
            bool bFound2 = _m_smapSyncRoleSwitchingSyncBaseMap.Remove(pSyncBase.SyncTypeID());
        }

        internal void _RegisterConnectingSyncBase(GScSyncBase pSyncBase)
        {
            // Registers the base so that _ProcessConnecting advances it on each Run.
            _m_smapConnectingSyncBaseMap.Insert(pSyncBase.SyncTypeID(), pSyncBase,false);
        }
        internal void _UnRegisterConnectingSyncBase(GScSyncBase pSyncBase)
        {
            _m_smapConnectingSyncBaseMap.Erase(pSyncBase.SyncTypeID());
        }
        internal void _RegisterSyncRoleSwitchingSyncBase(GScSyncBase pSyncBase)
        {
            // Throws ArgumentException if the object is already marked as switching.
            _m_smapSyncRoleSwitchingSyncBaseMap.Add(pSyncBase.SyncTypeID(), pSyncBase);
        }
        internal void _UnRegisterSyncRoleSwitchingSyncBase(GScSyncBase pSyncBase)
        {
            _UnRegisterSyncRoleSwitchingSyncBase(pSyncBase.SyncTypeID());
        }
        internal void _UnRegisterSyncRoleSwitchingSyncBase(int iSyncTypeID)
        {
            // Removing an ID that is absent does nothing.
            _m_smapSyncRoleSwitchingSyncBaseMap.Remove(iSyncTypeID);
        }

        /// <summary>
        /// Sends the object's current levels to its connect stub only while CS_CONNECTED, then
        /// copies the same levels onto every local connected copy of the object.
        /// </summary>
        internal void _SyncObjSyncLevelChanged(GScSyncObj pSyncObj)
        {
            GDsStub pStub = GetStub(pSyncObj.ConnectSyncStubTypeID());
            if (pStub != null)
            {
                if (pSyncObj.ConnectionState() == GScSyncBase.CS_CONNECTED)
                {
                    GScMsgSyncLevelChanged msg = new GScMsgSyncLevelChanged();
                    msg.m_iSyncTypeID = pSyncObj.SyncTypeID();
                    msg.m_iSyncLevelDL = (uint)pSyncObj.ConnectSyncLevelDL();
                    msg.m_iSyncLevelUL = (uint)pSyncObj.ConnectSyncLevelUL();
                    pStub.SendMsg(msg);
                }
            }
            foreach (GScSyncStub pSyncStub in _m_smapConnectedSyncStubMap.Values)
            {
                GScConnectedSyncObj pConnObj = (GScConnectedSyncObj)pSyncStub.FindConnectedSyncBase(pSyncObj);
                if (pConnObj != null)
                {
                    pConnObj.SyncLevel(
                        pSyncObj.ConnectSyncLevelDL(),
                        pSyncObj.ConnectSyncLevelUL()
                     );
                }
            }
        }

        /// <summary>
        /// Creates the stub record on first use and binds it to the running stub; a zero stub ID or
        /// a stub that is not running is logged, but the record is still added.
        /// </summary>
        internal GScConnectedSyncBase _CreateConnectedSyncBase(GScSyncBase pSyncBase, GDsStubTypeID SyncStubID)
        {
            GScSyncStub pSyncStub = FindConnectedSyncStub(SyncStubID);
            if (pSyncStub == null)
            {
                pSyncStub = new GScSyncStub(SyncStubID, this, UpdateTimeInterval());
                GDsStub pStub = GetStub(SyncStubID);
                pSyncStub.BindStub(pStub);
                if (SyncStubID.GetStubID() == 0 || pStub == null)
                {
                    GUtDebug.Print("GScSyncSystem._CreateConnectedSyncBase", string.Format("create syncstub error, TypeID(%d{0}:{1})", SyncStubID.GetStubType(), SyncStubID.GetStubID()));
                }
                _m_smapConnectedSyncStubMap.Add(SyncStubID, pSyncStub);
            }
            // Only a non-null insert registers the stub as a subscriber; _AddSubscriber uses
            // Dictionary.Add, so adding the same stub twice for one type ID throws
            // ArgumentException.
            GScConnectedSyncBase pConnSyncBase = pSyncStub.InsertConnectedSyncBase(pSyncBase);
            if (pConnSyncBase != null)
                _AddSubscriber(pSyncBase.SyncTypeID(), pSyncStub);
            return pConnSyncBase;
        }
        internal void _DeleteConnectedSyncBase(GScSyncBase pSyncBase, GDsStub pStub, bool bAll)
        {
            // Removes the copies from every subscriber when bAll is set, or when an owner is
            // removed without a specific stub; otherwise removes only one copy, from pStub's
            // record or, for a proxy, from its connect stub's record.
            if ((bAll == true) || ((pSyncBase.SyncRole() == GScSyncBase.SR_OWNER) && (pStub == null)))
            {
                int iSyncBaseTypeID = pSyncBase.SyncTypeID();
                Dictionary<GScSyncStub, GScSyncStub> DicSub = null;
                m_Subscribers.TryGetValue(iSyncBaseTypeID, out DicSub);

                if (DicSub != null)
                {
                    Dictionary<GScSyncStub, GScSyncStub> it = DicSub;
                    // Walks a snapshot of the subscriber set so DeleteConnectedSyncBase can change
                    // the set during the loop without breaking enumeration.
                    GScSyncStub[] syncStubs = new GScSyncStub[it.Count];
                    it.Values.CopyTo(syncStubs, 0);

                    foreach (GScSyncStub pSyncStub in syncStubs)
                    {
                        pSyncStub.DeleteConnectedSyncBase(pSyncBase);
                    }
                }
                // The type ID's whole subscriber set is dropped after the loop, whatever the stub
                // calls left in it.
                _ClearSubscriber(iSyncBaseTypeID);
            }
            else
            {
                if (pStub != null)
                {
                    GDsStubTypeID rKeySyncStubID = new GDsStubTypeID(pStub.StubType(), pStub.StubID());
                    GScSyncStub pFound = FindConnectedSyncStub(rKeySyncStubID);
                    if (pFound == null)
                        return;
                    pFound.DeleteConnectedSyncBase(pSyncBase);
                }
                else if (pSyncBase.SyncRole() == GScSyncBase.SR_PROXY)
                {
                    GScSyncStub pSyncStub = FindConnectedSyncStub(pSyncBase.ConnectSyncStubTypeID());
                    if (pSyncStub != null)
                        pSyncStub.DeleteConnectedSyncBase(pSyncBase);
                }
            }
        }
        /// <summary>
        /// Unknown stub IDs are ignored; otherwise the stub is taken out of every subscriber set
        /// before its record is removed.
        /// </summary>
        void _DeleteConnectedSyncStub(GDsStubTypeID SyncStubID)
        {
            GScSyncStub pFound = null;
            _m_smapConnectedSyncStubMap.TryGetValue(SyncStubID, out pFound);
            if (pFound == null)
                return;
            foreach (Dictionary<GScSyncStub, GScSyncStub> sub in m_Subscribers.Values)
            {
                sub.Remove(pFound);
            }
            _m_smapConnectedSyncStubMap.Remove(SyncStubID);
        }
        /// <summary>
        /// Creates the set on the first subscriber for a type ID.
        /// </summary>
        void _AddSubscriber(int iTypeID, GScSyncStub pSyncStub)
        {
            if (!m_Subscribers.ContainsKey(iTypeID))
            {
                m_Subscribers.Add(iTypeID, new Dictionary<GScSyncStub, GScSyncStub>());
            }
            m_Subscribers[iTypeID].Add(pSyncStub, pSyncStub);
        }
        /// <summary>
        /// Drops the type ID once its set empties, so GetSubscribers then returns null rather than
        /// an empty set.
        /// </summary>
        internal void _DelSubscriber(int iTypeID, GScSyncStub pSyncStub)
        {
            Dictionary<GScSyncStub, GScSyncStub> DicRet = null;
            m_Subscribers.TryGetValue(iTypeID, out DicRet);
            if (null != DicRet)
            {
                DicRet.Remove(pSyncStub);
                if (DicRet.Count == 0)
                {
                    m_Subscribers.Remove(iTypeID);
                }
            }
        }
        void _ClearSubscriber(int iTypeID)
        {
            m_Subscribers.Remove(iTypeID);
        }
        /// <summary>
        /// Accepts queued connects per stub entry. If the stub is no longer running, the whole
        /// entry is dropped without a reply. If it is running, all of its requests are accepted
        /// before the cap is checked again. Example with a cap of 300: entries of 250, 100 and 10
        /// requests give counts 250 then 350, and the third entry waits for the next Run.
        /// </summary>
        void _ProcessConnectRequest()
        {
            int iProcessCount = 0;
            GScRemoteRequestConnectInfo[] listTmp = null;

            //deep copy avoid collection be modified while collection is being enumerated
            listTmp = m_lsConnectRequest.ToArray();
            
            bool bDeleteStub;
            int stubListIndex = 0;

            while ((iProcessCount < m_iProcessConnectRequestPerRun) && (stubListIndex < listTmp.Length))
            {
                bDeleteStub = false;
                GScRemoteRequestConnectInfo info = listTmp[stubListIndex];
                stubListIndex++;

                GDsStub pStub = GetParentApp().FindRunningStub(info.m_RemoteStub.GetStubType(), info.m_RemoteStub.GetStubID());
                if (pStub != null)
                {
                    //deep copy avoid collection be modified while collection is being enumerated
                    foreach (GScConnectRequest objRequestTmp in info.m_ObjList.ToArray())
                    {
                        GScConnectRequest pRequest = objRequestTmp;
                        _AcceptConnect(pRequest.m_iConnectObj, pStub,
                            pRequest.m_iLvDL, pRequest.m_iLvUv, pRequest.m_iTimeStampG);
                        iProcessCount++;
                        // Each accepted request leaves the entry's list, so a fully processed
                        // entry ends up empty and is removed below.
                        info.m_ObjList.Remove(objRequestTmp);
                    }

                    if (info.m_ObjList.Count == 0)
                    {
                        bDeleteStub = true;
                    }
                }
                else
                {
                    bDeleteStub = true;
                }
                if (bDeleteStub)
                {
                    m_lsConnectRequest.Remove( info);
                }
            }
        }
        /// <summary>
        /// A known object gets a connected copy for the stub, takes the requested levels if
        /// OnConnectedObjectSyncLevelChange approves, and starts streaming from 0. An unknown ID is
        /// answered with DR_NOT_FOUND and timestamp 0.
        /// </summary>
        void _AcceptConnect(int theObjTypeID, GDsStub pStub,
            int iLvDL, int iLvUL, int iTimeStamp)
        {
            GScSyncObj pSyncObj = (GScSyncObj)FindSyncBase(theObjTypeID, GScSyncBase.META_CLASS.prop_NormalObj);
            if (pSyncObj != null)
            {
                GScConnectedSyncObj pConnectedSyncObj = null;
                GDsStubTypeID rSyncStubID = new GDsStubTypeID(pStub.StubType(), pStub.StubID());
                pConnectedSyncObj = (GScConnectedSyncObj)_CreateConnectedSyncBase(pSyncObj, rSyncStubID);
                if (pSyncObj.OnConnectedObjectSyncLevelChange(pStub, iLvDL, iLvUL))
                {
                    pConnectedSyncObj.SyncLevel(iLvDL, iLvUL);
                }
                pConnectedSyncObj.SendStreamingMessage(0);
            }
            else
            {
                GScMsgDisconnect pReplyMsg = new GScMsgDisconnect();
                pReplyMsg.m_iSyncTypeID = theObjTypeID;
                pReplyMsg.m_eDisconnectRslt = GScSyncBase.DR_NOT_FOUND;
                pReplyMsg.m_iSyncTimeStamp = 0;
                pStub.SendMsg(pReplyMsg);
            }
        }
        /// <summary>
        /// Finds the sender's entry by linear search on stub type ID, creating one on first use;
        /// requests are appended in arrival order, and repeated requests for the same object are
        /// not merged.
        /// </summary>
        void _AddConnectRequest(int theObjTypeID, GDsStub pStub,
            int iLvDL, int iLvUL, int iTimeStamp)
        {
            GScRemoteRequestConnectInfo infoFound = null;
            foreach (GScRemoteRequestConnectInfo infoEach in m_lsConnectRequest)
            {
                if (infoEach.m_RemoteStub.CompareTo(pStub.StubTypeID()) == 0)
                {
                    infoFound = infoEach;
                    break;
                }
            }
            if (infoFound == null)
            {
                infoFound = new GScRemoteRequestConnectInfo();
                m_lsConnectRequest.Add(infoFound);
                // The entry stores its own GDsStubTypeID built from the sender's, which
                // _ProcessConnectRequest later uses to look up the running stub.
                infoFound.m_RemoteStub = new GDsStubTypeID(pStub.StubTypeID());
            }
            if (infoFound == null)
            {
                GUtDebug.Print("GScSyncSystem::_AddConnectRequest", "failed .. error 1");
                return;
            }
            GScConnectRequest objRequest = new GScConnectRequest();
            objRequest.m_iConnectObj = theObjTypeID;
            objRequest.m_iLvDL = iLvDL;
            objRequest.m_iLvUv = iLvUL;
            objRequest.m_iTimeStampG = iTimeStamp;

            infoFound.m_ObjList.Add(objRequest);
        }

        /// <summary>
        /// Returns the caller-maintained counter, not a count taken from the stub records.
        /// </summary>
        int _CountConnectedObjects()
        {
            return m_iNumConnectedSyncBase;
        }
    }

}
