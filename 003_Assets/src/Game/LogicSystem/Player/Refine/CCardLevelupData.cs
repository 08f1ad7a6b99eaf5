/*
 * Level-up effects: None is -1, FirstRank is 0 and SecondRank is 1.
 */
namespace Game
{
    public enum eCardLevelUpSFX
    {
        None = -1,
        FirstRank = 0,
        SecondRank = 1
    }
}
