/*
 * Pairs the stub that asked with its own copy of the destination route identity, so later changes
 * to id do not affect it.
 */
namespace GLib.Network
{
	internal class QuestEntity 
	{
        public QuestEntity(GDsStub pStubAsker, GDsRouteIdentifyInfo id)
		{
            m_pStubAsker = pStubAsker;

            m_DestRouteIDInfo = new GDsRouteIdentifyInfo(id);
		}

        private GDsStub m_pStubAsker;
        private GDsRouteIdentifyInfo m_DestRouteIDInfo;
	}
}
