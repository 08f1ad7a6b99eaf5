/*
 * Promo code outcome: OK is 0, then four failures numbered 1 to 4.
 */
namespace Game
{
    public enum eRedeemPromoCodeResult
    {
        OK,
        NotCorrectCode,
        FinishedCode,
        ExpiredCode,
        UnExpectedError
    }
}
