/*
 * Leave-level outcome: OK is 0, UnknownFault is 1 and Mismatch is 2.
 */
namespace Game
{
    public enum eLeaveLevelResult
    {
        OK,
        UnknownFault,
        Mismatch
    }
}
