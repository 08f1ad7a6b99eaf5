/*
 * Element types 0 to 5, with Num (6) counting them. None (-1) sits outside that range.
 */
namespace Game
{
    public enum eElementType
    {
        None = -1,
        Heal = 0,
        Lightness = 1,
        Water = 2,
        Fire = 3,
        Wood = 4,
        Dark = 5,
        Num = 6
    }
}
