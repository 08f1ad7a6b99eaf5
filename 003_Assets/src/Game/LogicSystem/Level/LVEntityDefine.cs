/*
 * Player is the only member, at 1, so the default value 0 has no name.
 */
namespace Game
{
    public enum EntityType
    {
        Player = 1
    }
}
