using System;
using GLib.Network;
using Zalrivio.Server;

namespace Game
{
    /// <summary>
    /// A player seen by the TCP game client: wraps the synced player entity that the entity system connects
    /// </summary>
    public class ClientPlayer
    {
        public ClientPlayer()
        {
            m_SyncEntity = new CGameObjEntity();
        }

        public CGameObjEntity GetSyncEntity()
        {
            return m_SyncEntity;
        }

        public void SetSyncSystem(GScSyncSystem pSyncSystem)
        {
            m_SyncEntity.SetSyncSystem(pSyncSystem);
        }

        // the entity system registers the entity under this type and id after creating it
        public void SetTypeID(int iType, int iID)
        {
            m_SyncEntity.EntityType(iType);
            m_iOID = GScBase.GetSyncTypeID(iType, GScBase.GetSyncID(iID));
        }

        public int GetOID()
        {
            return m_iOID;
        }

        public void SetAsSelf(bool bSelf)
        {
            m_bSelf = bSelf;
        }

        // called when the entity has connected: the player is ready
        public void OnInitialize(CCtGameStage stage)
        {
            m_Stage = stage;
            m_bInitialized = true;
        }

        public bool Initialized
        {
            get { return m_bInitialized; }
        }

        public void Update()
        {
            // the player's state arrives through its sync entity; nothing runs per frame
        }

        private CGameObjEntity m_SyncEntity;
        private CCtGameStage m_Stage;
        private int m_iOID;
        private bool m_bSelf;
        private bool m_bInitialized;
    }
}
