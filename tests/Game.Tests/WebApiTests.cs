using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The web API client, the game servers' stand-in, the static tables and the player data,
    // with the stand-in started in-process and the client pointed at it through Config/Client.
    public class WebApiTests : IDisposable
    {
        WebServer m_Server;
        GameObject m_Main;

        public WebApiTests()
        {
            Host.Reset();
            // A fresh temp file per test, so keys one test saves are never read by the next.
            PlayerPrefs.FilePath = Path.GetTempFileName();
            PlayerPrefs.SetString("FastLoginAccount", "device");
            // Port 0 lets the OS choose a free port; the rewritten config picks up the real one
            // from m_Server.Port.
            m_Server = WebServer.Start(0);
            string config = File.ReadAllText(Path.Combine(Host.ResourcesFolder, "Config/Client.txt"));
            // the TCP client that starts once the tables have loaded logs in at the LoginServer port: a free one, where no other run's servers listen
            System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Binding port 0 and stopping again yields a port with nothing listening, so the TCP
            // client's login there fails instead of reaching some other run's server.
            closed.Start();
            int noLoginServer = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Host.RegisterText("Config/Client", config.Replace("127.0.0.1:46110", "127.0.0.1:" + m_Server.Port).Replace("Port = 31110;", "Port = " + noLoginServer + ";"));
            // the prefabs the localized table names come from, as the host registers them
            Host.CreatePrefab("Localization/Localize").AddComponent<Localize>();
            Host.CreatePrefab("Localization/English/English").AddComponent<LocalizeResource>().textures = new Texture[0];

            // Main's parts as UISceneManager adds them (AddServerResponse, AddServerConnectOject, AddUIPlayerDataObject)
            m_Main = new GameObject("Main");
            ServerTimeOutControler controler = m_Main.AddComponent<ServerTimeOutControler>();
            ServerMsgReciver.Instance = m_Main.AddComponent<ServerMsgReciver>();
            // Gives the time-out controller 15 seconds; the tests wait on frames rather than on
            // this timer.
            ServerMsgReciver.Instance.ActiveTimeOutControler(controler, 15f);
            // the TCP client that ServerAssist starts once the tables have loaded is made anew, as at the program's start
            ProgramStart.NoClientApp();
            ServerAssist.Instance = ServerAssist.Create();
            ServerAssist.Instance.Initialize(ServerMsgReciver.Instance, "tester", EAccountKind.Name, 1001);
            UIPlayerManager.Instance = m_Main.AddComponent<UIPlayerManager>();
            m_Main.AddComponent<CGameContactManager>();
            m_Main.AddComponent<CGameMailBox>();
            GameObject waitingPage = new GameObject("WaitingPage");
            waitingPage.AddComponent<TextValueController>();
            ServerMsgReciver.Instance.waitingPage = waitingPage;
            // Must follow RegisterText, otherwise LoadConfig would read the unmodified
            // Config/Client.
            ServerAssist.Instance.LoadConfig();
        }

        public void Dispose()
        {
            m_Server.Stop();
        }

        // StaticData lives for the whole process, as in the game: the tables load once, unless a test asks again
        bool LoadTables()
        {
            // Short-circuit: tables an earlier test loaded are reused with no request sent.
            return StaticData.Instance.Initialized || LoadTablesAgain();
        }

        bool LoadTablesAgain()
        {
            // Clearing and resetting Initialized first ensures the finish callback comes from this
            // load and not from stale state.
            StaticData.Instance.ClearAllData();
            StaticData.Instance.Initialized = false;
            bool finished = false;
            // The callback is set before LoadStaticData starts, so a finish arriving within that
            // call is still seen.
            ServerAssist.Instance.LoadTableFinish = delegate { finished = true; };
            ServerAssist.Instance.LoadStaticData();
            return Play(delegate { return finished; });
        }

        // frames while the replies come over the loopback (CWebRequest answers on the runtime's threads)
        static bool Play(Func<bool> done)
        {
            // The default budget is 2000 frames, each followed by a 2 ms sleep, so about 4 seconds
            // or more before giving up.
            return Play(done, 2000);
        }

        static bool Play(Func<bool> done, int maxFrames)
        {
            // done is checked before each frame, so a condition that already holds costs no frame.
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Host.PlayFrame();
                Thread.Sleep(2);
            }
            // A last check reports whether the condition held, including when it first became true
            // on the final frame.
            return done();
        }

        void LogIn(string account)
        {
            bool done = false;
            // The callback sets done whatever the reply says, so the assertion checks only that a
            // reply arrived.
            CWebService.Request("login/login", new string[] { "0", account, "token" }, delegate { done = true; });
            Assert.True(Play(delegate { return done; }));
        }

        [Fact]
        public void TablesLoadFromTheStandInAndLoadTableFinishFires()
        {
            // Forces a full load even when an earlier test already loaded the tables, so
            // LoadTableFinish really fires here.
            Assert.True(LoadTablesAgain());
            StaticData data = StaticData.Instance;
            Assert.True(data.Initialized);
            Assert.Equal(5, data.FindCardInfo(5).m_ID);
            // Spaces are stripped so only the letters of string 2331 are compared.
            Assert.Equal("WaterKitty", data.FindString(2331).Replace(" ", ""));
            Assert.Equal(20, data.GetPlayerLevelData(1).m_MaxStamina);
            Assert.Equal(5, (int)data.GetSetting("CardCapacityExtension").n);
            Assert.Null(data.FindLevelInfo(9999));
            data.LoadOfflineStringTable();
            Assert.Equal("Welcome", data.FindStringOffline(921));
        }

        [Fact]
        public void TableAssociationPutsEachLevelInItsGroup()
        {
            Assert.True(LoadTables());
            LevelGroupInfo group = StaticData.Instance.FindLevelGroupInfo(1);
            Assert.Equal(new[] { 1001, 1002 }, group.m_Levels.ConvertAll(l => l.m_ID).ToArray());
            Assert.Equal(2001, StaticData.Instance.FindLevelGroupInfo(2).m_Levels[0].m_ID);
        }

        [Fact]
        public void MessagePostedThroughServerAssistReachesItsHandler()
        {
            Assert.True(LoadTables());
            LogIn("tester");
            m_Server.Game.FindAccount("tester").Player = new WebGame.Player();
            UIPlayerManager.Instance.AlreadyInScreen = true;
            ServerMsgReciver.Instance.PlayerState = true;
            PlayerData self = UIPlayerManager.Instance.SelfData;
            // 12345 is a marker; the wait below ends once the server-time reply overwrites it.
            self.LocalServerTimeDis = 12345;
            // back from the background: UIPlayerManager asks the server's time (player/gettime → ServerMsgReciver.OnGetServerTime)
            Host.ApplicationPause(false);
            Assert.True(Play(delegate { return self.LocalServerTimeDis != 12345; }));
            Assert.InRange(self.LocalServerTimeDis, -60, 60);
            Assert.Equal("player/gettime", m_Server.Received[m_Server.Received.Count - 1]);
        }

        [Fact]
        public void CreatedPlayerComesBackThroughGetPlayerAndThePlayerEnterRequests()
        {
            Assert.True(LoadTables());
            LogIn("kitty");
            ServerAssist.Instance.CreatPlayerData("Kitty", 331);
            // IsSubsetOf ignores order and repeats: each of these requests must arrive, in any
            // order.
            HashSet<string> playerEnter = new HashSet<string> { "player/getcardalbum", "player/getlevelinstance", "player/getcardgroup",
                "player/levelrecord", "card/records", "activity/get", "player/getbindinfo", "player/syncstamina" };
            Assert.True(Play(delegate { return playerEnter.IsSubsetOf(m_Server.Received) && UIPlayerManager.Instance.SelfData.CardAlbum.Count > 0; }));
            PlayerData self = UIPlayerManager.Instance.SelfData;
            Assert.Equal("Kitty", self.Name);
            Assert.Equal(20, self.Stamina);
            Card starter = new List<Card>(self.CardAlbum.Values)[0];
            Assert.Equal(331, starter.InfoID);
            // Only the first three requests are fixed in order; the player-enter requests may come
            // in any order after them.
            Assert.Equal(new[] { "login/login", "player/createplayer", "player/getplayer" }, m_Server.Received.GetRange(0, 3).ToArray());
        }

        [Fact]
        public void ReplyWithAnErrorCodeTakesTheErrorPath()
        {
            Assert.True(LoadTables());
            LogIn("newcomer");
            bool firstLogin = false;
            ServerMsgReciver.Instance.OnFirstLogin = delegate { firstLogin = true; };
            // no player yet: the server answers GetPlayerDate, the client asks for the player again (errorcode 4 → create one)
            ServerAssist.Instance.SendIAPGetItemListRequest();
            Assert.True(Play(delegate { return firstLogin; }));
            // Exact list equality: no request besides these three may have been sent.
            Assert.Equal(new List<string> { "login/login", "store/itemlist", "player/getplayer" }, m_Server.Received);
        }

        [Fact]
        public void PlayerDataRegeneratesStaminaOverTime()
        {
            Assert.True(LoadTables());
            PlayerData player = new PlayerData();
            // Last update 3×300+10 = 910 seconds ago: three whole 300-second steps on top of 5
            // give the 8 asserted next.
            JSONObject json = new JSONObject("{\"level\":1,\"stamina\":5,\"staminaLastUpdateTime\":" + (WebGame.Now - 3 * 300 - 10) + "}");
            player.SerializeFromJson(json);
            Assert.Equal(8, player.Stamina);
            // 19 plus ten steps would exceed 20, so the asserted 20 is the cap, the same value as
            // level 1's m_MaxStamina in the table test.
            player.ResetStaminaInfo(19, WebGame.Now - 10 * 300);
            Assert.Equal(20, player.Stamina);
        }

        [Fact]
        public void PlayerDataRefusesALevelThePlayerMayNotEnter()
        {
            Assert.True(LoadTables());
            PlayerData player = new PlayerData();
            StaticData data = StaticData.Instance;
            eEnterLevelResult result;
            // A fresh player may enter 1001 but not 1002, which requires a clear; group 3 fails on
            // player level.
            Assert.True(player.EnterLevelCheck(data.FindLevelInfo(1001), out result));
            Assert.False(player.EnterLevelCheck(data.FindLevelInfo(1002), out result));
            Assert.Equal(eEnterLevelResult.LevelClearRequired, result);
            Assert.False(player.EnterLevelGroupCheck(data.FindLevelGroupInfo(2), out result));
            Assert.False(player.EnterLevelGroupCheck(data.FindLevelGroupInfo(3), out result));
            Assert.Equal(eEnterLevelResult.PlayerLvRequired, result);
            // Ranking both levels opens 1002 and group 2.
            player.SetLevelRank(1001, 1);
            player.SetLevelRank(1002, 1);
            Assert.True(player.EnterLevelCheck(data.FindLevelInfo(1002), out result));
            Assert.True(player.EnterLevelGroupCheck(data.FindLevelGroupInfo(2), out result));
        }

        [Fact]
        public void FailedRequestIsResent()
        {
            Assert.True(LoadTables());
            LogIn("tester");
            m_Server.Game.FindAccount("tester").Player = new WebGame.Player();
            UIPlayerManager.Instance.AlreadyInScreen = true;
            int answers = 0;
            ServerMsgReciver.Instance.OnGetServerTimeFinish = delegate { answers++; };
            // a request the server answers with an error stays recorded and goes again on ResentTimeOutMsg
            m_Server.Game.FindAccount("tester").Player = null;
            ServerAssist.Instance.SendServerTimeRequest();
            Assert.True(Play(delegate { return answers == 1; }));
            m_Server.Game.FindAccount("tester").Player = new WebGame.Player();
            // The failed request was kept; resending it with a player present brings the second
            // answer.
            ServerAssist.Instance.ResentTimeOutMsg();
            Assert.True(Play(delegate { return answers == 2; }));
            // After a successful resend nothing is left to send: 100 frames pass and answers stays
            // at 2.
            ServerAssist.Instance.ResentTimeOutMsg();
            Play(delegate { return answers > 2; }, 100);
            Assert.Equal(2, answers);
        }
    }
}
