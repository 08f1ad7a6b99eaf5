/*
 * Product types: None is 0, four kinds take 1 to 4, and MaxNum is 5.
 */
namespace Game
{
    public enum eProductType
    {
        None,
        ExtendCardCapacity,
        ExtendFriendCapacity,
        RecoverAllStamina,
        Revive,
        MaxNum
    }
}
