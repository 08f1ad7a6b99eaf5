/*
 * Represents a synchronized game object that reports its lifecycle to an entity system and to
 * optional delegates. After SetEntitySystem stores the system and attaches its sync system,
 * connect, disconnect, group changes and sync-role results are forwarded to the system's hooks.
 * Element changes go only to OnEventChanged, while group changes go to the system first and then
 * to OnEventGroupChanged. The region ID, region instance ID and network latency are registered as
 * sync elements in the constructor, but entity type and account ID travel only in first-time
 * serialization. On connect and disconnect the entity caches the stub ID of the sync server it is
 * linked to.
 */
using System;
using System.Collections.Generic;

namespace Zalrivio.Server
{
    public class CGameObjEntity : CObjEntity
    {
        public delegate void FnOnChanged( CGameObjEntity obj, int iElementPos, GLib.Network.GScElement ele, GLib.Network.GScElement.ValueType theLastValue );
        public delegate void FnOnGroupChanged( CGameObjEntity obj, int iGroupID );

        /// <summary>
        /// These listeners are optional and are skipped when null. Group changes reach
        /// OnEventGroupChanged after the entity system hook, and element changes reach only
        /// OnEventChanged.
        /// </summary>
        public CGameObjEntity.FnOnGroupChanged OnEventGroupChanged;
        public CGameObjEntity.FnOnChanged OnEventChanged;

        public CGameObjEntity() : base(0)
        {
            // Both region elements are set to 0 before registration, so GetRegionID and
            // GetRegionInstID read 0 until some other value is assigned.
            m_sciRegionID.Assign(0);
            RegisterSyncElement(m_sciRegionID, 10, 30002);
            m_sciRegionInstID.Assign(0);
            RegisterSyncElement(m_sciRegionInstID, 10, 30003);
            RegisterSyncElement(m_sciNetLatencyMs, 10, 0);
            // Latency values are kept within the range 0 through 300000.
            m_sciNetLatencyMs.SetRange(0, 300000, true);
        }

        public override int EntityType()
        {
            return m_sciEntityType;
        }

        public void EntityType(int iType)
        {
            m_sciEntityType = iType;
        }

        private UInt32 GetAccountID()
        {
            return m_iAccountID;
        }

        public UInt32 GetRegionInstID()
        {
            // The element's value is cast to UInt32, so a negative value comes back as a large
            // unsigned number; for example, -1 reads as 4294967295.
            return (UInt32)m_sciRegionInstID.Value();
        }

        public UInt32 GetRegionID()
        {
            return (UInt32)m_sciRegionID.Value();
        }

        public UInt32 GetLastRegionInstID()
        {
            return m_iLastRegionInstID;
        }

        public UInt32 GetLastRegionID()
        {
            return m_iLastRegionID;
        }

        ///<summary>
        ///unique id
        ///</summary>
        public int GetUID()
        {
            // GetUID and GetOID read the same SyncTypeID, so the two always return equal values.
            return this.SyncTypeID();
        }

        public int GetOID()
        {
            return this.SyncTypeID();
        }

        public override void OnConnected()
        {
            if (m_pSystem != null)
            {
                m_pSystem.OnObjEntityConnected(this);
                // The return value is discarded; the call runs only so that the sync server's stub
                // ID is cached in m_iSyncServerID.
                GetSyncServerID();
            }
        }

        public override void OnDisconnected(int eDisconnectRslt)
        {
            if (m_pSystem == null)
            {
                return;
            }
            GLib.Network.GScSyncSystem pSync = GetSyncSystem();
            GLib.GDsStubTypeID pStubID = ConnectSyncStubTypeID();
            int iConnType = pStubID.GetStubType();
            // Only stub types 233 and 249 update the cached server ID. It keeps the stub ID while
            // still connected and resets to 0 otherwise, and every other stub type leaves the
            // cached value untouched.
            if (iConnType == 233 || iConnType == 249)
            {
                if (pSync.IsConnected(this, pStubID))
                {
                    m_iSyncServerID = pStubID.GetStubID();
                }
                else
                {
                    m_iSyncServerID = 0;
                }
            }
            // The system hook runs after the server ID has been updated, so it sees the value as
            // it is after the disconnect.
            m_pSystem.OnObjEntityDisconnected(this);
        }

        public override void OnChanged(int iIdx, GLib.Network.GScElement pElement, GLib.Network.GScElement.ValueType theLastValue)
        {
            if (OnEventChanged != null)
            {
                OnEventChanged(this, iIdx, pElement, theLastValue);
            }
        }

        public override void OnGroupChanged(int iChangedGroupID)
        {
            // The entity system learns of the group change before any delegate listener does.
            if (m_pSystem != null)
            {
                m_pSystem.OnObjEntityGroupChanged(this, iChangedGroupID);
            }
            if (OnEventGroupChanged != null)
            {
                OnEventGroupChanged(this, iChangedGroupID);
            }
        }

        public override void OnSyncRoleSwitched()
        {
            if (m_pSystem != null)
            {
                m_pSystem.OnSyncRoleSwitched(this);
            }
        }

        public override void OnSwitchSyncRoleFailed(int eRslt)
        {
            if (m_pSystem != null)
            {
                m_pSystem.OnSwitchSyncRoleFailed(this, eRslt);
            }
        }

        public void SetEntitySystem(CBaseEntitySystem pSystem)
        {
            if (pSystem != null)
            {
                m_pSystem = pSystem;
                SetSyncSystem(m_pSystem.GetSyncSystem());
            }
        }

        /// <summary>
        /// Unlike OnDisconnected, this never resets the cache to 0, so a missing sync system, a
        /// non-matching stub type or a lost connection all return the previously cached value.
        /// </summary>
        private int GetSyncServerID()
        {
            GLib.Network.GScSyncSystem pSync = GetSyncSystem();
            if (pSync != null)
            {
                GLib.GDsStubTypeID pStubID = ConnectSyncStubTypeID();
                int iConnType = pStubID.GetStubType();
                if (iConnType == 233 || iConnType == 249)
                {
                    if (pSync.IsConnected(this, pStubID))
                    {
                        m_iSyncServerID = pStubID.GetStubID();
                    }
                }
            }
            return m_iSyncServerID;
        }

        protected override bool _FirstTimeSerialFrom(GLib.GUtMemoryStream pStream)
        {
            // Base data comes first, then the entity type and account ID as 32-bit values, and
            // _FirstTimeSerialTo writes them in the same order. Changing the order or widths on
            // only one side would misread every field that follows.
            base._FirstTimeSerialFrom(pStream);
            pStream.Read(ref m_sciEntityType, 32);
            pStream.Read(ref m_iAccountID, 32);

            return true;
        }

        protected override bool _FirstTimeSerialTo(GLib.GUtMemoryStream pStream)
        {
            base._FirstTimeSerialTo(pStream);
            pStream.Write(m_sciEntityType, 32);
            pStream.Write(m_iAccountID, 32);

            return true;
        }

        private int m_sciEntityType;
        private int m_iSyncServerID;
        private GLib.Network.GScInteger m_sciRegionID = new GLib.Network.GScInteger();
        private GLib.Network.GScInteger m_sciRegionInstID = new GLib.Network.GScInteger();
        private GLib.Network.GScInteger m_sciNetLatencyMs = new GLib.Network.GScInteger();
        private UInt32 m_iAccountID;
        private UInt32 m_iLastRegionID;
        private UInt32 m_iLastRegionInstID;
        private List<GLib.GDsStubTypeID> m_tilTaskQueue = new List<GLib.GDsStubTypeID>();
        private bool m_bIsAuthor = true;
        private bool m_bIsEntityGhost;
        private CBaseEntitySystem m_pSystem;
    }
}
