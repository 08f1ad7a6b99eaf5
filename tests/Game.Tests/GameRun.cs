using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Example;
using Game;
using GameServer;
using UnityEngine;
using Xunit;

// The program's run as a player has it: the first scene as the example builds it, the game servers' stand-in
// in-process, and the taps a player makes. The area tests derive from it.
public abstract class GameRun : IDisposable
{
    protected readonly WebServer m_Server;
    protected readonly TcpGameServer m_TcpServer;

    protected GameRun()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N") + ".json");
        m_Server = WebServer.Start(0);
        m_TcpServer = TcpGameServer.Start(0, m_Server);
        NewRun();
    }

    public void Dispose()
    {
        EndRun();
        m_TcpServer.Stop();
        m_Server.Stop();
        File.Delete(PlayerPrefs.FilePath);
    }

    // The program ends (its process would): its objects and the game's statics go.
    protected static void EndRun()
    {
        // its objects' OnDestroy logs the TCP client out, inside the in-process TCP stand-in's lock as its frames are
        lock (TcpGameServer.NetLock) Host.Reset();
        typeof(CAccount).GetField("m_eState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, CAccount.eState.none);
        typeof(CAccount).GetField("eventHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Daemon.isQuitting = false;
        // the requests a logout aborted stay recorded for resending
        ((System.Collections.IDictionary)typeof(CWebService).GetField("SendMsgRecords", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        ServerAssist.Instance = null;
        // the helpers a mission listed stay for the program's run
        SupportList.m_FriendList.Clear();
        SupportList.m_StrangerList.Clear();
        ProgramStart.NoClientApp();
        ProgramStart.NoTables();
        StaticData.Instance.GamePreloadAssetLoaded = false;
    }

    // A new run of the program, pointed at the stand-in.
    protected void NewRun()
    {
        EndRun();
        string config = File.ReadAllText(Path.Combine(Host.ResourcesFolder, "Config", "Client.txt"));
        Host.RegisterText("Config/Client", config.Replace("http://127.0.0.1:46110/", m_Server.BaseUrl).Replace("Port = 31110;", "Port = " + m_TcpServer.Port + ";"));
    }

    // The player opens the game and waits for the start page. (Waits count frames, which pass faster than real time:
    // they are long enough for a first, cold run on a loaded machine.)
    protected static void StartGame()
    {
        FirstScene.Activate(FirstScene.Build());
        Assert.True(Play(delegate { return StaticData.Instance.GamePreloadAssetLoaded; }, 3000));
    }

    // the TCP client's frames run inside the in-process TCP stand-in's lock
    protected static bool Play(Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            Thread.Sleep(1);
            if (done()) return true;
            lock (TcpGameServer.NetLock) Host.PlayFrame();
        }
        return done();
    }

    protected static GameObject WaitFor(string path)
    {
        GameObject go = null;
        Play(delegate { go = GameObject.Find(path); return go != null; }, 1500);
        Assert.True(go != null, path + " did not show");
        return go;
    }

    // a tap comes a few frames after the button shows
    protected static void Tap(string path)
    {
        GameObject button = WaitFor(path);
        Play(delegate { return false; }, 3);
        button.SendMessage("OnClick");
    }

    protected static void Type(string path, string text)
    {
        GameObject input = WaitFor(path);
        Play(delegate { return false; }, 3);
        input.SendMessage("OnInput", text + "\n");
    }

    // The label at path comes to show text (or the test fails with what it shows).
    protected static void Shows(string text, string path)
    {
        string shown = null;
        Play(delegate
        {
            GameObject go = GameObject.Find(path);
            shown = go == null ? null : go.GetComponent<UILabel>().text;
            return shown == text;
        }, 1200);
        Assert.Equal(text, shown);
    }

    protected static bool MainScreenShown()
    {
        GameObject home = GameObject.Find("SubWindows/Page7");
        return home != null && GameObject.Find("EnterPage") == null;
    }

    // A new guest picks a name and a starter cat.
    protected void CreateGuestCharacter(string name)
    {
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/FastLogin");
        Type("InputName/Name", name);
        Tap("InputName/OK");
        Tap("NullInvitation/Skip");
        Tap("ConfirmName/OK");
        Tap("CardSelect/Card1");
        Tap("CardConfirm/OK");
    }

    // A new guest reaches the main screen.
    protected void ToMainScreen(string name)
    {
        StartGame();
        CreateGuestCharacter(name);
        Assert.True(Play(MainScreenShown, 6000));
    }

    // The program starts again and the saved player logs in to the main screen (with what the stand-in now holds).
    protected void LogInAgain()
    {
        NewRun();
        StartGame();
        Tap("Sprite (EnterPage)");
        Assert.True(Play(MainScreenShown, 6000));
    }

    // The TCP game stage has taken the character in and the client has the team it sent (network time passes).
    protected void WaitForTcpTeam(string name)
    {
        Assert.True(Play(delegate { Thread.Sleep(10); return m_TcpServer.Received.Contains("playersynced " + name); }, 600));
        Play(delegate { Thread.Sleep(10); return false; }, 30);
    }

    // a main menu tab, once the page change before it has played (SubWindowManager.ChangePageEnable)
    protected static void TapTab(string tab)
    {
        Play(delegate { return false; }, 15);
        Tap(tab);
    }

    // the logged-in player as the stand-in keeps it
    protected WebGame.Player Me()
    {
        return m_Server.FindPlayer(CAccount.account);
    }

    protected void SignUp(string account, string password, string nickname)
    {
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/CreateAccount");
        Type("CreatAccountPage(Clone)/Content/AccountInput", account);
        Type("CreatAccountPage(Clone)/Content/PassInput", password);
        Type("CreatAccountPage(Clone)/Content/ConfirmInput", password);
        Type("CreatAccountPage(Clone)/Content/NameInput", nickname);
        Tap("CreatAccountPage(Clone)/Content/OK");
    }

    protected void Register(string account, string password)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["username"] = account;
        form["password"] = password;
        m_Server.Game.OAuth("register_ajax.html", form);
    }
}
