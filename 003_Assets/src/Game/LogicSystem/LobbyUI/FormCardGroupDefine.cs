/*
 * Card group forming outcome: OK is 0, then two failures numbered 1 and 2.
 */
namespace Game
{
    public enum eFormCardGroupResult
    {
        OK,
        UnknownFault,
        NotEnoughtLeadingValue
    }
}
