/*
 * Card function kinds, numbered 0 to 5 in declaration order.
 */
namespace Game
{
    public enum eCardFunction
    {
        Average,
        HighHP,
        HighAttack,
        HighHeal,
        FeedExp,
        Rankup
    }
}
