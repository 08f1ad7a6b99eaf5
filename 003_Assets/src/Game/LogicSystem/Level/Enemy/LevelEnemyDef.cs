/*
 * Monster classes numbered 0 to 3 in declaration order.
 */
namespace Game
{
    public enum eMonsterClass
    {
        Normal,
        Elite,
        Boss,
        BossElite
    }
}
