/*
 * Reward kinds: Nothing is 0, and MaxNum (4) counts all entries before it.
 */
namespace Game
{
    public enum eReward
    {
        Nothing,
        GoldCoin,
        SilverCoin,
        RecoveringStamina,
        MaxNum
    }
}
