/*
 * Card feeding outcome: OK is 0, ChargeFailed is 1 and Error is 2.
 */
namespace Game
{
    public enum eFeedCardResult
    {
        OK,
        ChargeFailed,
        Error
    }
}
