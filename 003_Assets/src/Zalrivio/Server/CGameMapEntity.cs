/*
 * Links a synchronized map entity to an entity system. SetEntitySystem stores the system and
 * attaches its sync system, and after that the connect, insert and erase events are forwarded to
 * that system's hooks. New containers are created as CGameMeContainer instances bound to this map,
 * and the entity type is a plain value stored on each instance.
 */
namespace Zalrivio.Server
{
    public class CGameMapEntity : CMapEntity
    {
        public CGameMapEntity()
        {
        }

        ~CGameMapEntity()
        {
        }

        public override void OnConnected()
        {
            // When no entity system is attached, the connect event is dropped.
            if (m_pSystem != null)
            {
                m_pSystem.OnMapEntityConnected(this);
            }
        }

        public override void OnDisconnected(int eDisconnectRslt)
        {
        }

        public override int EntityType()
        {
            return m_sciScMapType;
        }

        public void EntityType(int iType)
        {
            m_sciScMapType = iType;
        }

        public override GLib.Network.GScContainer NewContainer()
        {
            return new CGameMeContainer(this);
        }

        public override void OnContainerInserted(GLib.Network.GScContainer pContainer)
        {
            // Inserted containers are reported only while ConnectionState() returns 3, and the
            // cast assumes every container was created by NewContainer.
            if (_GetEsvSyncSystem() != null && ConnectionState() == 3)
            {
                CGameMeContainer pGameMeContainer = (CGameMeContainer)pContainer;
                m_pSystem.OnMapEntityInserted(pGameMeContainer);
            }
        }

        public override void OnErase(GLib.Network.GScContainer pContainer)
        {
            if (m_pSystem != null && ConnectionState() == 3)
            {
                CGameMeContainer pGameMeContainer = (CGameMeContainer)pContainer;
                m_pSystem.OnMapEntityErase(pGameMeContainer);
            }
        }

        public void SetEntitySystem(CBaseEntitySystem pSystem)
        {
            // A null argument is ignored, which leaves any earlier system and sync system in
            // place.
            if (pSystem != null)
            {
                m_pSystem = pSystem;
                SetSyncSystem(m_pSystem.GetSyncSystem());
            }
        }

        public void ClearAll()
        {
            // Clears the base class's container collection directly rather than erasing the
            // containers one at a time.
            _GetContainerMap().Clear();
        }

        private int m_sciScMapType;
        private CBaseEntitySystem m_pSystem;
    }
}
