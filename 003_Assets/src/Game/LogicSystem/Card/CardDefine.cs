/*
 * Card quality tiers numbered 0 (Ordinary) to 4 (Legendary).
 */
namespace Game
{
    public enum eCardQuality
    {
        Ordinary,
        Minor,
        Major,
        Famous,
        Legendary
    }
}
