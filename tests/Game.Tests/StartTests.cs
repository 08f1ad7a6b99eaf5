using Example;
using Game;
using GameServer;
using UnityEngine;
using Xunit;

// Start and login: the first scene as the example builds it, the game servers' stand-in
// in-process, and the taps a player makes.
public class StartTests : GameRun
{
    // The first scene boots (config, portal, tables, asset bundles, fonts) and shows the start page.
    [Fact]
    public void TheGameBootsToTheStartPage()
    {
        StartGame();

        Shows("Ver.1.00", "EnterPage/Version");
        Assert.NotNull(GameObject.Find("Sprite (EnterPage)"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(WaitingPage)));
        Assert.Equal(m_Server.BaseUrl, CWebService.m_sBaseURL);
        Assert.NotNull(StaticData.Instance.FindCardInfo(331));
    }

    // A new guest creates a character and reaches the main screen, and the TCP client
    // takes that character into its game stage; the next run logs that guest in again and goes to the main screen directly.
    [Fact]
    public void ANewGuestCreatesACharacterAndComesBackToTheMainScreen()
    {
        ToMainScreen("Tom");

        Shows("Tom", "PlayerStatus/Name");
        Shows("1000", "PlayerStatus/SilverCoin");
        Assert.Contains("player/createplayer", m_Server.Received);
        Assert.True(Play(delegate { CCtGameStage game = CCtClientApp.Inst().GetGameStage(); return game != null && game.GetPlayerSystem().Self != null; }, 6000));
        Assert.Contains("enterworld Tom", m_TcpServer.Received);
        // logging out (as the time-out box's way back to the login does) takes the character out of the world too
        string account = CAccount.account;
        CAccount.Logout();
        Assert.True(Play(delegate { return m_TcpServer.Received.Contains("logout " + account); }, 3000));

        NewRun();
        StartGame();
        int sent = m_Server.Received.Count;
        Tap("Sprite (EnterPage)");

        Assert.True(Play(MainScreenShown, 3000));
        Shows("Tom", "PlayerStatus/Name");
        Assert.DoesNotContain("player/createplayer", m_Server.Received.GetRange(sent, m_Server.Received.Count - sent));
    }

    // An invitation code no player has is refused; a friend's code leads on to confirming the name.
    [Fact]
    public void OnlyAFriendsInvitationCodeIsTaken()
    {
        int session = 0;
        m_Server.Game.Handle("login/login", "[\"0\",\"ann\",\"\"]", ref session);
        m_Server.Game.Handle("player/createplayer", "{\"name\":\"416E6E\",\"element\":0}", ref session);
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/FastLogin");
        Type("InputName/Name", "Tom");
        Type("InputName/InvitationCode", "IC9999");
        Tap("InputName/OK");

        Tap("ErrorInvitation/Back");
        Type("InputName/InvitationCode", "\b\b\b\b\b\bIC" + m_Server.Game.FindAccount("ann").Id);
        Tap("InputName/OK");

        Shows("Tom", "ConfirmName/Name");
        Assert.Null(GameObject.Find("ErrorInvitation"));
    }

    // Sign up on the account page; the new account logs in, is kept for the next run, and goes to character creation.
    [Fact]
    public void SigningUpLogsTheNewAccountInToCharacterCreation()
    {
        StartGame();
        SignUp("amy@example.com", "catsrule1", "Amy");

        WaitFor("InputName/Name");
        Assert.NotNull(m_Server.Game.FindAccount("amy@example.com"));
        Assert.Equal("amy@example.com", PlayerPrefs.GetString("PlayerAccount"));
        Assert.Equal("catsrule1", PlayerPrefs.GetString("PlayerPassword"));
    }

    [Fact]
    public void AnEmptyAccountNameIsNotSent()
    {
        StartGame();
        SignUp("", "catsrule1", "Amy");
        Play(delegate { return false; }, 30);

        Assert.Equal("6_0218_p9", WaitFor("CreatAccountPage(Clone)/Content/Mark0").GetComponent<UISprite>().spriteName);
        Assert.Null(GameObject.Find("WaitingPage(Clone)"));
        Assert.Null(GameObject.Find("InputName"));
    }

    [Fact]
    public void AnAccountNameAlreadyTakenIsRefused()
    {
        Register("amy@example.com", "other1234");
        StartGame();
        SignUp("amy@example.com", "catsrule1", "Amy");

        Shows("Sign-up failed.", "MessageBox(Clone)/Information");
        Assert.Equal("other1234", m_Server.Game.FindAccount("amy@example.com").Password);
    }

    // Amy's account on the stand-in, and a login to it on the account page with a wrong password
    void LogInAsAmyWithAWrongPassword(bool saveAccount)
    {
        Register("amy@example.com", "catsrule1");
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/AccountLogin");
        Type("AccountLoginPage(Clone)/Content/AccountInput", "amy@example.com");
        Type("AccountLoginPage(Clone)/Content/PassInput", "dogsrule1");
        if (saveAccount)
            Tap("AccountLoginPage(Clone)/Content/SaveAccount");
        Tap("AccountLoginPage(Clone)/Content/OK");
    }

    // Log in on the account page with a wrong password (the account to be saved); then, unsaved, with the right one.
    [Fact]
    public void AWrongPasswordShowsTheLoginFailedBox()
    {
        LogInAsAmyWithAWrongPassword(true);

        Shows("Login failed", "MessageBox(Clone)/Title");
        Shows("Wrong account or password.", "MessageBox(Clone)/Information");
        Assert.False(PlayerPrefs.HasKey("PlayerAccount"));

        Tap("MessageBox(Clone)/SingleButton");
        Tap("AccountLoginPage(Clone)/Content/SaveAccount");
        Type("AccountLoginPage(Clone)/Content/PassInput", "\b\b\b\b\b\b\b\b\bcatsrule1");
        Tap("AccountLoginPage(Clone)/Content/OK");
        WaitFor("InputName/Name");
        Assert.False(PlayerPrefs.HasKey("PlayerPassword"));
    }

    // After a failed account login the player plays as a guest: the guest's tutorial is saved as the guest's.
    [Fact]
    public void AGuestAfterAFailedAccountLoginKeepsItsOwnTutorial()
    {
        LogInAsAmyWithAWrongPassword(false);
        Tap("MessageBox(Clone)/SingleButton");
        Tap("AccountLoginPage(Clone)/Content/Cancel");
        Tap("LoginPage(Clone)/Content/FastLogin");
        Type("InputName/Name", "Tom");
        Tap("InputName/OK");
        Tap("NullInvitation/Skip");
        Tap("ConfirmName/OK");
        Tap("CardSelect/Card1");
        Tap("CardConfirm/OK");

        Assert.True(Play(MainScreenShown, 6000));
        Assert.False(PlayerPrefs.HasKey("amy@example.comNewPlayer"));
    }

    // The server stops answering while a character is being created: the waiting page says so, then the time-out box comes.
    [Fact]
    public void AServerThatDoesNotAnswerBringsTheTimeOutBox()
    {
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/FastLogin");
        Type("InputName/Name", "Tom");
        Tap("InputName/OK");
        Tap("NullInvitation/Skip");
        Tap("ConfirmName/OK");
        Tap("CardSelect/Card1");
        WaitFor("CardConfirm/OK");
        m_Server.Stop();
        Tap("CardConfirm/OK");

        Shows("The server is slow to answer. Please wait.", "WaitingPage(Clone)/Info");
        Shows("Network error", "MessageBox(Clone)/Title");
        Shows("Retry", "MessageBox(Clone)/OKButton/Label");
    }

    // The boot checks the version the server gives; a newer one stops the boot with the update box.
    [Fact]
    public void ANewerOnlineVersionStopsTheBootWithTheUpdateBox()
    {
        WebGame.ClientVersion = "1.00.1";
        try
        {
            FirstScene.Activate(FirstScene.Build());
            Shows("New version", "MessageBox(Clone)/Title");
            Assert.False(StaticData.Instance.GamePreloadAssetLoaded);
        }
        finally
        {
            WebGame.ClientVersion = "1.00";
        }
        Assert.True(VersionChecker.NeedUpdate("1.0.1", "1.0.2"));
        Assert.False(VersionChecker.NeedUpdate("1.00", "1.00"));
        Assert.True(VersionChecker.NeedUpdate("1.00", "1.01"));
    }
}
