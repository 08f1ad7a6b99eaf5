/*
 * Card count limits stored as enum values; 0x19 is 25.
 */
namespace Game
{
    public enum eCommon
    {
        MaxCardGroupMemberNum = 4,
        MaxSaleCardNum = 10,
        MaxCardMaterialNum = 5,
        MaxUpdateCardPropertyNum = 0x19
    }
}
