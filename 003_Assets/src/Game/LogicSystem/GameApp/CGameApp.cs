/*
 * Game app message IDs: 11, 17, and 0x12 and 0x13, which are 18 and 19.
 */
namespace Game
{
    public static class CGameAppMsgID
    {
        public const int CGameMsgIntoGameWorldResult = 11;
        public const int CGameMsgLoginResult = 17;
        public const int CGameMsgCheckSecurityCodeResult = 0x12;
        public const int CGameMsgUpdateProfileResult = 0x13;
    }
}
