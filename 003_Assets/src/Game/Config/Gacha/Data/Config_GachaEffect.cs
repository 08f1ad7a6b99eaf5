/*
 * Gacha effect types numbered 0 to 5, with Num (6) counting them.
 */
namespace Game
{
    public enum eGachaEffectType
    {
        AddGroup,
        Elemental,
        Quality,
        Gerneral,
        Weapon,
        Rank,
        Num
    }
}
