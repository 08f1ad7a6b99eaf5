/*
 * Level states numbered 0 to 3 in declaration order.
 */
namespace Game
{
    public enum eLevelStatus
    {
        Disabled,
        Locked,
        Enabled,
        Perfect         // 已达成评价要求
    }
}
