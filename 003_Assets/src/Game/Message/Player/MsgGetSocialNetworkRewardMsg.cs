/*
 * Requests a reward from player/getSocialNetworkReward for a share on a social network. The
 * network and the kind of share are enums sent as integers, along with a free string parameter.
 * The defaults are Facebook and a screenshot share.
 */
using GLib.Network;
namespace Game.Player
{
    public class GetSocialNetworkRewardMsg : GLib.Network.GDsMsg, GLib.GUtMsg
    {
        /// <summary>
        /// social network type
        /// </summary>
        public enum SocialNetworkType : int
        {
            /// <summary>
            /// The numeric values are what goes over the wire, so renumbering a member changes what
            /// the server receives.
            /// </summary>
            None = 0,
            Facebook = 1
        }

        /// <summary>
        /// reward type
        /// </summary>
        public enum SocialNetworkRewardType : int
        {
            None = 0,
            ShareWithScreenshot = 1,
            ShareWithAchievement = 2,
            ShareWithScore = 3
        }

        public SocialNetworkType m_SocialNetworkType = SocialNetworkType.Facebook;
        public SocialNetworkRewardType m_RewardType = SocialNetworkRewardType.ShareWithScreenshot;
        public string m_Parameter = string.Empty;

        public string MsgName { get { return base.MsgName(); } }
        public string ActionUrl { get { return @"player/getSocialNetworkReward"; } }

        public GetSocialNetworkRewardMsg() : base(SystemID.Player, (int)eSystemMsg.GetSocialNetworkRewardMsgID) { }
        public override GDsSerializable MakeNew() { return new GetSocialNetworkRewardMsg(); }

        public bool Serialize(GLib.GUtJsSerializer serial)
        {
            // The enums are copied into int locals because the serializer takes an int by ref. For
            // example, Facebook and ShareWithScreenshot go out as type 1 and rewardtype 1.
            int tmpSocialNetworkType = (int)m_SocialNetworkType;
            serial.Serialize(@"type", ref tmpSocialNetworkType);

            int tmpRewardType = (int)m_RewardType;
            serial.Serialize(@"rewardtype", ref tmpRewardType);

            serial.Serialize(@"parameter", ref m_Parameter);

            return true;
        }
    }
}
