using Game;
using GameServer;
using UnityEngine;
using Xunit;

// Main menu and home: the pages a player reaches from the main screen, through its tabs and the
// other menu, as the example builds them, with the game servers' stand-in in-process.
public class MainMenuTests : GameRun
{
    static Color Chosen = new Color(1f, 0.8f, 0f, 1f);

    // half a second, as a player looks before the next tap (pages take taps again UIAnimationControler.TitleLeftMoveTime
    // after they change)
    static void Pause()
    {
        Play(delegate { return false; }, 15);
    }

    // a new guest on the main screen, once its tabs take taps
    void ToHome(string name)
    {
        ToMainScreen(name);
        Pause();
    }

    // a player past the tutorial, whose data the stand-in changed (and who got today's gift), logs in again
    // (announcements, no gift) to the home page
    void Return(System.Action<WebGame.Player> change)
    {
        ToMainScreen("Tom");
        WebGame.Player player = Me();
        change(player);
        player.GiftDay = WebGame.Now / 86400;
        NewRun();
        PlayerPrefs.DeleteKey("NewPlayer");
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("Announcement(Clone)/Board/OK");
        Assert.True(Play(MainScreenShown, 600));
        Pause();
    }

    // the other tab, then the named button of its menu
    static void OpenFromOtherMenu(string button)
    {
        Tap("MenuLabel6");
        Tap("OtherMenu(Clone)/Grid/" + button);
    }

    // The main screen opens on the cat house with its photo show; the tabs switch between it and
    // the other menu (its buttons named from the string table, a hint in the marquee), colouring the chosen tab.
    [Fact]
    public void TheTabsSwitchBetweenTheCatHouseAndTheOtherMenu()
    {
        ToHome("Tom");

        Assert.Equal("5", GameObject.Find("Page7/PhotoShow/Photo").GetComponent<UISprite>().spriteName);
        Assert.Equal(Chosen, GameObject.Find("MenuLabel7").GetComponent<UILabel>().color);
        Tap("MenuLabel6");

        Shows("Settings", "Page6/ListMenu/OtherMenu(Clone)/Grid/Setting/Label");
        Shows("Invite your friends: you both get rewards!", "Marquee/Hint");
        Assert.Null(GameObject.Find("SubWindows/Page7"));
        Assert.Equal(Chosen, GameObject.Find("MenuLabel6").GetComponent<UILabel>().color);
        Assert.Equal(Color.white, GameObject.Find("MenuLabel7").GetComponent<UILabel>().color);
        Tap("MenuLabel7");
        Assert.True(Play(MainScreenShown, 300));
        Assert.Null(GameObject.Find("SubWindows/Page6"));
    }

    // Behind the home page the cat house scene sp_06 is loaded into the scene root, its camera put at the first
    // of its five positions (the root's and the four camera anchors) and the four cat anchors mapped.
    [Fact]
    public void TheCatHouseSceneIsLoadedBehindTheHomePage()
    {
        ToMainScreen("Tom");
        CCatHouseSceneHandler house = UIManager.Instance.CatHouse;

        Assert.True(Play(delegate { return house.SceneCamera != null && house.SceneCamera.enabled; }, 300));
        Assert.Equal("SP_scene06", house.transform.GetChild(0).name);
        Assert.Equal(5, house.CameraRootPositions.Length);
        Assert.Equal("SP06_cat04", house.CatPositionReferences[3].name);
        Assert.Same(house.CameraRootPositions[0], house.CameraRoot.to);
        Assert.Equal(0, house.CameraRootPositionID);
    }

    // A player past the tutorial logs in to the announcements, then the day's log-in gift (a mail of the
    // OnlineGift table's first day) with its message and stamp, then the main screen, where the other menu's tab counts
    // the unread gift mail; the same day's next log-in gets no gift.
    [Fact]
    public void AReturningPlayerReadsTheAnnouncementsAndGetsTheDailyBonusOnceADay()
    {
        ToMainScreen("Tom");
        string account = CAccount.account;
        NewRun();
        // the tutorial is done (a quit in the middle of it keeps it for the next run)
        PlayerPrefs.DeleteKey("NewPlayer");
        StartGame();
        Tap("Sprite (EnterPage)");

        Shows("Welcome to Combat Kitty!\nNew cats come every week.\n\n", "Announcement(Clone)/Board/Text");
        Tap("Announcement(Clone)/Board/OK");
        Shows("Daily bonus:\nyou got 100 silver coins!", "DailyBonus(Clone)/MessageBox/Message");
        UIPanelAlpha box = GameObject.Find("DailyBonus(Clone)/MessageBox").GetComponent<UIPanelAlpha>();
        Assert.True(Play(delegate { return box.alpha >= 1; }, 300));
        Tap("DailyBonus(Clone)/MessageBox");
        Shows("OK", "DailyBonus(Clone)/OK");
        Assert.Equal(Color.white, GameObject.Find("DailyBonus(Clone)/Day1/Stamp").GetComponent<UISprite>().color);
        Tap("DailyBonus(Clone)/OK");
        Assert.True(Play(MainScreenShown, 300));
        Shows("1", "MenuLabel6/Badge");
        WebGame.MailRec gift = m_Server.Game.FindAccount(account).Player.Mails[0];
        Assert.Equal(3, gift.Type);
        Assert.Equal(100, gift.Amount);

        NewRun();
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("Announcement(Clone)/Board/OK");
        Assert.True(Play(MainScreenShown, 600));
        Assert.Single(m_Server.Game.FindAccount(account).Player.Mails);
    }

    // The other menu's fan-page link (a browser: no device here, the request is logged) gives its promotion
    // gift once; the menu opens the settings; music off mutes the music, push notifications off is kept, and back leads
    // to the other menu again.
    [Fact]
    public void TheSettingsPageMutesTheMusicAndTurnsOffPushNotifications()
    {
        ToHome("Tom");
        OpenFromOtherMenu("OpenLikeURL");
        Assert.True(Play(delegate { return m_Server.Received.Contains("player/givePromotionGift"); }, 300));
        Pause();
        Tap("OtherMenu(Clone)/Grid/OpenLikeURL");
        Tap("OtherMenu(Clone)/Grid/Setting");

        Shows("Settings", "SettingPage(Clone)/Title");
        Tap("SettingPage(Clone)/Board/MusicOff");
        Tap("SettingPage(Clone)/Board/PushNotificationOff");
        Assert.Equal(0f, CGameAudioManager.MusicVolume);
        Assert.Equal(0, PlayerPrefs.GetInt("PushNotification", 1));
        Assert.Equal(Color.gray, GameObject.Find("SettingPage(Clone)/Board/MusicOff/Sprite").GetComponent<UISprite>().color);
        Tap("SettingPage(Clone)/Board/MusicOn");
        Tap("SettingPage(Clone)/Back");
        WaitFor("OtherMenu(Clone)/Grid/Setting");
        Assert.Null(GameObject.Find("SettingPage(Clone)"));
        Assert.NotEqual(0f, CGameAudioManager.MusicVolume);
        Assert.Single(m_Server.Received.FindAll(a => a == "player/givePromotionGift"));
    }

    // A promo code the operator handed out gives its gold once.
    [Fact]
    public void APromoCodeIsRedeemed()
    {
        ToHome("Tom");
        OpenFromOtherMenu("EnterNumber");

        Shows("Promo code", "NumberPage(Clone)/Title");
        Type("NumberPage(Clone)/Board/Number", "KITTY2013");
        Tap("NumberPage(Clone)/Board/Send");
        Shows("The promo code was redeemed.", "MessageBox(Clone)/Information");
        Assert.Equal(15, Me().GoldCoin);
    }

    // A code nobody handed out is not correct.
    [Fact]
    public void AnUnknownPromoCodeIsNotCorrect()
    {
        ToHome("Tom");
        OpenFromOtherMenu("EnterNumber");
        Type("NumberPage(Clone)/Board/Number", "NOSUCHCODE");
        Tap("NumberPage(Clone)/Board/Send");

        Shows("This promo code is not correct.", "MessageBox(Clone)/Information");
        Assert.Equal(10, Me().GoldCoin);
    }

    // A friend's invitation code is taken and the invitation bar goes; a code nobody has is refused.
    [Fact]
    public void OnlyAFriendsInvitationCodeIsTakenFromTheOtherMenu()
    {
        int session = 0;
        m_Server.Game.Handle("login/login", "[\"0\",\"ann\",\"\"]", ref session);
        m_Server.Game.Handle("player/createplayer", "{\"name\":\"416E6E\",\"element\":0}", ref session);
        ToHome("Tom");
        OpenFromOtherMenu("InvitationCode");
        Type("InvitationCodePage(Clone)/Board/Code", "IC9999");
        Tap("InvitationCodePage(Clone)/Board/OK");

        Shows("This invitation code cannot be used.", "InvitationCodePage(Clone)/Warning/Info");
        Tap("InvitationCodePage(Clone)/Warning/OK");
        Type("InvitationCodePage(Clone)/Board/Code", "\b\b\b\b\b\bIC" + m_Server.Game.FindAccount("ann").Id);
        Tap("InvitationCodePage(Clone)/Board/OK");
        Shows("Your friend's invitation was recorded.", "InvitationCodePage(Clone)/Warning/Info");
        Tap("InvitationCodePage(Clone)/Warning/OK");
        WaitFor("OtherMenu(Clone)/Grid/Setting");
        Assert.Null(GameObject.Find("OtherMenu(Clone)/Grid/InvitationCode"));
        Assert.Equal("IC" + m_Server.Game.FindAccount("ann").Id, Me().InviteCodeUsed);
    }

    // Help lists its topics, a topic its questions, a question its answer; back leads up the same way to the other menu.
    [Fact]
    public void HelpLeadsFromTopicsToQuestionsToAnswers()
    {
        ToHome("Tom");
        OpenFromOtherMenu("HelperList");

        Shows("Help", "HelperMenu(Clone)/Title");
        GameObject topics = GameObject.Find("HelperMenu(Clone)/Board");
        Assert.Equal("Cards", topics.transform.GetChild(1).Find("Label").GetComponent<UILabel>().text);
        Tap("HelperMenu(Clone)/Board/MenuButton(Clone)");
        Shows("Battles", "HelperMenu(Clone)/Title");
        Shows("How do I attack?", "HelperMenu(Clone)/Board/MenuButton(Clone)/Label");
        Tap("HelperMenu(Clone)/Board/MenuButton(Clone)");
        Shows("Match three jewels of a colour:\nthe cats of that colour attack.", "HelperInformation(Clone)/Board/Info");
        Shows("How do I attack?", "HelperInformation(Clone)/Title");
        Tap("HelperInformation(Clone)/Back");
        Shows("Battles", "HelperMenu(Clone)/Title");
        Tap("HelperMenu(Clone)/Back");
        Shows("Help", "HelperMenu(Clone)/Title");
        Tap("HelperMenu(Clone)/Back");
        WaitFor("OtherMenu(Clone)/Grid/Setting");
        Assert.Null(GameObject.Find("HelperPage(Clone)"));
    }

    // The GR connect page (the mission and gacha boxes open it through UIManager.ShowGRConnect) shows the account
    // and that none is linked; an account name already taken is refused back to the create page; a new one is linked
    // to the player and shows the reward.
    [Fact]
    public void ANewGRAccountIsLinkedAndATakenOneRefused()
    {
        Register("ann@example.com", "secret12");
        ToHome("Tom");
        UIManager.Instance.ShowGRConnect();

        Shows("Not linked", "GRConnectInfo(Clone)/BindName");
        Shows(m_Server.Game.FindAccount(CAccount.account).Id.ToString(), "GRConnectInfo(Clone)/AccountID");
        Tap("GRConnectInfo(Clone)/Register");
        Type("GRAccountCreat(Clone)/Account", "ann@example.com");
        Type("GRAccountCreat(Clone)/Password", "secret34");
        Type("GRAccountCreat(Clone)/PasswordConfirm", "secret34");
        Tap("GRAccountCreat(Clone)/Register");
        Shows("This account is already taken.", "MessageBox(Clone)/Information");
        Tap("MessageBox(Clone)/SingleButton");
        Type("GRAccountCreat(Clone)/Account", "tom@example.com");
        Type("GRAccountCreat(Clone)/Password", "secret34");
        Type("GRAccountCreat(Clone)/PasswordConfirm", "secret34");
        Tap("GRAccountCreat(Clone)/Register");

        Shows("You got 100 coins for linking!", "GRConnectReward(Clone)/Reward");
        Assert.Equal("tom@example.com", Me().BindName);
        Assert.Same(Me(), m_Server.Game.FindAccount("tom@example.com").Player);
    }

    // The home page's invitation icon shows my invitation code and how many joined with it (asked again each time
    // the home tab is tapped); its reward tiers tick those the count reached; back leads home.
    [Fact]
    public void TheInvitationInfoShowsMyCodeAndTheRewardTiersReached()
    {
        ToHome("Tom");
        string code = Me().InviteCode;
        int session = 0;
        m_Server.Game.Handle("login/login", "[\"0\",\"ann\",\"\"]", ref session);
        m_Server.Game.Handle("player/createplayer", "{\"name\":\"416E6E\",\"element\":0,\"invitecode\":\"" + code + "\"}", ref session);
        Tap("MenuLabel7");
        Assert.True(Play(delegate { return m_Server.Received.FindAll(a => a == "player/getInviteCode").Count == 2; }, 300));
        Tap("InvitationIcon");

        Shows(code, "InvitationInfo(Clone)/InviteCode");
        Shows("1/30", "InvitationInfo(Clone)/InvitePlayerCounts");
        Tap("InvitationInfo(Clone)/Rewards");
        RewardIconInfo tiers = WaitFor("InvitationReward(Clone)/Board/Tiers").GetComponent<RewardIconInfo>();
        Assert.False(tiers.RewardNikeRef[0].enabled);
        Assert.True(tiers.RewardNikeRef[1].enabled);
        Assert.False(tiers.RewardNikeRef[2].enabled);
        Assert.Equal(new Color(0, 0.6f, 0, 1), tiers.RewardLabelRef[1].color);
        Tap("InvitationReward(Clone)/Board/OK");
        Tap("InvitationInfo(Clone)/Back");
        Assert.True(Play(delegate { return MainScreenShown() && GameObject.Find("InvitationInfo(Clone)") == null; }, 300));
        Assert.Contains("player/checkInviteCodeReward", m_Server.Received);
    }

    // From level 10 the home page offers to explore the second-last open area (Forest at the cost of its
    // cheapest level); exploring sends a level of it, plays the explore picture, then shows the exp and coins gained.
    // From level 8 the home page also asks once for a rating: rating is rewarded (the promotion gift AndroidMarket).
    [Fact]
    public void ALevel10PlayerExploresAnAreaAndIsAskedForARating()
    {
        Return(p => p.Level = 10);

        Shows("Area: Forest", "ExplorePage(Clone)/ExploreButton/Level");
        Shows("Stamina 3", "ExplorePage(Clone)/ExploreButton/Cost");
        Shows("Do you like Combat Kitty? Rate it and get a gift!", "MessageBox(Clone)/Information");
        Tap("MessageBox(Clone)/OKButton");
        Assert.True(Play(delegate { return m_Server.Received.Contains("player/givePromotionGift"); }, 300));
        Tap("ExplorePage(Clone)/ExploreButton");
        Shows("Exp +10", "ExplorePlayerInfo(Clone)/Exp");
        Shows("Coins +100", "ExplorePlayerInfo(Clone)/Coin");
        Assert.Contains("level/explorelevel", m_Server.Received);
        Pause();
        Tap("ExplorePage(Clone)/Screen");
        Assert.True(Play(delegate { return GameObject.Find("ExplorePlayerInfo(Clone)") == null && GameObject.Find("ExplorePage(Clone)/Screen") == null; }, 300));
        Shows("1100", "PlayerStatus/SilverCoin");
    }

    // With less stamina than the area costs, exploring offers to recover it all for gold (a player who has
    // rated the game is not asked again); recovering fills the stamina.
    [Fact]
    public void ExploringWithoutStaminaOffersToRecoverItForGold()
    {
        Return(p =>
        {
            p.Level = 10;
            p.Stamina = 2;
            p.StaminaTime = WebGame.Now;
            PlayerPrefs.SetInt(m_Server.Game.FindAccount(CAccount.account).Id + "AppRater_Rewarded", -100);
        });
        Tap("ExplorePage(Clone)/ExploreButton");

        Shows("Recover all your stamina for 1 gold?", "MessageBox(Clone)/Information");
        Tap("MessageBox(Clone)/OKButton");
        Shows("38/38", "PlayerStatus/StaminaCount");
        Shows("9", "PlayerStatus/Gold");
        Assert.DoesNotContain("level/explorelevel", m_Server.Received);
    }

    // Below level 10 there is nothing to explore, and below level 8 no rating is asked.
    [Fact]
    public void ALevel7PlayerHasNoExploreAndNoRating()
    {
        Return(p => p.Level = 7);

        Assert.NotNull(GameObject.Find("Page7/PhotoShow"));
        Assert.Null(GameObject.Find("ExplorePage(Clone)"));
        Assert.Null(GameObject.Find("MessageBox(Clone)"));
    }

    // The status bar shows the player, the exp gauge, stamina now/max with the time to the next point counting
    // down, and the account id.
    [Fact]
    public void TheStatusBarCountsDownToTheNextStaminaPoint()
    {
        Return(p => { p.Stamina = 15; p.StaminaTime = WebGame.Now - 60; });

        Shows("15/20", "PlayerStatus/StaminaCount");
        Shows("0%", "PlayerStatus/ExpPercent");
        Shows("ID: " + m_Server.Game.FindAccount(CAccount.account).Id, "PlayerStatus/ID");
        UILabel cooldown = GameObject.Find("PlayerStatus/StaminaCoolDown").GetComponent<UILabel>();
        string first = cooldown.text;
        Assert.Matches("^Next stamina in 0[34]:[0-5][0-9]$", first);
        // the time left is the wall clock's: a second passes
        System.Threading.Thread.Sleep(1000);
        Assert.True(Play(delegate { return cooldown.text != first; }, 60));
        Assert.Matches("^Next stamina in 0[34]:[0-5][0-9]$", cooldown.text);
    }
}
