/*
 * Defines an abstract world of regions. Its public Initialize wraps the subclass's _Initialize,
 * prints a debug line only on success, and returns the subclass's result unchanged.
 */
namespace Zalrivio.Server
{
    public abstract class CBaseWorld
    {
        public abstract int NumRegions();

        public abstract CBaseRegion FindRegion(uint iRegionID);

        protected abstract bool _Initialize(GLib.GUtConfiguration conf);

        public CBaseWorld()
        {
        }

        ~CBaseWorld()
        {
        }

        ///<summary>
        ///initialize the world
        ///</summary>
        public bool Initialize(GLib.GUtConfiguration pConfig)
        {
            bool result = _Initialize(pConfig);
            if (result == true)
            {
                GLib.GUtDebug.Print("world Initialized");
            }
            return result;
        }
    }
}
