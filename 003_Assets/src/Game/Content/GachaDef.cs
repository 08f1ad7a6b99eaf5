/*
 * Gacha purchase outcome: OK is 0, followed by four failure cases numbered 1 to 4.
 */
namespace Game
{
    public enum eBuyGachaResult
    {
        OK,
        AlbumFull,
        ChargeFailed_RG,
        ChargeFailed_CM,
        Error
    }
}
