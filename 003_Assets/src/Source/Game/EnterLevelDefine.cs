/*
 * Enter-level outcome: OK is 0, then eight failure reasons numbered 1 to 8.
 */
namespace Game
{
    public enum eEnterLevelResult
    {
        OK,
        UnknownFault,
        FailedToSaveDB,
        AlreadyIn,
        NotFound,
        NotEnoughStamina,
        LevelClearRequired,
        PlayerLvRequired,
        CardAlbumFull
    }
}
