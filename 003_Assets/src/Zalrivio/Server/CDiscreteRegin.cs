/*
 * Holds the fixed settings of a discrete region in private fields and exposes them through the
 * CBaseRegion contract. The constructor sets a weight of 1.0, an empty name and scene file, ID 0,
 * and a create count of 0, so the region is not auto-created by default.
 */
using System;

namespace Zalrivio.Server
{
    public class CDiscreteRegin : CBaseRegion
    {
        public override int RegionID()
        {
            // The stored ID is unsigned, so values above int.MaxValue come back negative; for
            // example, 4294967295 returns -1.
            return (int)m_iRegionID;
        }

        public override string Name()
        {
            return m_sName;
        }

        public override string SceneFile()
        {
            return m_sFilename;
        }

        public override float Weight()
        {
            return m_fLoadWeight;
        }

        public override bool AutoCreate()
        {
            // A maximum create count of 0 or below means no automatic creation, and any count of 1
            // or more turns it on.
            return m_iCountMaxCreate >= 1;
        }

        public override void GetMapName(ref string swName)
        {
        }

        public CDiscreteRegin()
        {
            m_fLoadWeight = 1.0f;
            m_sName = string.Empty;
            m_sFilename = string.Empty;
            m_iCountMaxCreate = 0;
            m_iRegionID = 0;
        }

        private float m_fLoadWeight;
        private string m_sName;
        private string m_sFilename;
        private int m_iCountMaxCreate;
        private UInt32 m_iRegionID;
    }
}
