/*
 * Implements IGameAdptor with handlers that ignore every login, card, level, mail, activity,
 * purchase and web-service result. The only state is one PlayerData and one ActivityData, built at
 * construction and read through the two properties. None of the handlers changes them, and
 * ContactSystem returns null.
 */
using GLib.Network;
using Game.Contact;

namespace Game
{
    public class DummyGameAdaptor : IGameAdptor
    {
        /// <summary>
        /// Created once with the adaptor. Every SelfData read returns this same instance, so a
        /// caller that edits it sees its own edits later.
        /// </summary>
        private PlayerData m_SelfData = new PlayerData();
        /// <summary>
        /// Follows the same pattern as m_SelfData: one instance that is never replaced or refilled
        /// here.
        /// </summary>
        private ActivityData m_ActivityData = new ActivityData();

        public PlayerData SelfData
        {
            get { return m_SelfData; }
        }

        public ActivityData ActivityData
        {
            get { return m_ActivityData; }
        }

        /// <summary>
        /// The login result is dropped. SelfData is not filled from it and keeps the values
        /// PlayerData starts with.
        /// </summary>
        public void OnRcvLoginResult(CWebServiceResult result)
        {
            // Dummy
        }

        public void OnCreatePlayer()
        {
            // Dummy
        }

        public void OnRcvCreatePlayerResult(CWebServiceResult result)
        {
            // Dummy
        }

        public void OnPlayerEnter()
        {
            // Dummy
        }

        /// <summary>
        /// This handler and the other GDsMsg handlers below take a message and its stub but read
        /// neither. No card, level, gacha, mail or activity data arrives through this adaptor.
        /// </summary>
        public void OnRcvClientCmdResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvLevelInstanceResult(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvEnterLevelResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvLeaveLevelResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvExploreLevelResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvGetCardAlbumResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        /// <summary>
        /// Adding or removing cards leaves SelfData unchanged here.
        /// </summary>
        public void OnAddCards(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRemoveCards(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvFormCardGroupResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvSaleCardsResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvGetCardGroupResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvFeedCardResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvCardRankupResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvBuyGachaResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvGetLevelRecordsResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRevUpdateActivitiesMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRevActivateActivitiesMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvPurchaseProductResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        public void OnRcvPlayerListResult(GDsMsg msg, GDsStub stub)
        {
            //Dummy
        }
        
        public void OnRcvGetCardRecordsResultMsg(GDsMsg msg, GDsStub stub)
        {
            // Dummy
        }

        /// <summary>
        /// The mail handlers do nothing, so inbox, read, attachment and delete results never reach
        /// the player data.
        /// </summary>
        public void OnRcvGetPersonalInboxResultMsg(GDsMsg msg, GDsStub stub)
        {
            //Dummy
        }
        
        public void OnRcvReadMailResultMsg(GDsMsg msg, GDsStub stub)
        {
            //Dummy
        }
        
        public void OnRcvGetAttachmentResultMsg(GDsMsg msg, GDsStub stub)
        {
            //Dummy
        }
        
        public void OnRcvDeleteMailResultMsg(GDsMsg msg, GDsStub stub)
        {
            //Dummy
        }

        public void OnRcvGetOnlineGiftResultMsg(GDsMsg msg, GDsStub stub)
        {
            //Dummy
        }

        public CContactSystem ContactSystem
        {
            // Callers must handle null here, because this adaptor never constructs a
            // CContactSystem.
            get { return null; } //Dummy
        }

        /// <summary>
        /// Web-service results such as stamina sync, binding, server time, unbinding and promo
        /// codes are ignored, like the message handlers.
        /// </summary>
        public void OnSyncStaminaMsg(CWebServiceResult rslt)
        {
        }

        public void OnGetBindInfoMsg(CWebServiceResult rslt)
        {
        }

        public void OnCreateGRAccountMsg(CWebServiceResult rslt)
        {
        }

        public void OnPromotionGiftResult(CWebServiceResult rslt)
        {
        }




        public void OnGetServerTime(CWebServiceResult rslt)
        {
   
        }

        public void OnUnBindResult(CWebServiceResult rslt)
        {
        }

        public void OnRecvRedeemPromoCode(CWebServiceResult rslt)
        {
        }

        public void OnRecvGetRewardCoins(CWebServiceResult rslt)
        {
        }




        /// <summary>
        /// The IAP item-list, verification and history-count handlers accept their messages and do
        /// nothing with them.
        /// </summary>
        public void OnIAPItemListResult(GDsMsg msg, GDsStub stub)
        {
        }


        public void OnIAPVerifyResult(GDsMsg msg, GDsStub stub)
        {
        }


        public void OnIAPHistoryCountResult(GDsMsg msg, GDsStub stub)
        {
        }


        /// <summary>
        /// Card purchase, invite code and social-network reward results are discarded as well.
        /// </summary>
        public void OnRecvPurchaseCardResult(CWebServiceResult rslt)
        {
        }


        public void OnRecvGetInviteCodeResult(CWebServiceResult rslt)
        {
        }


        public void OnRecvEnterInvitationCodeResult(CWebServiceResult rslt)
        {
        }


        public void OnRecvValidateInvitationCodeResult(CWebServiceResult rslt)
        {
        }


        public void OnRecvGetSocialNetworkRewardResult(CWebServiceResult rslt)
        {
        }

    }
}
