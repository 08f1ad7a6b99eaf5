/*
 * Drop kinds returned by IDropSetting.Type: Nothing is 0, three kinds take 1 to 3, and MaxNum is
 * 4.
 */
namespace Game
{
    public enum eDropType
    {
        Nothing,
        Card,
        SilverChest,
        CardGroup,
        MaxNum
    }
}
