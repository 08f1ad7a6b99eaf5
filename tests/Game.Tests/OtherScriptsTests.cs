using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Game;
using GameServer;
using UnityEngine;
using Xunit;

// Other scripts: the audio host, the persistent singleton host, the cheat console, the device bridge,
// Facebook, and the small scripts a scene holds (progress bars, delays, scene switching).
public class OtherScriptsTests : GameRun
{
    // On the main screen the player opens the cheat console, types "addallcard" and presses OK: the server
    // gives one card of each card of the table; a command with arguments goes to the server as it was typed.
    [Fact]
    public void TheCheatConsoleGivesThePlayerEveryCardOfTheTable()
    {
        ToMainScreen("Cheater");
        WebGame.Player player = Me();
        int had = player.Cards.Count;

        Tap("CommandBox/Show");
        Type("CommandBox/Box/Input", "addallcard");
        Tap("CommandBox/Box/OK");
        int tableCards = StaticData.Instance.GetCardInfoIDList().Count;
        Assert.True(Play(delegate { return player.Cards.Count == had + tableCards; }, 600));
        Assert.Equal(StaticData.Instance.GetCardInfoIDList().OrderBy(id => id), player.Cards.Skip(had).Select(c => c.InfoId).OrderBy(id => id));

        Type("CommandBox/Box/Input", "\b\b\b\b\b\b\b\b\b\baddcard 6 3 2");
        Tap("CommandBox/Box/OK");
        Assert.True(Play(delegate { return player.Cards.Count == had + tableCards + 2; }, 600));
        Assert.True(player.Cards.Skip(had + tableCards).All(c => c.InfoId == 6 && c.Level == 3));
    }

    // The UI scene starts the audio host (kept over scene loads) on the UI camera's listener; a new guest
    // picking a cat hears its cry on the host's sound player at the saved sound volume; the store SDK sits on the
    // persistent #Daemon, which a scene switch (SceneLoader) keeps while the UI scene goes.
    [Fact]
    public void TheAudioHostAndTheDaemonOutliveTheUIScene()
    {
        // a new run reads the saved volume again
        typeof(CGameAudioManager).GetField("m_SLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        PlayerPrefs.SetFloat("CGameSound", 0.5f);
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/FastLogin");
        Type("InputName/Name", "Kit");
        Tap("InputName/OK");
        Tap("NullInvitation/Skip");
        Tap("ConfirmName/OK");
        Tap("CardSelect/Card1");
        AudioSource sound = WaitFor("_CGameAudioManager/_ManagerSoundPlayer").GetComponent<AudioSource>();
        Assert.Equal(0.5f, sound.volume);
        Assert.NotNull(CGameAudioManager.Listener);
        GooglePlayIAB store = Daemon.Instance.GetComponent<GooglePlayIAB>();
        Assert.NotNull(store);

        Host.RegisterScene("Sample", delegate { new GameObject("SampleRoot"); });
        GameObject go = new GameObject("SceneButton");
        go.AddComponent<SceneLoader>().SceneName = "Sample";
        UIButtonMessage button = go.AddComponent<UIButtonMessage>();
        button.target = go;
        button.functionName = "OnLoadScene";
        Tap("SceneButton");
        WaitFor("SampleRoot");
        Assert.Null(GameObject.Find("UISceneManager"));
        Assert.NotNull(GameObject.Find("_CGameAudioManager/_ManagerSoundPlayer"));
        Assert.True(store != null && store == Daemon.Instance.GetComponent<GooglePlayIAB>());
    }

    // Once the boot has brought the asset bundles, the UI scene's music plays, looping, on the audio host's
    // music player; on the main screen the settings page's music switch mutes it and turns it up again.
    [Fact]
    public void TheUIMusicPlaysUntilTheSettingsMuteIt()
    {
        ToMainScreen("Singer");
        AudioSource music = GameObject.Find("_CGameAudioManager/_ManagerMusicPlayer").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("SP_Battle_rhythm", music.clip.name);
        Assert.Equal(1f, music.volume);

        TapTab("MenuLabel6");
        Tap("OtherMenu(Clone)/Grid/Setting");
        Tap("SettingPage(Clone)/Board/MusicOff");
        Assert.Equal(0f, music.volume);
        // the switch's name greys out (as the switch takes no tap now), its shadow stays black under it
        Transform name = GameObject.Find("SettingPage(Clone)/Board/MusicOff/Label").transform;
        UILabel shadow = GameObject.Find("SettingPage(Clone)/Board/MusicOff/Shadow").GetComponent<UILabel>();
        Assert.Equal(Color.gray, name.GetComponent<UILabel>().color);
        Assert.Equal(Color.black, shadow.color);
        Assert.Equal(new Vector3(1f, -1f, 0f), shadow.transform.localPosition - name.localPosition);
        Tap("SettingPage(Clone)/Board/MusicOn");
        Assert.Equal(1f, music.volume);
    }

    // The program's end takes the logged-in player's character out of the TCP game world, though the persistent
    // host (and its account) goes first.
    [Fact]
    public void TheEndOfARunTakesTheCharacterOutOfTheWorld()
    {
        ToMainScreen("Leaver");
        Assert.True(Play(delegate { return m_TcpServer.Received.Contains("enterworld Leaver"); }, 6000));
        string account = CAccount.account;
        EndRun();
        Assert.True(Play(delegate { return m_TcpServer.Received.Contains("logout " + account); }, 3000));
    }

    // In a battle, a jewel dragged into a line of five of the cat's colour shakes the board's jewels, and the
    // five go on to hit the enemy.
    [Fact]
    public void ALineOfFiveShakesTheJewels()
    {
        ToMainScreen("Shaker");
        BattleSceneLogic logic = BattleTests.EnterFirstLevelWithoutTutorial();
        JewelBoard board = logic.GameLogic;

        // the cat's colour at (0,0) and at (1,1)..(1,4), no line of three of another colour; (0,0) dragged onto (1,0)
        int colour = (int)logic.GetBattleSystem().GeneralEntities[0].general.Main_Elements;
        for (int r = 0; r < board.row; r++)
            for (int c = 0; c < board.col; c++)
                board.grid[r, c].GetComponent<Jewel>().m_jewelType = r == 1 && c > 0 || r + c == 0 ? colour : (colour + 1 + (r + 2 * c) % 5) % 6;
        GameObject jewel = board.grid[0, 0];
        ShakeObject far = board.grid[5, 4].GetComponent<ShakeObject>();
        jewel.SendMessage("OnPress", true);
        Play(delegate { return false; }, 2);
        jewel.SendMessage("OnDrag", new Vector2(board.gridInterval * Screen.height / 960f, 0f));
        Play(delegate { return false; }, 5);
        jewel.SendMessage("OnPress", false);
        Assert.True(Play(delegate { return far.Shaking(); }, 300));
        Assert.True(Play(delegate { return logic.GetBattleSystem().EnemyEntities[0].health < 60; }, 600));
    }

    // With no device the bridge answers English, so the sign-up page hides the contracts (shown in Chinese only);
    // a native message box (ServerInterface.MessageBox, as the cat house thanks a rating player) goes to the device's
    // dialog box, gone at once with no device; a box with buttons waits for the device's answer (_ClickEventResult).
    [Fact]
    public void TheNativeDialogBoxGoesToTheDevice()
    {
        StartGame();
        Tap("Sprite (EnterPage)");
        Tap("LoginPage(Clone)/Content/CreateAccount");
        WaitFor("CreatAccountPage(Clone)/Content/NameInput");
        Play(delegate { return false; }, 3);
        Assert.Null(GameObject.Find("CreatAccountPage(Clone)/Content/GameContract"));

        ServerInterface.MessageBox(string.Empty, "Thank you!");
        Play(delegate { return false; }, 2);
        Assert.Null(GameObject.Find("_UIAndroidDialogBox"));

        bool positive = false;
        UIAndroidDialogBox.Instance.ShowDialogBox("Rate", "Rate the game?", "OK", "Later");
        UIAndroidDialogBox.Instance.OnPositiveClick = delegate { positive = true; };
        WaitFor("_UIAndroidDialogBox").SendMessage("_ClickEventResult", "-1");
        Play(delegate { return false; }, 2);
        Assert.True(positive);
        Assert.Null(GameObject.Find("_UIAndroidDialogBox"));
    }

    // Sharing a card with nobody logged in to Facebook asks to log in, and the share ends with the login's error.
    [Fact]
    public void SharingWithNobodyLoggedInToFacebookEndsWithTheLoginError()
    {
        StartGame();
        string error = null;
        FacebookInterface.ShareWithScreenshot("my cat", delegate(string e) { error = e; });
        Assert.False(string.IsNullOrEmpty(error));
    }

    // A progress bar (DataLoader) fills over frames and, once full, plays its tween and calls back;
    // a delay (Delayer) calls back after its seconds.
    [Fact]
    public void AProgressBarFillsAndADelayCallsBack()
    {
        GameObject bar = new GameObject("ProgressBar");
        UISlider slider = bar.AddComponent<UISlider>();
        bar.AddComponent<TweenScale>().enabled = false;
        bar.AddComponent<UITweenPlayer>();
        DataLoader loader = new GameObject("Loader").AddComponent<DataLoader>();
        bool loaded = false;
        loader.OnLoaderFinished = delegate { loaded = true; };
        loader.EmbedProgressBar(bar);
        loader.LoadSample();
        Play(delegate { return false; }, 30);
        Assert.InRange(slider.sliderValue, 0.01f, 0.5f);
        Assert.False(loaded);
        Assert.True(Play(delegate { return loaded; }, 600));
        Assert.Equal(1f, slider.sliderValue);

        Delayer delayer = new GameObject("Delay").AddComponent<Delayer>();
        bool delayed = false;
        delayer.OnDelayerFinished = delegate { delayed = true; };
        delayer.DelaySeconds = 1f;
        delayer.ExecuteDelay();
        float start = Time.time;
        Assert.True(Play(delegate { return delayed; }, 100));
        Assert.True(Time.time - start >= 1f);
    }

    // The boot's loading bar shows a game tip; entering a level loads the relay scene (the mission's SceneLoader):
    // it shows the GR loading screen with a loading art of the table (fetched from the server), preloads the level's
    // assets and then loads the battle scene, keeping its own root; after the battle it takes the player back to the UI scene.
    [Fact]
    public void TheRelaySceneShowsTheLoadingArtAndGoesOnToTheBattle()
    {
        FirstScene.Activate(FirstScene.Build());
        UILabel tip = WaitFor("LoadingBar(Clone)/Tip").GetComponent<UILabel>();
        Play(delegate { return false; }, 1);
        Assert.Equal(StaticData.Instance.FindTipString(1).content, tip.text);
        Assert.True(Play(delegate { return StaticData.Instance.GamePreloadAssetLoaded; }, 3000));
        CreateGuestCharacter("Relay");
        Assert.True(Play(MainScreenShown, 3000));
        UIPlayerManager.Instance.MissionResult = new Level { m_InfoID = 1001 };
        StageInfo stage = new StageInfo { mineGenerals = new General[0], enemyGenerals = new General[0][] };
        CrossSceneDataModel.Instance.objectTable["StageInfo"] = stage;
        Host.RegisterScene("GameScene", delegate { new GameObject("BattleRoot"); });
        Host.RegisterScene("UIScene2", delegate { new GameObject("UIRoot2"); });

        Application.LoadLevel("UIRelayScene");
        Play(delegate { return GameObject.Find("GRLoading(Clone)/Content/ArtTitle") != null; }, 300);
        string title = GameObject.Find("GRLoading(Clone)/Content/ArtTitle").GetComponent<UILabel>().text;
        GRLoadingInfo art = StaticData.Instance.GetGRLoadingIDList().Select(id => StaticData.Instance.FindGRLoadIngInfo(id)).First(i => i.title == title);
        Shows(art.content, "GRLoading(Clone)/Content/Tip/Label");
        Assert.True(AssetModel.Instance.IsAssetExisted(art.picNamae));

        WaitFor("BattleRoot");
        Assert.NotNull(GameObject.Find("UIRelaySceneObject"));
        Assert.Null(GameObject.Find("UISceneManager"));

        Application.LoadLevel("UIRelayScene");
        WaitFor("UIRoot2");
    }

    // A new guest's cards bring their body textures from the asset bundles under the loading bar; the versions
    // cached are saved (AssetKey) for the next run to compare.
    [Fact]
    public void TheCardsBodyTexturesAreCachedWithTheirVersions()
    {
        ToMainScreen("Painter");
        string[] cached = PlayerPrefs.GetString("AssetKey").Split('\n');
        Assert.True(cached.Length > 2);
        for (int i = 0; i + 1 < cached.Length; i += 2)
        {
            Assert.True(AssetModel.Instance.GetAsset(cached[i]) is Texture2D);
            Assert.Equal(AssetModel.Instance.versionMap[cached[i]].ToString(), cached[i + 1]);
        }
    }

    // A scene's relays and flip-books run on NGUI's and Unity's messages: a tab (UIIntParameterMessage)
    // plays its tween group, a long press (UIButtonMessageEx) reaches its target once held, the flip-books
    // (TextureAnimation, SpriteManager) turn their pages, an AnimationManager sends its message when enabled.
    [Fact]
    public void RelaysAndFlipBooksRunOnTheirMessages()
    {
        GameObject panel = new GameObject("Panel");
        TweenScale group1 = panel.AddComponent<TweenScale>();
        group1.tweenGroup = 1;
        group1.enabled = false;
        TweenScale group2 = panel.AddComponent<TweenScale>();
        group2.tweenGroup = 2;
        group2.enabled = false;
        panel.AddComponent<UITweenPlayer>();
        UIIntParameterMessage tab = new GameObject("Tab").AddComponent<UIIntParameterMessage>();
        tab.target = panel;
        tab.functionName = "PlayTweenGroup";
        tab.functionParameter = 1;
        Tap("Tab");
        Assert.True(group1.enabled);
        Assert.False(group2.enabled);

        GameObject doomed = new GameObject("Doomed");
        doomed.AddComponent<selfDestroy>();
        UIButtonMessageEx hold = new GameObject("Hold").AddComponent<UIButtonMessageEx>();
        hold.trigger = UIButtonMessageEx.Trigger.OnLongPress;
        hold.target = doomed;
        hold.functionName = "Kill";
        hold.SendMessage("OnPress", true);
        Play(delegate { return false; }, 15);
        Assert.NotNull(GameObject.Find("Doomed"));
        Assert.True(Play(delegate { return GameObject.Find("Doomed") == null; }, 30));

        TextureAnimation book = new GameObject("FlipBook").AddComponent<TextureAnimation>();
        book.showText = book.gameObject.AddComponent<UITexture>();
        book.textList = new List<Texture> { new Texture2D(1, 1), new Texture2D(1, 1) };
        Play(delegate { return false; }, 2);
        Assert.Same(book.textList[0], book.showText.mainTexture);
        Assert.True(Play(delegate { return book.showText.mainTexture == book.textList[1]; }, 15));

        SpriteManager sprite = new GameObject("Sprite").AddComponent<SpriteManager>();
        sprite.gameObject.AddComponent<MeshRenderer>();
        sprite.photo = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        Assert.True(Play(delegate { return sprite.renderer.material.mainTexture == sprite.photo[0]; }, 10));
        Assert.True(Play(delegate { return sprite.renderer.material.mainTexture == sprite.photo[1]; }, 10));

        AnimationManager animation = new GameObject("Animation").AddComponent<AnimationManager>();
        animation.target = panel;
        animation.functionName = "PlayTweenGroup";
        animation.functionParameter = 2;
        Play(delegate { return false; }, 2);
        Assert.True(group2.enabled);
    }

    // The IMGUI toolkit lays out on Update: the root scales to the screen's pixels, a grid places its
    // children; a textured quad (AutoSizeTextureScale) takes its texture's proportions at Start.
    [Fact]
    public void TheIMGUIRootAndGridLayOutOnUpdate()
    {
        GameObject quad = new GameObject("Quad");
        quad.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(1024, 256);
        quad.AddComponent<AutoSizeTextureScale>();
        PureUIRoot root = new GameObject("PureRoot").AddComponent<PureUIRoot>();
        PureUIGrid grid = new GameObject("PureGrid").AddComponent<PureUIGrid>();
        for (int i = 0; i < 3; i++) new GameObject("Cell" + i).transform.parent = grid.transform;
        grid.Maximum = 2;
        grid.RepositionNow = true;
        Play(delegate { return false; }, 2);
        Assert.Equal(2f / Screen.height, root.transform.localScale.y, 5);
        Assert.Equal(new Vector3(100, 0, 0), grid.transform.GetChild(1).localPosition);
        Assert.Equal(new Vector3(0, -100, 0), grid.transform.GetChild(2).localPosition);
        Assert.Equal(new Vector3(2, 1, 0.5f), quad.transform.localScale);
    }

    // A debug scene's switches act at Start: DisableDebugMsg turns the debug messages off (and on again),
    // DeletePlayerPref wipes what the game saved.
    [Fact]
    public void TheDebugSwitchesActAtStart()
    {
        PlayerPrefs.SetString("AssetKey", "6\n1\n");
        new GameObject("Quiet").AddComponent<DisableDebugMsg>().disable = true;
        Play(delegate { return false; }, 1);
        Assert.True(DisableDebugMsg.MsgDisable);
        new GameObject("Loud").AddComponent<DisableDebugMsg>();
        new GameObject("Wipe").AddComponent<DeletePlayerPref>();
        Play(delegate { return false; }, 1);
        Assert.False(DisableDebugMsg.MsgDisable);
        Assert.False(PlayerPrefs.HasKey("AssetKey"));
    }
}
