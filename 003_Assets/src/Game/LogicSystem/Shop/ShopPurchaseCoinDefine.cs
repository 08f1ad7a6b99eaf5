/*
 * Product purchase outcome: OK is 0, then three failures numbered 1 to 3.
 */
namespace Game
{
    public enum ePurchaseProduct
    {
        OK,
        MaxCapacity,
        NotEnoughtCoin,
        Error
    }
}
