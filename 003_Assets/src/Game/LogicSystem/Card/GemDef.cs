/*
 * Gem rules All (0) and NoHeal (1), with MaxNum (2) counting them.
 */
namespace Game
{
    public enum eGemRule
    {
        All,
        NoHeal,
        MaxNum
    }
}
