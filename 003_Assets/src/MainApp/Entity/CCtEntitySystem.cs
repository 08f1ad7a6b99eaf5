/*
 * Keeps client-side object entities in step with the map containers that a sync stub delivers. A
 * CScMsgCreateMap message makes or resets a CGameMapEntity and connects it to the sending stub.
 * When that map reports connected, OnMapEntityConnected matches its containers against
 * m_EntityObjMap, queues kept and new objects in m_lsDelayLoad and drops the rest, and repeated
 * DelayLoadProecss calls then connect the queue a few at a time. After that, single inserts and
 * erases connect or remove one object directly. Entities are built by the OnEventCreateEntity
 * delegate, and the client's own entity (DefClientEntityType plus ClientID) survives erase and
 * refresh.
 */
using System;
using System.Collections.Generic;
using GLib;
using GLib.Network;

namespace Zalrivio.Server
{
    /// <summary>
    /// CCtEntity物件與Sync系統綁定在一起，可直接連線。
    /// </summary>
    public class CCtEntitySystem : CBaseEntitySystem, IDisposable
    {
        /// <summary>
        /// 由System取得一Entity回呼函式。
        /// </summary>
        public delegate CGameObjEntity FnEventCreateEntity(int iEntityType, int iEntityID, CCtClient client);
        /// <summary>
        /// Connect之前回呼。
        /// </summary>
        public delegate void FnEventObjEntityBeforeConnect(CGameObjEntity obj, ref bool bConnect);
        /// <summary>
        /// 連線回呼。
        /// </summary>
        public delegate void FnEventObjEntityConnected(CGameObjEntity obj);
        /// <summary>
        /// 離線回呼。
        /// </summary>
        public delegate void FnEventObjEntityLeave(CGameObjEntity obj);
        /// <summary>
        /// Map被寫入回呼。
        /// </summary>
        public delegate void FnEventMapEntityInserted(CGameMeContainer pContainer);
        /// <summary>
        /// Map連線回呼。
        /// </summary>
        public delegate void FnEventMapEntityConnected(CGameMapEntity pMapEntity);
        /// <summary>
        /// 回呼。
        /// </summary>
        public FnEventCreateEntity OnEventCreateEntity;
        /// <summary>
        /// 回呼。
        /// </summary>
        public FnEventObjEntityBeforeConnect OnEventBeforeConnect;
        /// <summary>
        /// 回呼。
        /// </summary>
        public FnEventObjEntityConnected OnEventObjEntityConnected;
        /// <summary>
        /// 回呼。
        /// </summary>
        public FnEventObjEntityLeave OnEventObjEntityLeave;
        /// <summary>
        /// 回呼。
        /// </summary>
        public FnEventMapEntityInserted OnEventMapEntityInserted;
        /// <summary>
        /// 回呼。
        /// </summary>
        public FnEventMapEntityConnected OnEventMapEntityConnected;
        #region instance members
        /// <summary>
        /// Maps made by _OnRecvCreateMap, keyed by GetSyncTypeID(map type, map ID); a second
        /// CreateMap for the same key resets the stored map instead of adding another.
        /// </summary>
        private Dictionary<int, CGameMapEntity> m_EntitySyncMaps = new Dictionary<int, CGameMapEntity>(); // Container type, Container id#       
        /// <summary>
        /// Object entities keyed by container ID, the sync type-ID that GetSyncType and GetSyncID
        /// split apart; _CreateObjEntity adds with Dictionary.Add, so callers look the key up first
        /// and create only on a miss.
        /// </summary>
        private Dictionary<int, CGameObjEntity> m_EntityObjMap = new Dictionary<int, CGameObjEntity>();
        /// <summary>
        /// Filled in container order by OnMapEntityConnected and drained from the front by
        /// DelayLoadProecss; every removal path also takes the object out of here, so a dropped
        /// object is not connected later.
        /// </summary>
        private List<CGameObjEntity> m_lsDelayLoad = new List<CGameObjEntity>(); // 初次進入遊戲，用來慢慢add to world.
        /// <summary>
        /// Map whose ConnectSyncStubTypeID the queued objects connect to; replaced on each
        /// OnMapEntityConnected.
        /// </summary>
        private CGameMapEntity m_pDelayMap;
        private float m_fSafeDisconnectTime = 10.0f; // 當Entity離線時，10秒不做RemoveFromWorld主機的動作，詳見CGameObjEntity::OnDisconnect()
        /// <summary>
        /// When false, OnMapEntityInserted ignores some inserts, chosen by m_bConnectOtherPlays;
        /// OnMapEntityConnected does not read this flag.
        /// </summary>
        private bool m_bConnectAllEntity = true; // 是否連線所有Entities
        private bool m_bConnectOtherPlays = true;// 是否連線其它玩家
        private bool m_bLeavingRegion = false;
        #endregion

        /// <summary>
        /// 建構。
        /// </summary>
        public CCtEntitySystem()
        {
        }

        ~CCtEntitySystem()
        {
            Dispose();
        }

        /// <summary>
        /// 釋放資源。
        /// </summary>
        public void Dispose()
        {
            // Each collection is cleared and then nulled, so no other member can be called after
            // Dispose; m_pDelayMap.ClearAll also empties that map's own contents.
            if (m_EntitySyncMaps != null)
            {
                m_EntitySyncMaps.Clear();
                m_EntitySyncMaps = null;
            }
            if (m_EntityObjMap != null)
            {
                m_EntityObjMap.Clear();
                m_EntityObjMap = null;
            }
            if (m_lsDelayLoad != null)
            {
                m_lsDelayLoad.Clear();
                m_lsDelayLoad = null;
            }
            if (m_pDelayMap != null)
            {
                m_pDelayMap.ClearAll();
                m_pDelayMap = null;
            }
        }

        /// <summary>
        /// MAP資料被寫入時會回呼。詳見CGameMeEvent。
        /// </summary>
        /// <param name="pContainer">擴充過的Container。</param>
        public override void OnMapEntityInserted(CGameMeContainer pContainer)
        {
            GUtDebug.Print(string.Format("  CCtEntitySystem::OnMapEntityInserted--{0}", pContainer.ContainerID()));
            CGameObjEntity pObjEntity = null;
            // With filtering on, a true m_bConnectOtherPlays lets through only containers whose
            // sync type is the client entity type, and a false one lets through only this client's
            // own container.
            if (false == m_bConnectAllEntity)
            {
                if (m_bConnectOtherPlays)
                {
                    if (CCtEntitySystem.DefClientEntityType() != GScBase.GetSyncType(pContainer.ContainerID()))
                        return;
                }
                else
                {
                    int iSync = GScBase.GetSyncTypeID(CCtEntitySystem.DefClientEntityType(), (int)(GetClient().ClientID));
                    if (pContainer.ContainerID() != iSync)
                        return;
                }
            }

            // An object already known under this container ID is reused and only reconnected;
            // otherwise one is built from the type and ID split out of the container ID, and a
            // null from the creator ends the call without any event.
            m_EntityObjMap.TryGetValue(pContainer.ContainerID(), out pObjEntity);
            if (pObjEntity == null)
                pObjEntity = _CreateObjEntity(GScBase.GetSyncType(pContainer.ContainerID()), GScBase.GetSyncID(pContainer.ContainerID()));
            if (null == pObjEntity)
                return;

            // Connects to the stub the container names, subject to the OnEventBeforeConnect veto,
            // and only after that raises OnEventMapEntityInserted.
            _ConnectObjEntity(pObjEntity, pContainer.ConnectSyncStubID());
            if (OnEventMapEntityInserted != null)
                OnEventMapEntityInserted(pContainer);
        }

        /// <summary>
        /// MAP資料被刪除時會回呼。詳見CGameMeEvent。
        /// </summary>
        /// <param name="pContainer">擴充過的Container。</param>
        public override void OnMapEntityErase(CGameMeContainer pContainer)
        {
            CGameMapEntity map = pContainer.GetGameMapEntity();
            // Type-ID of this client's own entity, used to tell the local player's container apart
            // from all others.
            int iClientID = GScBase.GetSyncTypeID(CCtEntitySystem.DefClientEntityType(), (int)GetClient().ClientID);
            // If the container has no map, nothing is done, and any object for it stays in
            // m_EntityObjMap.
            if (null != map)
            {
                CGameObjEntity pObjEntity = null;
                m_EntityObjMap.TryGetValue(pContainer.ContainerID(), out pObjEntity);
                if (pObjEntity != null)
                {
                    CGameObjEntity pEntity = pObjEntity;
                    GLib.GUtDebug.Print(string.Format("CCtEntitySystem_OnMapEntityErase--{0}", pContainer.ContainerID()));
                    // The leave event fires for the own entity and for others, before any
                    // disconnect or removal.
                    if (OnEventObjEntityLeave != null)
                        OnEventObjEntityLeave(pEntity);

                    // The own entity is only disconnected: it stays in m_EntityObjMap and its
                    // container is not erased, because the method returns before map.Erase.
                    if (iClientID == pContainer.ContainerID())
                    {
                        pEntity.Disconnect(); // 只會斷線。由回呼來決定去留。
                        return;
                    }
                    else
                    {
                        // Other entities are taken out of the load queue, unregistered and
                        // dropped, and their container is then erased below.
                        m_lsDelayLoad.Remove(pEntity);
                        pEntity.UnRegisterEntityID();
                        m_EntityObjMap.Remove(pContainer.ContainerID());
                    }
                }
                // Also reached when no object was found, so an unknown container is still erased
                // from the map.
                map.Erase(pContainer);
            }
        }

        /// <summary>
        /// MAP已取得回呼。詳見CGameMeEvent。
        /// </summary>
        /// <param name="pMapEntity">擴充過的MAP類別。</param>
        public override void OnMapEntityConnected(CGameMapEntity pMapEntity)
        {
            GUtDebug.Print("CCtEntitySystem::OnMapEntityConnected");
            // The event fires before m_pDelayMap and the queue are reset, so handlers still see
            // the previous queue.
            if (OnEventMapEntityConnected != null)
                OnEventMapEntityConnected(pMapEntity);

            CGameMeContainer container = null;

            // An empty map is only logged; processing goes on, so every known object except the
            // own entity is dropped below.
            if (pMapEntity.Size() == 0)
                GUtDebug.Print("CCtEntitySystem::OnMapEntityConnected", string.Format("MapEntity Empty MapID({0})", pMapEntity.SyncID()));
            m_pDelayMap = pMapEntity;
            m_lsDelayLoad.Clear(); // 初次進入遊戲，用來慢慢add to world.

            // Snapshot of all known objects; each one matched by a container is removed from it,
            // leaving the ones that vanished. Example: known {A, B, own}, map holds {B, C}: B is
            // disconnected and queued, C is created and queued, A is dropped, own is kept.
            Dictionary<int, CGameObjEntity> AllObj = new Dictionary<int, CGameObjEntity>();
            foreach (var pair in m_EntityObjMap)
            {
                AllObj.Add(pair.Key, pair.Value);
            }

            Dictionary<int, GLib.Network.GScContainer> dict = pMapEntity.GetContainerMap();
            CGameObjEntity pObjEntity = null;
            foreach (var pair in dict)
            {
                container = (CGameMeContainer)pair.Value;
                m_EntityObjMap.TryGetValue(pair.Key, out pObjEntity);
                if (pObjEntity == null)
                {
                    // not found, create new and insert into map.
                    pObjEntity = _CreateObjEntity(GScBase.GetSyncType(container.ContainerID()), GScBase.GetSyncID(container.ContainerID()));
                }
                else
                {
                    // A known object is disconnected so DelayLoadProecss can connect it again, to
                    // the new map's stub.
                    pObjEntity.Disconnect();
                    AllObj.Remove(container.ContainerID());
                }
                if (pObjEntity != null)
                {
                    // Objects the creator delegate could not build are left out of the queue.
                    m_lsDelayLoad.Add(pObjEntity);
                }
            }

            // 移除這一次更新之後已經不見的物件
            // read to remove list
            int iClientID = GScBase.GetSyncTypeID(CCtEntitySystem.DefClientEntityType(), (int)(GetClient().ClientID));
            // The own entity is never dropped here, even when the new map lacks its container.
            AllObj.Remove(iClientID);
            // Each vanished object gets the leave event, is unregistered, dequeued and removed
            // from m_EntityObjMap.
            foreach (var pair in AllObj)
            {
                if (OnEventObjEntityLeave != null)
                    OnEventObjEntityLeave(pair.Value);

                pair.Value.UnRegisterEntityID();
                m_lsDelayLoad.Remove(pair.Value);
                m_EntityObjMap.Remove(pair.Key);
            }
        }

        public override void OnObjEntityConnected(CGameObjEntity pEntity)
        {
            if (OnEventObjEntityConnected != null)
                OnEventObjEntityConnected(pEntity);
        }

        /// <summary>
        /// Unregisters and forgets every object and every map and empties the queue; m_pDelayMap
        /// keeps its reference.
        /// </summary>
        public void ClearAll()
        {
            m_lsDelayLoad.Clear();
            foreach (var pObj in m_EntityObjMap.Values)
            {
                pObj.UnRegisterEntityID();
            }
            m_EntityObjMap.Clear();

            foreach (CGameMapEntity map in m_EntitySyncMaps.Values)
            {
                map.UnRegisterEntityID();
            }
            m_EntitySyncMaps.Clear();
        }

        public CCtClient GetClient()
        {
            // The parent app must be a CCtClient, otherwise the cast throws InvalidCastException.
            return (CCtClient)GetParentApp();
        }

        /// <summary>
        /// Pops entries from the front and connects up to iCount of them to m_pDelayMap's stub;
        /// entries whose SyncTypeID() is 0 are popped and discarded without using up the count.
        /// Example: queue [X(0), Y, Z, W] with iCount 2: X is discarded, Y and Z are connected, W
        /// waits for the next call.
        /// </summary>
        public void DelayLoadProecss(int iCount)
        {
            if (m_lsDelayLoad.Count > 0)
            {
                CGameObjEntity pObjEntity = m_lsDelayLoad[0]; m_lsDelayLoad.RemoveAt(0);
                while (iCount > 0)
                {
                    if (pObjEntity.SyncTypeID() != 0)
                    {
                        _ConnectObjEntity(pObjEntity, m_pDelayMap.ConnectSyncStubTypeID());
                        iCount--;
                    }

                    if (iCount > 0 && m_lsDelayLoad.Count > 0)
                    {
                        pObjEntity = m_lsDelayLoad[0]; m_lsDelayLoad.RemoveAt(0);
                    }
                    else
                    {
                        pObjEntity = null;
                        break;
                    }
                }
            }
        }

        protected override bool _Initialize()
        {
            // Map creation is the only message this system registers, routed to _OnRecvCreateMap.
            RegisterMsg(new CScMsgCreateMap(), _OnRecvCreateMap);
            return true;
        }


        private void _OnRecvCreateMap(GDsMsg pMsg, GDsStub pStub)
        {// 目前是在StandAlone使用，若要用在CS_Model的話，必須考慮stub type及 stub id，或者raw stub.
            CScMsgCreateMap create_map = (CScMsgCreateMap)pMsg;
            GUtDebug.Print("CCtEntitySystem.OnCreateMap", string.Format("Connect to Type {0} ID {1}", pStub.StubType(), pStub.StubID()));
            CGameMapEntity map = null;
            // Key built from the message's map type and map ID, in the same form as the
            // m_EntitySyncMaps keys.
            int iSyncTypeID = GScBase.GetSyncTypeID((int)create_map.m_iMapType, create_map.m_iMapID);
            m_EntitySyncMaps.TryGetValue(iSyncTypeID, out map);
            if (map != null)
            {
                GUtDebug.Print("CCtEntitySystem.OnCreateMap", string.Format(" Map Type {0} id {1}, clear old map", create_map.m_iMapType, create_map.m_iMapID));
                // An existing map is disconnected, emptied and has its timestamps reset, but keeps
                // its registration and its entry in m_EntitySyncMaps.
                map.Disconnect(); // disconnect not clear.
                map.ClearAll();
                map.InitTimeStamp(65535, 0);
            }
            else
            {
                // A new map is bound to this system, typed, registered under the map ID and stored
                // before it connects.
                map = new CGameMapEntity();
                map.SetEntitySystem(this);
                map.EntityType((int)create_map.m_iMapType);
                map.RegisterEntityID(create_map.m_iMapID);
                m_EntitySyncMaps.Add(iSyncTypeID, map);
            }
            // Both paths connect the map to the stub the message came from, using that stub's type
            // and ID.
            map.Connect(new GDsStubTypeID(pStub.StubType(), pStub.StubID()), 0);
        }


        private CGameObjEntity _CreateObjEntity(int iType, int iId)
        {
            CGameObjEntity pEntity = null;
            int iSyncTypeID = GScBase.GetSyncTypeID(iType, iId);
            // Callers reach this only on a miss; Dictionary.Add below throws if the key is already
            // present.
            m_EntityObjMap.TryGetValue(iSyncTypeID, out pEntity);
            if (pEntity == null)
            {
                pEntity = _NewGameEntity(iType, iId); // note order: _NewGameEntity() > entity_type() >register id()
            }
            if (pEntity == null)
                return null;
            
            // The entity is bound to this system and to the parent CApp's sync system before its
            // ID is registered, then stored under its type-ID.
            pEntity.SetEntitySystem(this);
            int iEntitySyncID = GScBase.GetSyncID(iId);
            pEntity.SetSyncSystem(((CApp)GetParentApp()).GetSyncSystem());
            pEntity.RegisterEntityID(iEntitySyncID);
            m_EntityObjMap.Add(iSyncTypeID, pEntity); // client object.
            return pEntity;
        }

        /// <summary>
        /// 註冊ID後，使用函數。
        /// </summary>
        /// <param name="pEntity">汎用物件。</param>
        public void InsertEntity(CGameObjEntity pEntity)
        {
            // Dictionary.Add throws when GetUID() is already a key.
            m_EntityObjMap.Add(pEntity.GetUID(), pEntity);
        }

        /// <summary>
        /// 註冊ID前，清理物件使用，避免ID重覆造成錯誤。
        /// </summary>
        /// <param name="iOID">序號SCID，詳見CBaseSyncSystem::GetSCID。</param>
        public void RemoveEntity(int iOID)
        {
            CGameObjEntity pEntity = null;
            // Unknown IDs are ignored; a found entity is unregistered, dequeued and dropped.
            if (m_EntityObjMap.TryGetValue(iOID, out pEntity))
            {
                pEntity.UnRegisterEntityID();
                m_lsDelayLoad.Remove(pEntity);
                m_EntityObjMap.Remove(iOID);
            }
        }

        private void _ConnectObjEntity(CGameObjEntity pEntity, GDsStubTypeID conID)
        {
            // Connecting is the default; OnEventBeforeConnect may set bConnect to false, which
            // leaves the entity unconnected but still in m_EntityObjMap.
            bool bConnect = true;
            if (OnEventBeforeConnect != null)
                OnEventBeforeConnect(pEntity, ref bConnect);
            if (bConnect)
                pEntity.Connect(conID, 0);
        }

        /// <summary>
        /// Entity物件，由派生的SystemObj擴充建立。
        /// </summary>
        /// <param name="iType">CCtEntities。</param>
        /// <returns>GameEntitu的Child實例。</returns>
        private CGameObjEntity _NewGameEntity(int iType, int iID)
        {
            CGameObjEntity pEntity = null;
            // With no creator delegate, or when it returns null, the failure is logged and null is
            // returned; the entity type is set only on success.
            if (OnEventCreateEntity != null)
                pEntity = OnEventCreateEntity(iType, iID, GetClient());
            if (pEntity == null)
                GUtDebug.Print("_NewGameEntity", string.Format("GameEntity not Crated type {0}", iType));
            else
                pEntity.EntityType(iType);
            return pEntity;
        }

    }
}
