/*
 * Sync levels have explicit values rather than declaration order. Three are positive (95, 75 and
 * 35) and three are negative (-55, -15 and -35).
 */
namespace Game
{
    public enum SyncLevel
    {
        ServerOnly = 0x5f,
        SelfCanDownload = 0x4b,
        SelfCanUpload = -55,
        OthersCanDownload = 0x23,
        OthersCanUpload = -15,
        SelfCanUpload_OthersCanDownload = -35
    }
}
