/*
 * Card rankup outcome: OK is 0, then four failure cases numbered 1 to 4.
 */
namespace Game
{
    public enum eCardRankupResult
    {
        OK,
        AlbumFull,
        ChargeFailed,
        MaxLevelRequired,
        Error
    }
}
