/*
 * Level group limits: NoLimit is 0, two limit kinds follow, and the count is 3.
 */
namespace Game
{
    public enum eLevelGroupLimit
    {
        NoLimit,
        LevelCompleted,
        PlayerLevelRequired,
        LevelGroupLimit_MaxNum
    }
}
