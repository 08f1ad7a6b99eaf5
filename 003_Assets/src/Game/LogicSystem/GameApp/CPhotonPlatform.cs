/*
 * Account kinds numbered 0 to 3, with MaxNum (4) counting them.
 */
namespace Game
{
    public enum EAccountKind
    {
        DeviceID,
        FBUserID,
        QualezaID,
        Name,
        MaxNum
    }
}
