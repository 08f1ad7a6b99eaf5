/*
 * Base for map entities that list themselves in the map-entity table of their sync system.
 * RegisterEntityID files the entity under its EntityType and the given ID, and records the same
 * pair as its sync type ID. UnRegisterEntityID, which the finalizer also runs, removes the entity
 * using the recorded sync type and ID.
 */
namespace Zalrivio.Server
{
    public abstract class CMapEntity : GLib.Network.GScSyncMap
    {
        public CMapEntity()
        {
        }

        ~CMapEntity()
        {
            UnRegisterEntityID();
        }

        public void RegisterEntityID(int iEntityID)
        {
            int iEntityType = EntityType();
            // A CBaseSyncSystem has to be attached first, because a null sync system makes this
            // line throw NullReferenceException.
            var container = this._GetEsvSyncSystem().GetMapEntityMap(iEntityType);
            // An ID that is already in the table keeps its existing entry, but this entity's sync
            // type ID is still set below.
            if (!container.ContainsKey(iEntityID))
            {
                container.Add(iEntityID, this);
            }
            this.RegisterSyncTypeID(iEntityType, iEntityID);
        }

        public void UnRegisterEntityID()
        {
            if (this._GetEsvSyncSystem() != null)
            {
                var theIter = this._GetEsvSyncSystem().GetMapEntityMap(SyncType());
                // A sync ID of 0 is treated as never registered, so nothing is removed from the
                // table.
                if (SyncID() != 0 && theIter != null)
                {
                    int key = SyncID();
                    theIter.Remove(key);
                }
            }
            UnRegisterSyncTypeID();
        }

        public abstract int EntityType();

        internal CBaseSyncSystem _GetEsvSyncSystem()
        {
            return (CBaseSyncSystem)m_pSyncSystem;
        }
    }
}
