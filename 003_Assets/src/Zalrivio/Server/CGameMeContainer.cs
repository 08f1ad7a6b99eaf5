/*
 * Wraps a sync container that belongs to one CGameMapEntity and carries a container type. The type
 * is 0 at construction and is serialized as a 32-bit field with the stream's guard byte turned
 * off.
 */
namespace Zalrivio.Server
{
    public class CGameMeContainer : GLib.Network.GScContainer
    {
        public CGameMeContainer(CGameMapEntity pMapEntity)
        {
            m_iContainerType = 0;
            _SetSyncMap(pMapEntity);
        }

        public override bool DoSerialize(GLib.Network.GDsSerializeStream pStream)
        {
            pStream.EnableGuardByte(false);
            pStream.Serialize(ref m_iContainerType, 32);
            return true;
        }

        public GLib.GDsStubTypeID ConnectSyncStubID()
        {
            if (_GetSyncMap() != null)
            {
                return _GetSyncMap().ConnectSyncStubTypeID();
            }
            // When there is no owning map, the result falls back to a stub ID built from two
            // zeros.
            return new GLib.GDsStubTypeID(0, 0);
        }

        public int ContainerType()
        {
            return m_iContainerType;
        }

        public CGameMapEntity GetGameMapEntity()
        {
            // The cast succeeds only because the constructor always binds a CGameMapEntity as the
            // sync map.
            return (CGameMapEntity)_GetSyncMap();
        }

        private int m_iContainerType;
    }
}
