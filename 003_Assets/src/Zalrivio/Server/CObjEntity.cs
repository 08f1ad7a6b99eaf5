/*
 * Base for object entities that list themselves in the object-entity table of the sync system, its
 * white pages. RegisterEntityID files the entity under its entity type and the given ID.
 * UnRegisterEntityID removes it using the stored sync type and ID, and the finalizer calls
 * UnRegisterEntityID as well.
 */
using System.Collections.Generic;

namespace Zalrivio.Server
{
    public abstract class CObjEntity : GLib.Network.GScSyncObj
    {
        public CObjEntity(int iElementCount) : base(iElementCount)
        {
        }

        ~CObjEntity()
        {
            UnRegisterEntityID();
        }

        ///<summary>
        ///Registers this entity in the white pages under its entity type and the given entity ID.
        ///</summary>
        public void RegisterEntityID(int iEntityID)
        {
            int iEntityType = this.EntityType();
            // A CBaseSyncSystem has to be attached beforehand, because a null sync system makes
            // this line throw NullReferenceException.
            Dictionary<int, CObjEntity> thePtrAssignee = this._GetEsvSyncSystem().GetObjEntityMap(iEntityType);
            // A duplicate ID leaves the earlier entry in place, yet this entity still records the
            // pair as its own sync type ID.
            if (!thePtrAssignee.ContainsKey(iEntityID))
            {
                thePtrAssignee.Add(iEntityID,
                    this);
            }
            this.RegisterSyncTypeID(iEntityType, iEntityID);
        }

        public void UnRegisterEntityID()
        {
            if (this._GetEsvSyncSystem() != null)
            {
                //> find the white-page using the sync type as key.
                Dictionary<int, CObjEntity> theIter = this._GetEsvSyncSystem().GetObjEntityMap(this.SyncType());
                // A sync ID of 0 counts as never registered, so nothing is removed.
                if (theIter != null && this.SyncID() != 0)
                {
                    int key = this.SyncID();
                    theIter.Remove(key);
                }
            }
            UnRegisterSyncTypeID();
        }

        public int EntityID()
        {
            return this.SyncID();
        }

        public void EntityID(int iID)
        {
            // This changes only the sync ID under the current sync type; the white-page table is
            // not updated, unlike in RegisterEntityID.
            this.RegisterSyncTypeID(this.SyncType(), iID);
        }

        public abstract int EntityType();

        private CBaseSyncSystem _GetEsvSyncSystem()
        {
            return (CBaseSyncSystem)this.m_pSyncSystem;
        }
    }
}
