/*
 * Sixteen player attribute indices, 0 for Level up to 15 for AccountName, in declaration order.
 * Moving a member shifts the index of every member after it.
 */
namespace Game.Player
{
    internal enum AttributeIndex
    {
        Level,
        Name,
        Exp,
        Stamina,
        MaximumStamina,
        StaminaCooldown,
        MaxLeadingValue,
        MaxFriendNum,
        SilverCoin,
        MaxCardCapacity,
        NextLvExp,
        GoldCoin,
        FriendshipValue,
        CharacterID,
        GMLevel,
        AccountName
    }
}
