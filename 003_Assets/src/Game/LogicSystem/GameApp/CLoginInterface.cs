/*
 * Login message IDs. Requests and results share one numbering from 1 to 0x20 (32) with no gaps or
 * repeats. The values are written partly in hex and partly in decimal; for example 0x13 is 19,
 * then comes 20, then 0x15 is 21.
 */
namespace Game
{
    public static class CLoginSystemMsgID
    {
        public const int CLgMsgLoginRequest = 1;
        public const int CLgMsgLoginResult = 2;
        public const int CLgMsgCheckSecurityCodeRequest = 3;
        public const int CLgMsgCheckSecurityCodeResult = 4;
        public const int CLgMsgUpdateProfileRequest = 5;
        public const int CLgMsgUpdateProfileResult = 6;
        public const int CLgMsgAskGamebaseListRequest = 7;
        public const int CLgMsgAskGamebaseListResult = 8;
        public const int CLgMsgEnterGamebaseRequest = 9;
        public const int CLgMsgLoginServerQueryGamebaseRequest = 10;
        public const int CLgMsgLoginServerQueryGamebaseResult = 11;
        public const int CLgMsgLogoutRequest = 12;
        public const int CLgMsgKickClientRequest = 13;
        public const int CLgMsgAskPlayerList = 14;
        public const int CLgMsgAskPlayerListResult = 15;
        public const int CLgMsgSelectPlayer = 0x10;
        public const int CLgMsgCreatePlayerRequest = 0x11;
        public const int CLgMsgCreatePlayerResult = 0x12;
        public const int CLgMsgDeletePlayerRequest = 0x13;
        public const int CLgMsgDeletePlayerResult = 20;
        public const int CLgMsgRevertPlayerRequest = 0x15;
        public const int CLgMsgRevertPlayerResult = 0x16;
        public const int CLgMsgRenamePlayerRequest = 0x17;
        public const int CLgMsgRenamePlayerResult = 0x18;
        public const int CLgMsgIntoGameWorldRequest = 0x19;
        public const int CLgMsgIntoGameWorldResult = 0x1a;
        public const int CLgMsgIntoGameWorldWaitingQueue = 0x1b;
        public const int CLgMsgIntoGameWorldWaitingRequest = 0x1c;
        public const int CLgMsgIntoGameWorldWaitingCancel = 0x1d;
        public const int CLgMsgIntoGameWorldWaitingFailed = 30;
        public const int CLgMsgUpdateCharacterNumberRequest = 0x1f;
        public const int CLgMsgUpdateAntiAddictionInfoRequest = 0x20;
        /// <summary>
        /// 490 and 0x1eb (491) stand apart from the rest. 491 equals GDsBase.USER_APP_MSG_ID_END,
        /// and both values sit just below GDS_APP_MSG_ID_START (492).
        /// </summary>
        public const int CCcMsgEnterRequest = 490;
        public const int CCcMsgEnterRequestResult = 0x1eb;
    }
}
