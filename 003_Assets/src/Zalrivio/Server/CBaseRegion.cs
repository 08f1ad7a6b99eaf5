/*
 * Describes a world region as an abstract contract in which subclasses supply the ID, name, scene
 * file, load weight, auto-create flag and map name. At this level Type defaults to unknown and
 * SetBelonging does nothing.
 */
using System;

namespace Zalrivio.Server
{
    public abstract class CBaseRegion
    {
        public enum CWrRegionType
        {
            ESV_RG_TYPE_UNKNOWN,
            ESV_RG_TYPE_DISCRETE,
            ESV_RG_TYPE_CONTINUOUS
        }

        public CBaseRegion()
        {
        }

        ~CBaseRegion()
        {
        }

        public abstract int RegionID();

        public abstract string Name();

        public abstract string SceneFile();

        public abstract float Weight();

        public abstract bool AutoCreate();

        public abstract void GetMapName(ref string swName);

        public void SetBelonging(int iServerManagerID, int iCellServerID)
        {
        }

        public virtual CBaseRegion.CWrRegionType Type()
        {
            return CBaseRegion.CWrRegionType.ESV_RG_TYPE_UNKNOWN;
        }
    }
}
