/*
 * Level limits: NoLimit is 0 and ForeLevelRequired is 1.
 */
namespace Game
{
    public enum eLevelLimit
    {
        NoLimit,
        ForeLevelRequired
    }
}
