/*
 * Stores discrete regions in a dictionary keyed by unsigned region ID and answers count and lookup
 * queries from it. Initialization looks for the WORLDTABLE key in the configuration. Both outcomes
 * print a message and return false, so CBaseWorld.Initialize reports failure and skips its success
 * message.
 */
using System.Collections.Generic;

namespace Zalrivio.Server
{
    public class CDiscreteWorld : CBaseWorld
    {
        public CDiscreteWorld()
        {
            m_mapRegions = new Dictionary<uint, CDiscreteRegin>();
        }

        ~CDiscreteWorld()
        {
        }

        ///<summary>
        ///get the number of regions
        ///</summary>
        public override int NumRegions()
        {
            return m_mapRegions.Count;
        }

        ///<summary>
        ///find a region by given id
        ///</summary>
        public override CBaseRegion FindRegion(uint iRegionID)
        {
            CDiscreteRegin pRegin = null;
            // A missing ID leaves pRegin null, so the lookup returns null rather than throwing.
            m_mapRegions.TryGetValue(iRegionID, out pRegin);
            return pRegin;
        }

        protected override bool _Initialize(GLib.GUtConfiguration pConfig)
        {
            pConfig.SelectBlock(string.Empty);
            string pWT = string.Empty;
            // Get reports whether the key exists; when it does, its value is read into swWT, but
            // nothing here loads a table from it.
            if (pConfig.Get("WORLDTABLE", out pWT))
            {
                string swWT = pWT;
                GLib.GUtDebug.Print("CWrDiscreteWorld::_Initialize", "Load World table FAIL !");
                return false;
            }
            GLib.GUtDebug.Print("CWrDiscreteWorld::_Initialize()", "Can't find the - WorldTable flag in App's config file !");
            return false;
        }

        private Dictionary<uint, CDiscreteRegin> m_mapRegions;
    }
}
