/*
 * Card sale outcome: OK is 0 and Failed is 1.
 */
namespace Game
{
    public enum eSaleCardResult
    {
        OK,
        Failed
    }
}
