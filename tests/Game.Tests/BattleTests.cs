using Game;
using GameServer;
using UnityEngine;
using Xunit;

// Missions, battle and tutorial: a new guest on the main screen picks a mission, enters a level and fights.
public class BattleTests : GameRun
{
    static void OpenMissionPage()
    {
        TapTab("MenuLabel1");
    }

    // the first level group, its first level (the tutorial goes straight to the team page), the team page's start
    internal static void PickFirstLevel()
    {
        OpenMissionPage();
        Tap("LevelGroupList(Clone)/DragPanel/List/Grid/0");
        Tap("LevelList(Clone)/DragPanel/List/Grid/0");
    }

    // the first level, its tutorial ended: the battle up to the player's first move
    internal static BattleSceneLogic EnterFirstLevelWithoutTutorial()
    {
        PickFirstLevel();
        return StartPickedLevelWithoutTutorial();
    }

    // the picked level, its tutorial ended: the battle up to the player's first move
    static BattleSceneLogic StartPickedLevelWithoutTutorial()
    {
        WaitFor("MissionMember(Clone)/Start");
        NewPlayerTeaching.Instance.EndNewPlayerTeaching();
        Tap("MissionMember(Clone)/Start");
        Assert.True(Play(delegate { return Application.loadedLevelName == "BattleScene"; }, 600));
        BattleSceneLogic logic = GameObject.Find("BattleScene").GetComponent<BattleSceneLogic>();
        JewelBoard board = logic.GameLogic;
        Assert.True(Play(delegate { return board.grid != null && board.grid[0, 0] != null && board.grid[0, 0].GetComponent<DragibleJewel>().enabled; }, 900));
        return logic;
    }

    static void EnterFirstLevel()
    {
        PickFirstLevel();
        Tap("MissionMember(Clone)/Start");
        Assert.True(Play(delegate { return Application.loadedLevelName == "BattleScene"; }, 600));
        Play(delegate { return false; }, 30);
    }

    // The level list shows the level's stamina; starting the team enters the level on the server
    // (stamina 20 - 3), and the battle scene loads with the team and the level's enemy from the tables, whose
    // character the director puts on the stage with its HP bar and attack countdown; the team's heads show.
    [Fact]
    public void AGuestEntersTheFirstLevelAndTheBattleSceneTakesItsTeamAndEnemy()
    {
        ToMainScreen("Tom");
        PickFirstLevel();
        Shows(StaticData.Instance.FindString(535) + "3", "LevelList(Clone)/DragPanel/List/Grid/0/Stamina");
        Tap("MissionMember(Clone)/Start");
        Assert.True(Play(delegate { return Application.loadedLevelName == "BattleScene"; }, 600));

        Assert.Contains("level/enterlevel", m_Server.Received);
        Assert.Equal(17, Me().Stamina);
        Assert.Equal(1001, Me().LevelInstance);
        Play(delegate { return false; }, 30);
        BattleSystem system = GameObject.Find("BattleScene").GetComponent<BattleSceneLogic>().GetBattleSystem();
        Assert.Equal(UIPlayerManager.Instance.CardList[0].Info.ID, system.GeneralEntities[0].general.ID);
        // the level's stage scene is added; the battle's first round brings the level's enemy on
        Assert.NotNull(GameObject.Find("stage_01"));
        Assert.True(Play(delegate { return system.CurrentRound.enemyEntities != null; }, 900));
        Assert.Equal(9001, system.EnemyEntities[0].general.ID);
        // the models that the tables name are in the asset bundles
        Assert.NotNull(AssetModel.Instance.GetAsset(system.EnemyEntities[0].general.modelID));
        Assert.NotNull(AssetModel.Instance.GetAsset(system.GeneralEntities[0].general.modelID));
        Assert.Equal(9001, GameObject.Find("BattleScene").GetComponent<BattleDirector>().GetCurrentEnemy().GetComponent<CharacterLogic>().General.ID);
        Shows("40/40", "HpBarAnchor/EnemyUI(Clone)/HPBar/HPNumber");
        Shows("2", "HpBarAnchor/EnemyUI(Clone)/roundNum");
        WaitFor("GameChar2DHead/Char2DHead(Clone)");

        // The guest's first battle is the battle tutorial: its text shows, a touch on its mask goes on a step
        Shows("Drag a jewel to line up three of one colour.", "TeachingUI(Clone)/Label");
        Play(delegate { return false; }, 30); // the player reads it
        Tap("Mask0(Clone)/Touch");
        WaitFor("Mask2(Clone)/Touch");
    }

    // The battle tutorial goes on by its masks' touches and its pointer; its first move (the marked jewel
    // dragged three places left) fells the first enemy; the next round's steps explain combos (a jewel moved one place
    // and back), a line that heals, and the line of five, whose move fells the second enemy (the new player's team has
    // the three starter cats); the third round's boss is fought freely: the battle is won and the reward page shows.
    [Fact]
    public void TheBattleTutorialIsPlayedThroughToTheWin()
    {
        ToMainScreen("Zoe");
        // a part's texts are found by their place in the Novice table (the home's second text is its sixth)
        Tap("HouseStart(Clone)");
        Shows("Tap Mission to set out on an adventure.", "HouseStart(Clone)/techingLable");
        EnterFirstLevel();
        foreach (string mask in new string[] { "Mask0", "Mask2", "Mask3", "Mask1" })
            ReadAndTap(mask);
        Shows("The enemy attacks when its countdown reaches zero.", "TeachingUI(Clone)/Label");
        ReadAndTap("Mask1");
        WaitFor("Mask6(Clone)");
        BattleSceneLogic logic = GameObject.Find("BattleScene").GetComponent<BattleSceneLogic>();
        JewelBoard board = logic.GameLogic;
        Drag(board, board.GetGrid(26), new Vector2(-3, 0));
        Assert.True(Play(delegate { return logic.GetBattleSystem().CurrentRound.round == 1; }, 900));
        Shows("Line up more than one colour in a move for a combo.", "TeachingUI(Clone)/Label");

        ReadAndTap("Mask8");
        ReadAndTap("Mask8");
        WaitFor("Mask9(Clone)");
        Drag(board, board.GetGrid(26), new Vector2(-1, 0));
        BattleTeachingLogic teaching = (BattleTeachingLogic)Object.FindObjectOfType(typeof(BattleTeachingLogic));
        Assert.True(Play(delegate { return teaching.WaitForMyAttack; }, 900));
        Play(delegate { return false; }, 60); // the board is blocked a moment after the first part of the move
        Drag(board, board.GetGrid(21), new Vector2(1, 0));
        Shows("Well done! Every line of the move attacked.", "TeachingUI(Clone)/Label");
        ReadAndTap("Mask8");
        Shows("Five jewels in a line make a special jewel.", "TeachingUI(Clone)/Label");
        ReadAndTap("Mask1");
        WaitFor("Mask6(Clone)");
        Drag(board, board.GetGrid(26), new Vector2(-3, 0));
        Shows("Line up the special jewel to clear more jewels.", "TeachingUI(Clone)/Label");
        ReadAndTap("Mask1");
        WaitFor("Mask17(Clone)");
        Drag(board, board.GetGrid(27), new Vector2(0, 2), new Vector2(-2, 0));
        Shows("A new round: the boss comes. Keep lining up jewels!", "TeachingUI(Clone)/Label");
        ReadAndTap("Mask1");
        for (int move = 0; move < 6 && MakeMatch(board); move++) { }
        Assert.True(Play(delegate { return GameObject.Find("GameResult(Clone)/gameResult") != null; }, 1500));
        Assert.Equal(0, logic.GetBattleSystem().EnemyEntities[0].health);
        Tap("GameResult(Clone)");
        WaitFor("RewardPage(Clone)");
        Assert.True(Me().LevelRecords[1001] > 0);
    }

    // the player reads the step, then touches its mask
    static void ReadAndTap(string mask)
    {
        WaitFor(mask + "(Clone)/Touch");
        Play(delegate { return false; }, 40);
        Tap(mask + "(Clone)/Touch");
    }

    // The party falls: the result screen tells the server the level is lost; the revive offer
    // buys a revive with the level's gold; a second fall given up goes back through the relay scene to the UI
    // scene, which leaves the level on the server.
    [Fact]
    public void ALostBattleRevivesOnceThenGivesUpAndGoesBackToTheMainScreen()
    {
        ToMainScreen("Bob");
        EnterFirstLevel();
        BattleSceneUI ui = GameObject.Find("BattleScene").GetComponent<BattleSceneUI>();
        ui.ShowGameResultScreen(false);
        Assert.True(Play(delegate { return m_Server.Received.Contains("level/loselevel"); }, 300));
        Play(delegate { return false; }, 90);
        Tap("GameResult(Clone)");
        Shows("Revive for 5 gold?", "GameResult(Clone)/revival/Text");
        Tap("GameResult(Clone)/revival/Revive");
        Assert.True(Play(delegate { return Me().GoldCoin == 5; }, 300));

        ui.ShowGameResultScreen(false);
        Play(delegate { return false; }, 90);
        Tap("GameResult(Clone)");
        Tap("GameResult(Clone)/revival/GiveUp");
        Assert.True(Play(delegate { return Application.loadedLevelName == "GameScene"; }, 1200));
        Assert.True(Play(delegate { return m_Server.Received.Contains("level/leavelevel"); }, 600));
        Assert.Equal(0, Me().LevelInstance);
        Shows("Bob", "PlayerStatus/Name");
    }

    // The pause button stops the battle's time and shows the level and round; giving up there leaves the
    // level lost through the relay scene, and time runs again.
    [Fact]
    public void ThePauseMenuShowsTheLevelAndGivesUp()
    {
        ToMainScreen("Max");
        EnterFirstLevel();
        Tap("GameMenu(Clone)/PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Shows("Forest 1", "GameMenu(Clone)/levelName");
        Shows("1/3", "GameMenu(Clone)/round");
        Tap("GameMenu(Clone)/giveUp/OK");
        Assert.True(Play(delegate { return m_Server.Received.Contains("level/leavelevel"); }, 1200));
        Assert.Equal(1f, Time.timeScale);
    }

    // The menu's resume hides it and lets time run again, and the board takes the next move.
    [Fact]
    public void ThePausedBattleResumesAndTakesAMove()
    {
        ToMainScreen("Liz");
        BattleSceneLogic logic = EnterFirstLevelWithoutTutorial();
        Tap("GameMenu(Clone)/PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Tap("GameMenu(Clone)/menu/Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(MakeMatch(logic.GameLogic));
        Assert.True(Play(delegate { return logic.GetBattleSystem().CurrentRound.round == 1; }, 600));
    }

    // The battle is won: the result screen goes on to the relay scene and the UI scene,
    // which leaves the level won (the stand-in records it and pays what the page counts); the reward page counts the
    // enemies' silver and the silver chest (20 + 50 + 30 + 30) and their exp (10 + 20 + 20), whose rank-up the stand-in
    // gives too; OK goes back to the level list, where the tutorial's second stage begins.
    [Fact]
    public void AWonBattleShowsTheRewardPageAndGoesBackToTheLevelList()
    {
        ToMainScreen("Sue");
        Me().Exp = 60; // 50 more reach rank 1's 100: rank 2, 10 exp over, its stamina full
        EnterFirstLevel();
        GameObject.Find("BattleScene").GetComponent<BattleSceneUI>().ShowGameResultScreen(true);
        Play(delegate { return false; }, 90);
        Tap("GameResult(Clone)");
        Assert.True(Play(delegate { return Application.loadedLevelName == "GameScene"; }, 1200));

        Shows("Forest 1", "RewardPage(Clone)/levelNameLabel");
        Shows("130", "RewardPage(Clone)/moneyLabel");
        Shows("50", "RewardPage(Clone)/expLabel");
        WebGame.Player player = Me();
        Assert.True(player.LevelRecords[1001] > 0);
        Assert.Equal(2, player.Level);
        Assert.Equal(10, player.Exp);
        Assert.Equal(22, player.Stamina);
        Shows("1130", "PlayerStatus/SilverCoin");
        for (int i = 0; i < 5 && GameObject.Find("RewardPage(Clone)/okBtn") == null; i++)
        {
            Tap("RewardPage(Clone)");
            Tap("RewardStart(Clone)");
        }
        Tap("RewardPage(Clone)/okBtn");
        WaitFor("LevelList(Clone)");
        WaitFor("TeachingPanel/SecondStageStart(Clone)");
    }

    // The tutorial's place is kept in PlayerPrefs: after a restart the returning new player is still in the
    // tutorial, and the mission list shows its level group step again until it is done.
    [Fact]
    public void TheTutorialStepComesBackAfterARestart()
    {
        ToMainScreen("Kim");
        OpenMissionPage();
        WaitFor("TeachingPanel/LevelGroupStart(Clone)");
        Assert.Equal(1, PlayerPrefs.GetInt(UIPlayerManager.Instance.AccountStr + "Part"));

        NewRun();
        StartGame();
        Tap("Sprite (EnterPage)");
        Assert.True(Play(MainScreenShown, 3000));
        Assert.True(UIPlayerManager.Instance.NewPlayer);
        OpenMissionPage();
        WaitFor("TeachingPanel/LevelGroupStart(Clone)");
    }

    // A stamina bonus activity the game stage switches on (TCP) shows on its level group and halves the
    // level's stamina cost in the list.
    [Fact]
    public void AStaminaBonusFromTheGameStageLowersTheLevelsCost()
    {
        ToMainScreen("Ada");
        Assert.True(Play(delegate { CCtGameStage game = CCtClientApp.Inst().GetGameStage(); return game != null && game.GetPlayerSystem().Self != null; }, 6000));
        CCtClientApp.Inst().GetGameClient().ExecutCommand("activity activate 1");
        Assert.True(Play(delegate { return UIPlayerManager.Instance.ActivityData.Activities.ContainsKey(1); }, 3000));
        OpenMissionPage();
        Shows("Stamina x0.5", "LevelGroupList(Clone)/DragPanel/List/Grid/0/Bonus/Value");
        Tap("LevelGroupList(Clone)/DragPanel/List/Grid/0");
        Shows(StaticData.Instance.FindString(535) + "2", "LevelList(Clone)/DragPanel/List/Grid/0/Stamina");
    }

    // A level the player's stamina does not cover shows the stamina box and sends nothing.
    [Fact]
    public void ALevelWithoutStaminaShowsTheStaminaBox()
    {
        ToMainScreen("Ann");
        UIPlayerManager.Instance.SelfData.ResetStaminaInfo(2, 0);
        PickFirstLevel();
        Shows(StaticData.Instance.FindString(509), "MessageBox(Clone)/Title");
        Assert.DoesNotContain("level/enterlevel", m_Server.Received);
    }

    // The rules of a hit, on the battle the level loads: three jewels give the attack, each more jewel a quarter
    // more, each combo past the first a quarter more, a five-link 5% a link; water hits the fire enemy 1.5 times, wood 0.75.
    [Fact]
    public void JewelsCombosAndElementsMakeTheDamage()
    {
        ToMainScreen("Eve");
        EnterFirstLevel();
        BattleSystem system = GameObject.Find("BattleScene").GetComponent<BattleSceneLogic>().GetBattleSystem();
        system.EnterRound(0);
        GeneralEntity cat = system.GeneralEntities[0];
        EnemyEntity enemy = system.EnemyEntities[0];
        int attack = cat.general.attack;

        Assert.Equal(attack, Hit(system, cat, enemy, 3, 1, 0, Element.Lightness));
        Assert.Equal((int)(attack * 1.5f), Hit(system, cat, enemy, 5, 1, 0, Element.Lightness));
        Assert.Equal(attack + (int)(attack * 0.5f), Hit(system, cat, enemy, 3, 3, 0, Element.Lightness));
        Assert.Equal((int)(attack * 1.5f) + (int)((int)(attack * 1.5f) * 0.05f), Hit(system, cat, enemy, 5, 1, 1, Element.Lightness));
        Assert.Equal((int)(attack * 1.5f), Hit(system, cat, enemy, 3, 1, 0, Element.Water));
        Assert.Equal((int)(attack * 0.75f), Hit(system, cat, enemy, 3, 1, 0, Element.Wood));
    }

    // The board the level fills has no match; a line of three jewels of one colour is a match of three, a
    // line of five one match of five.
    [Fact]
    public void TheBoardFillsWithoutMatchesAndFindsLinesOfThreeAndFive()
    {
        ToMainScreen("Lea");
        EnterFirstLevel();
        JewelBoard board = GameObject.Find("BattleScene").GetComponent<BattleSceneLogic>().GameLogic;
        board.FillBoard(true);
        Assert.Empty(board.CheckCombo());

        // no three alike in a line: along a row the colour goes up by 1, along a column by 2
        for (int r = 0; r < board.row; r++)
            for (int c = 0; c < board.col; c++)
                board.grid[r, c].GetComponent<Jewel>().m_jewelType = (r + 2 * c) % 6;
        Assert.Empty(board.CheckCombo());
        for (int c = 0; c < 3; c++) board.grid[0, c].GetComponent<Jewel>().m_jewelType = 2;
        Assert.Equal(new int[] { 3 }, board.CheckCombo().ConvertAll(m => m.Count));
        for (int c = 3; c < 5; c++) board.grid[0, c].GetComponent<Jewel>().m_jewelType = 2;
        Assert.Equal(new int[] { 5 }, board.CheckCombo().ConvertAll(m => m.Count));
    }

    // A jewel dragged one place makes a line of three of the cat's colour and the cat's hit
    // (the combo counter counts it) fells the first enemy; such moves then kill the enemies of the second and third
    // rounds, and the battle is won: the result screen goes on to the reward page.
    [Fact]
    public void DraggedJewelsMakeMatchesAndWinTheBattle()
    {
        ToMainScreen("Ivy");
        BattleSceneLogic logic = EnterFirstLevelWithoutTutorial();
        JewelBoard board = logic.GameLogic;

        BattleSystem system = logic.GetBattleSystem();
        Assert.True(MakeMatch(board));
        Assert.True(Play(delegate { return system.CurrentRound.round == 1; }, 600));
        // one combo, or more where the refill's random jewels line up again
        Assert.True(int.Parse(WaitFor("JewelBoard/Combo/ComboCountNum").GetComponent<UILabel>().text) >= 1);

        for (int move = 0; move < 9 && MakeMatch(board); move++) { }
        Assert.Equal(2, system.CurrentRound.round);
        Assert.Equal(0, system.EnemyEntities[0].health);
        Tap("GameResult(Clone)");
        Shows("130", "RewardPage(Clone)/moneyLabel");
        Assert.True(Me().LevelRecords[1001] > 0);
    }

    // The second level (open once the first is cleared) has a first enemy that drops a card (its group's
    // drop, chance 1000 in 1000): winning the level gives the card, and the reward page shows it with its information.
    [Fact]
    public void AWonLevelGivesTheCardItsEnemyDropped()
    {
        ToMainScreen("Uma");
        Me().LevelRecords[1001] = 1; // the first level cleared opens the second
        // the fire kitty is new to the player, so the reward page shows the dropped one's information
        WebGame.CardRec fire = Me().Cards.Find(card => card.InfoId == 5);
        Me().Cards.Remove(fire);
        Me().CardGroup.Remove(fire.Id);
        Me().CardRecords.Remove(5);
        LogInAgain();
        OpenMissionPage();
        Tap("LevelGroupList(Clone)/DragPanel/List/Grid/0");
        Tap("LevelList(Clone)/DragPanel/List/Grid/0"); // the newest level comes first
        JewelBoard board = StartPickedLevelWithoutTutorial().GameLogic;
        Assert.Equal(1002, Me().LevelInstance);
        for (int move = 0; move < 6 && MakeMatch(board); move++) { }
        Tap("GameResult(Clone)");
        for (int tap = 0; tap < 10 && GameObject.Find("RewardPage(Clone)/CardInformation(Clone)") == null; tap++)
        {
            Tap("RewardPage(Clone)");
            Play(delegate { return false; }, 60);
        }
        Shows("Fire Kitty", "RewardPage(Clone)/CardInformation(Clone)/Name");
        Assert.Single(Me().Cards.FindAll(card => card.InfoId == 5));
    }

    // When the board is the player's (not once the result shows): the other colours in no line of three, the cat's
    // colour at (0,0), (1,1), (1,2); the jewel at (0,0) is dragged one place down onto (1,0) and dropped.
    internal static bool MakeMatch(JewelBoard board)
    {
        Play(delegate { return GameObject.Find("GameResult(Clone)/gameResult") != null || (board.grid != null && board.grid[0, 0] != null && board.grid[0, 0].GetComponent<DragibleJewel>().enabled); }, 1500);
        if (GameObject.Find("GameResult(Clone)/gameResult") != null) return false;
        int colour = (int)board.battleSystem.GeneralEntities[0].general.Main_Elements;
        for (int r = 0; r < board.row; r++)
            for (int c = 0; c < board.col; c++)
                board.grid[r, c].GetComponent<Jewel>().m_jewelType = (colour + 1 + (r + 2 * c) % 5) % 6;
        foreach (GameObject place in new GameObject[] { board.grid[0, 0], board.grid[1, 1], board.grid[1, 2] })
            place.GetComponent<Jewel>().m_jewelType = colour;
        GameObject jewel = board.grid[0, 0];
        Drag(board, jewel, new Vector2(1, 0));
        return true;
    }

    // A finger lifts the jewel, moves it leg by leg across the given places (x to the right, y up), one at a time,
    // and drops it.
    static void Drag(JewelBoard board, GameObject jewel, params Vector2[] legs)
    {
        jewel.SendMessage("OnPress", true);
        Play(delegate { return false; }, 2);
        foreach (Vector2 leg in legs)
        {
            int places = (int)Mathf.Max(Mathf.Abs(leg.x), Mathf.Abs(leg.y));
            for (int i = 0; i < places; i++)
            {
                jewel.SendMessage("OnDrag", leg / places * board.gridInterval * Screen.height / 960f);
                Play(delegate { return false; }, 5);
            }
        }
        jewel.SendMessage("OnPress", false);
        Play(delegate { return false; }, 30);
    }

    static int Hit(BattleSystem system, GeneralEntity cat, EnemyEntity enemy, int jewels, int combo, int fiveLinks, Element element)
    {
        AttackData data = new AttackData();
        data.additionalJewels[(int)element] = jewels;
        data.combo = combo;
        data.fiveCounts[0] = fiveLinks;
        Damage damage = new Damage();
        system.MakeDamage(damage, data, (int)element, cat, enemy, 0);
        return damage.damage;
    }
}
