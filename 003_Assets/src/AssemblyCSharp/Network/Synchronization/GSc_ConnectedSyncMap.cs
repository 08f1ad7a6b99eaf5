/*
 * Bundles three public sync settings for one element (a level, a frequency ID and a first-time
 * flag), which the constructor copies straight from its arguments without checks.
 */
namespace GLib.Network
{
    // GScElementSetting
    public class GScElementSetting
    {
        public int m_iSyncLevel;
        public int m_iSyncFreqID;
        public bool m_bSyncInFirstTime;

        public GScElementSetting(int iSyncLevel, int iSyncFreqID, bool bSyncInFirstTime)
        {
            m_iSyncLevel = iSyncLevel;
            m_iSyncFreqID = iSyncFreqID;
            m_bSyncInFirstTime = bSyncInFirstTime;
        }
    }
}
