/*
 * Level types numbered 0 to 3 in declaration order.
 */
namespace Game
{
    public enum eLevelType
    {
        Normal,
        Bonus,
        Activity,
        Skill
    }
}
