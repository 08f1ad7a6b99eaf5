/*
 * Refine IDs 0 to 2, with Num (3) equal to their count.
 */
namespace Game
{
    public enum eRefinedID
    {
        HP,
        Atk,
        Recovery,
        Num
    }
}
