/*
 * Declares the player-creation result codes and IGameAdptor, the set of callbacks and properties a
 * game adapter must supply. The result callbacks come in two shapes: some take a CWebServiceResult
 * and the rest take a GDsMsg together with a GDsStub. Three read-only properties expose a
 * PlayerData, an ActivityData and a CContactSystem.
 */
namespace Game
{
    using GLib;
    using GLib.Network;

    /// <summary>
    /// Values start at 1, not 0. default(eCreatePlayerResult) is therefore 0, which has no name
    /// here. OK is 1 and the error codes run from 2 to 8.
    /// </summary>
    public enum eCreatePlayerResult
    {
        OK = 1,
        ERROR_UNKNOW = 2,
        ERROR_REPEAT_KEY = 3,
        ERROR_PLAYER_FULL = 4,
        ERROR_REPEAT_NAME = 5,
        ERROR_FILTER_NAME = 6,
        ERROR_CREATE_PLAYER = 7,
        ERROR_SET_DEFAULT_GOODS = 8
    }

    /// <summary>
    /// Any implementing class must define every member, so adding a member here breaks each
    /// existing implementation until it is added there as well.
    /// </summary>
    public interface IGameAdptor
    {
        void OnRcvLoginResult(CWebServiceResult rslt);
        void OnCreatePlayer();
        void OnRcvCreatePlayerResult(CWebServiceResult result);
        void OnPlayerEnter();
        /// <summary>
        /// Callbacks that take a GDsMsg and a GDsStub begin here. Further down the list switches to
        /// CWebServiceResult callbacks, and it switches back to GDsMsg ones for the three IAP
        /// results.
        /// </summary>
        void OnRcvClientCmdResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvLevelInstanceResult(GDsMsg msg, GDsStub stub);
        void OnRcvEnterLevelResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvLeaveLevelResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvExploreLevelResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetCardAlbumResultMsg(GDsMsg msg, GDsStub stub);
        void OnAddCards(GDsMsg msg, GDsStub stub);
        void OnRemoveCards(GDsMsg msg, GDsStub stub);
        void OnRcvFormCardGroupResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvSaleCardsResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetCardGroupResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvFeedCardResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvCardRankupResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvBuyGachaResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetLevelRecordsResultMsg(GDsMsg msg, GDsStub stub);
        void OnRevUpdateActivitiesMsg(GDsMsg msg, GDsStub stub);
        void OnRevActivateActivitiesMsg(GDsMsg msg, GDsStub stub);
        void OnRcvPurchaseProductResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetCardRecordsResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetPersonalInboxResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvReadMailResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetAttachmentResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvDeleteMailResultMsg(GDsMsg msg, GDsStub stub);
        void OnRcvGetOnlineGiftResultMsg(GDsMsg msg, GDsStub stub);
        void OnSyncStaminaMsg(CWebServiceResult rslt);
        void OnGetBindInfoMsg(CWebServiceResult rslt);
        void OnCreateGRAccountMsg(CWebServiceResult rslt);
        void OnPromotionGiftResult(CWebServiceResult rslt);
        void OnGetServerTime(CWebServiceResult rslt);
        void OnUnBindResult(CWebServiceResult rslt);
        void OnRecvRedeemPromoCode(CWebServiceResult rslt);
        void OnRecvGetRewardCoins(CWebServiceResult rslt);
        void OnIAPItemListResult(GDsMsg msg, GDsStub stub);
        void OnIAPVerifyResult(GDsMsg msg, GDsStub stub);
        void OnIAPHistoryCountResult(GDsMsg msg, GDsStub stub);
        void OnRecvPurchaseCardResult(CWebServiceResult rslt);
        void OnRecvGetInviteCodeResult(CWebServiceResult rslt);
        void OnRecvEnterInvitationCodeResult(CWebServiceResult rslt);
        void OnRecvValidateInvitationCodeResult(CWebServiceResult rslt);
        void OnRecvGetSocialNetworkRewardResult(CWebServiceResult rslt);
        /// <summary>
        /// These properties have getters only, so code working through this interface can read them
        /// but cannot assign them.
        /// </summary>
        PlayerData SelfData { get; }

        ActivityData ActivityData { get; }

        Game.Contact.CContactSystem ContactSystem { get; }
    }
}
