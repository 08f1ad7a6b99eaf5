using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Game;
using GameServer;
using UnityEngine;
using Xunit;

// The TCP game client (CCtClientApp) against the TCP servers' stand-in (GameServer.TcpGameServer)
public class TcpClientTests : IDisposable
{
    TcpGameServer m_Server;

    public TcpClientTests()
    {
        Host.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "tcpclient-" + Guid.NewGuid().ToString("N") + ".prefs");
        // each test starts before the program has made its client or loaded its tables
        ProgramStart.NoClientApp();
        ProgramStart.NoTables();
        m_Server = TcpGameServer.Start(0);
    }

    public void Dispose()
    {
        m_Server.Stop();
        ServerAssist.Instance = null;
        ServerMsgReciver.Instance = null;
        // the tables-loaded state a test set stays with it
        ProgramStart.NoTables();
    }

    // the client runs in this process beside the stand-in: its frames run inside the stand-in's lock
    static bool _Pump(Func<bool> fnDone, double fSeconds = 10)
    {
        DateTime tEnd = DateTime.Now.AddSeconds(fSeconds);
        while (DateTime.Now < tEnd)
        {
            lock (TcpGameServer.NetLock)
            {
                CCtClientApp.Inst().AllTimerRunOnce(false);
            }
            if (fnDone())
                return true;
            Thread.Sleep(5);
        }
        return false;
    }

    static bool _PlayUntil(Func<bool> fnDone)
    {
        DateTime tEnd = DateTime.Now.AddSeconds(10);
        while (DateTime.Now < tEnd)
        {
            lock (TcpGameServer.NetLock)
            {
                Host.PlayFrame();
            }
            if (fnDone())
                return true;
            Thread.Sleep(5);
        }
        return false;
    }

    static int _StageType()
    {
        CCtStage stage = CCtClientApp.Inst().GetCurrStage();
        return stage != null ? stage.GetCurrStageType() : -1;
    }

    bool _Received(string s)
    {
        return m_Server.Received.Contains(s);
    }

    static PlayerData _SelfData()
    {
        return CCtClientApp.Inst().GameAdaptor.SelfData;
    }

    // as the program starts it: initialise, point at the login server, log in; then pick the one server
    void _LoginAndSelectServer(string sAccount, string sPassword)
    {
        CCtClientApp app = CCtClientApp.Inst();
        app.Initialize();
        app.SetLoginServer("127.0.0.1", m_Server.Port);
        app.Login(sAccount, sPassword, EAccountKind.Name);
        Assert.True(_Pump(delegate { return _StageType() == CCtStage.ESTAGE_SEL_SERVER && app.GetGameClient().LoginSystem.GetGamebaseList().Count == 1; }));
        app.GetGameClient().ExecutCommand("selectserver 1001");
    }

    static bool _InGameWithSelf()
    {
        CCtGameStage stage = CCtClientApp.Inst().GetGameStage();
        return stage != null && stage.GetPlayerSystem().Self != null;
    }

    [Fact]
    public void ConnectToServerLogsInAndANewCharacterEntersTheGameStage()
    {
        // the first scene's server objects, as UISceneManager adds them
        GameObject main = new GameObject("Main");
        ServerTimeOutControler timeOut = main.AddComponent<ServerTimeOutControler>();
        ServerMsgReciver.Instance = main.AddComponent<ServerMsgReciver>();
        GameObject waitingPage = new GameObject("WaitingPage");
        waitingPage.AddComponent<TextValueController>();
        ServerMsgReciver.Instance.waitingPage = waitingPage;
        ServerMsgReciver.Instance.ActiveTimeOutControler(timeOut, 30f);
        ServerAssist.Instance = ServerAssist.Create();
        // what Initialize(ServerMsgReciver.Instance, "tester", EAccountKind.Name, 1001) sets for the connection (without
        // subscribing to the static CAccount events, which would outlive this test); the account the player logged in with
        ServerAssist.Instance.SetServerID(1001);
        FieldInfo account = typeof(CAccount).GetField("m_sAccount", BindingFlags.NonPublic | BindingFlags.Static);
        account.SetValue(null, "tester");
        // what LoadConfig takes from the LoginServer block of Config/Client
        ServerAssist.Instance.SetLoginIP_Port("127.0.0.1", m_Server.Port);
        ServerAssist.Instance.ConnectToServer();
        account.SetValue(null, string.Empty);

        // the client logs in as the account, picks the server it was given and, having no character yet, is asked for one
        Assert.True(_PlayUntil(delegate { return _Received("playerlist"); }));
        Assert.Equal("login tester ok", m_Server.Received[0]);
        Assert.Contains("selectserver 1001", m_Server.Received);
        Assert.Equal(CCtStage.ESTAGE_SEL_SERVER, _StageType());
        Assert.Null(CCtClientApp.Inst().GetGameStage());

        CCtClientApp.Inst().GetGameClient().LoginSystem.CreatePlayer("Kitty", 101);
        Assert.True(_PlayUntil(delegate { return _InGameWithSelf() && _SelfData().CardGroup.Count == 1; }));
        CCtGameStage game = CCtClientApp.Inst().GetGameStage();
        Assert.NotNull(game.GetActivitySystem());
        Assert.NotNull(game.GetContactSystem());
        Assert.NotNull(game.GetMailSystem());
        Assert.Same(game, game.GetPlayerSystem().GetParentApp());
        Assert.Equal("101", _SelfData().CardGroup[0]);
        Assert.Contains("createplayer Kitty OK", m_Server.Received);
        Assert.Contains("playersynced Kitty", m_Server.Received);
    }

    [Fact]
    public void ExistingCharacterEntersTheWorldAtLoginAndLogoutLeavesIt()
    {
        _LoginAndSelectServer("tester", "secret");
        Assert.True(_Pump(delegate { return _Received("playerlist"); }));
        // without a character the server refuses the world: the client stays at the server selection
        CCtClientApp.Inst().GetGameClient().LoginSystem.IntoGameWorld(1, 1001);
        Assert.True(_Pump(delegate { return _Received("intogame 1001"); }));
        _Pump(delegate { return false; }, 0.5);
        Assert.Equal(CCtStage.ESTAGE_SEL_SERVER, _StageType());
        CCtClientApp.Inst().GetGameClient().LoginSystem.CreatePlayer("Kitty", 101);
        Assert.True(_Pump(_InGameWithSelf));

        CCtClientApp.Inst().DisconnectAll();
        Assert.True(_Pump(delegate { return _Received("logout tester"); }));
        Assert.Null(CCtClientApp.Inst().GetGameClient().GetVirRegionStub());

        // logging in again picks the account's character: straight into the world, nothing created
        CCtClientApp.Inst().Login("tester", "secret", EAccountKind.Name);
        Assert.True(_Pump(delegate { return _StageType() == CCtStage.ESTAGE_SEL_SERVER; }));
        CCtClientApp.Inst().GetGameClient().ExecutCommand("selectserver 1001");
        Assert.True(_Pump(_InGameWithSelf));
        List<string> received = m_Server.Received;
        Assert.Equal(2, received.FindAll(delegate (string s) { return s == "enterworld Kitty"; }).Count);
        Assert.Single(received.FindAll(delegate (string s) { return s.StartsWith("createplayer"); }));
        Assert.Single(received.FindAll(delegate (string s) { return s == "playerlist"; }));
    }

    [Fact]
    public void PlayerAndActivityRequestsAreAnsweredInTheGameStage()
    {
        _LoginAndSelectServer("tester", "secret");
        Assert.True(_Pump(delegate { return _Received("playerlist"); }));
        CCtClientApp.Inst().GetGameClient().LoginSystem.CreatePlayer("Kitty", 101);
        Assert.True(_Pump(_InGameWithSelf));

        // the console commands of the game stage's systems, as ServerAssist.OnConsoleCommand hands them on
        CCtClientApp.Inst().GetGameClient().ExecutCommand("player lvrecord 3 7");
        Assert.True(_Pump(delegate { return _SelfData().LevelRecords.Count == 2; }));
        Assert.Equal(1, _SelfData().LevelRecords[3]);
        Assert.Equal(1, _SelfData().LevelRecords[7]);

        CCtClientApp.Inst().GetGameClient().ExecutCommand("activity activate 2");
        Assert.True(_Pump(delegate { return _Received("activity activate 2"); }));
        Assert.Contains("player lvrecord 3 7 OK", m_Server.Received);
    }

    [Fact]
    public void WrongPasswordIsRefusedAndTheClientStaysInTheLoginStage()
    {
        _LoginAndSelectServer("tester", "secret");
        CCtClientApp.Inst().DisconnectAll();

        CCtClientApp.Inst().Login("tester", "wrong", EAccountKind.Name);
        Assert.True(_Pump(delegate { return _Received("login tester refused"); }));
        _Pump(delegate { return false; }, 0.5);
        Assert.Equal(CCtStage.ESTAGE_LOGIN, _StageType());
        Assert.Null(CCtClientApp.Inst().GetGameStage());
    }

    [Fact]
    public void LostConnectionLeavesTheGameStageForTheLoginStageAtTheNextLogin()
    {
        _LoginAndSelectServer("tester", "secret");
        Assert.True(_Pump(delegate { return _Received("playerlist"); }));
        CCtClientApp.Inst().GetGameClient().LoginSystem.CreatePlayer("Kitty", 101);
        Assert.True(_Pump(_InGameWithSelf));

        // the servers go away
        int iPort = m_Server.Port;
        m_Server.Stop();
        Assert.True(_Pump(delegate { return CCtClientApp.Inst().GetGameClient().GetServerManagerStub() == null; }));
        Assert.Equal(CCtStage.ESTAGE_GAME, _StageType());

        m_Server = TcpGameServer.Start(iPort);
        CCtClientApp.Inst().Login("tester", "secret", EAccountKind.Name);
        Assert.True(_Pump(delegate { return _StageType() == CCtStage.ESTAGE_LOGIN; }));
        Assert.True(_Pump(delegate { return _StageType() == CCtStage.ESTAGE_SEL_SERVER; }));
        Assert.Equal("login tester ok", m_Server.Received[0]);
    }

    [Fact]
    public void StageSwitchesThatAreNotAllowedLeaveTheStageAsItIs()
    {
        CCtClientApp app = CCtClientApp.Inst();
        app.Initialize();
        app.SetLoginServer("127.0.0.1", m_Server.Port);
        Assert.True(app.Login("tester", "secret", EAccountKind.Name));
        Assert.True(_Pump(delegate { return _StageType() == CCtStage.ESTAGE_SEL_SERVER; }));

        // a switch to the stage the client is in makes no new stage
        CCtStage stage = app.GetCurrStage();
        app.GetGameClient().SetNextStage(CCtStage.ESTAGE_SEL_SERVER);
        _Pump(delegate { return false; }, 0.3);
        Assert.Same(stage, app.GetCurrStage());

        // a login asked for in the login stage is no stage switch (the servers are away: the login stage waits)
        m_Server.Stop();
        Assert.True(app.Login("tester", "secret", EAccountKind.Name));
        Assert.True(_Pump(delegate { return _StageType() == CCtStage.ESTAGE_LOGIN; }));
        stage = app.GetCurrStage();
        Assert.False(app.Login("tester", "secret", EAccountKind.Name));
        _Pump(delegate { return false; }, 0.3);
        Assert.Same(stage, app.GetCurrStage());
        Assert.Equal(CCtStage.ESTAGE_LOGIN, _StageType());
    }
}
