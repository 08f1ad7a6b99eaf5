/*
 * Attachment kinds run from 1 to 5, between None (0) and Num (6). Attachment results are OK (0)
 * followed by four failures.
 */
namespace Game
{
    public enum AttachmentKind
    {
        None,
        Card,
        FriendshipValue,
        SilverCoin,
        GoldCoin,
        CatCoin,
        Num
    }

    public enum AttachmentResult
    {
        OK,
        OtherFault,
        NotExist,
        AlreadyGot,
        CardAlbumFull
    }
}
