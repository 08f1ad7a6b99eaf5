/*
 * Level ranks: None is 0, S to C take 1 to 4, and MaxNum is 5.
 */
namespace Game
{
    public enum eLevelRank
    {
        None,
        S,
        A,
        B,
        C,
        MaxNum
    }
}
