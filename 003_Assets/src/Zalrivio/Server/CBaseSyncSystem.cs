/*
 * Keeps two lookup tables of synchronized entities, one for object entities and one for map
 * entities. Each table is split by entity type into a dictionary keyed by entity ID. Entities add
 * and remove themselves through their own RegisterEntityID and UnRegisterEntityID methods, and the
 * getters here find them again by type and ID or by a combined UID.
 */
using System.Collections.Generic;

namespace Zalrivio.Server
{
    public class CBaseSyncSystem : GLib.Network.GScSyncSystem
    {
        public CBaseSyncSystem(float fUpdateTimeInterval) : base(fUpdateTimeInterval)
        {
            // Each array has 255 slots, so valid entity types are 0 through 254, and any other
            // type makes the getters below throw IndexOutOfRangeException. Slots start as null and
            // are filled the first time they are requested.
            m_pmapObjEntity = new Dictionary<int, CObjEntity>[255];
            m_pmapMapEntity = new Dictionary<int, CMapEntity>[255];
        }

        ~CBaseSyncSystem()
        {
        }

        public Dictionary<int, CObjEntity> GetObjEntityMap(int iEntityType)
        {
            if (m_pmapObjEntity[iEntityType] == null)
            {
                m_pmapObjEntity[iEntityType] = new Dictionary<int, CObjEntity>();
            }
            return m_pmapObjEntity[iEntityType];
        }

        public CObjEntity GetObjEntity(int iEntityType, int iEntityID)
        {
            // Asking for a type that has not been used yet creates an empty dictionary for it as a
            // side effect.
            Dictionary<int, CObjEntity> thePtrFinder = GetObjEntityMap(iEntityType);
            if (thePtrFinder == null)
            {
                return null;
            }
            CObjEntity pFind = null;
            // TryGetValue leaves pFind null when the ID is absent, so a miss returns null instead
            // of throwing.
            thePtrFinder.TryGetValue(iEntityID, out pFind);
            return pFind;
        }

        public CObjEntity GetObjEntity(int iUID)
        {
            // The UID carries both type and ID, and the GScBase helpers split it so the lookup
            // uses the same pair that was given at registration.
            int iEntityType = GLib.Network.GScBase.GetSyncType(iUID);
            int iEntityID = GLib.Network.GScBase.GetSyncID(iUID);
            return GetObjEntity(iEntityType, iEntityID);
        }

        public Dictionary<int, CMapEntity> GetMapEntityMap(int iEntityType)
        {
            if (m_pmapMapEntity[iEntityType] == null)
            {
                m_pmapMapEntity[iEntityType] = new Dictionary<int, CMapEntity>();
            }
            return m_pmapMapEntity[iEntityType];
        }

        public CMapEntity GetMapEntity(int iEntityType, int iEntityID)
        {
            Dictionary<int, CMapEntity> theMapFinder = GetMapEntityMap(iEntityType);
            if (theMapFinder == null)
            {
                return null;
            }
            CMapEntity pMapFind = null;
            theMapFinder.TryGetValue(iEntityID, out pMapFind);
            return pMapFind;
        }

        private Dictionary<int, CObjEntity>[] m_pmapObjEntity;
        private Dictionary<int, CMapEntity>[] m_pmapMapEntity;
    }
}
