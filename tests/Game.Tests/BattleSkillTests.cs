using UnityEngine;
using Xunit;

// The battle's actions, camera and skills: a guest past the battle tutorial fights the first level.
public class BattleSkillTests : GameRun
{
    BattleSceneLogic m_Logic;
    BattleDirector m_Director;

    void EnterFirstLevelWithoutTutorial(string name)
    {
        ToMainScreen(name);
        m_Logic = BattleTests.EnterFirstLevelWithoutTutorial();
        m_Director = m_Logic.GetComponent<BattleDirector>();
        // the player's turn: the waiting scripts move the camera to its place
        Assert.True(Play(delegate { return m_Director.controlCamera.transform.position == new Vector3(0f, 3f, -8f); }, 900));
    }

    // the first move fells the first enemy (the tutorial's weak one): the boss of the second round waits
    void FellFirstEnemy()
    {
        Assert.True(BattleTests.MakeMatch(m_Logic.GameLogic));
        JewelBoard board = m_Logic.GameLogic;
        Assert.True(Play(delegate { return m_Logic.GetBattleSystem().CurrentRound.round == 1 && board.grid[0, 0] != null && board.grid[0, 0].GetComponent<DragibleJewel>().enabled && m_Director.controlCamera.transform.position == new Vector3(0f, 3f, -8f); }, 900));
    }

    CharacterMotor Cat()
    {
        return m_Logic.GetBattleSystem().GeneralEntities.Length > 0 ? GameObject.Find("none(Clone)").GetComponent<CharacterMotor>() : null;
    }

    // the player's finger on the cat's head (NGUI's press) or off it
    static void PressHead(bool press)
    {
        WaitFor("GameChar2DHead/Char2DHead(Clone)").SendMessage("OnPress", press);
    }

    // Once the first enemy has fallen, while the player's turn waits the camera moves to its place and
    // takes its field of view and the cat and the boss play their waiting poses (the waiting scripts); a match sends
    // the cat through its attack scripts: it runs up to the boss, plays its attack and runs back to its place, where
    // it waits again.
    [Fact]
    public void TheCatsAttackAndTheWaitingCameraRunTheirActionScripts()
    {
        EnterFirstLevelWithoutTutorial("Ray");
        FellFirstEnemy();
        Assert.Equal(30f, m_Director.controlCamera.fov);
        Assert.Equal("sp_waiting_camera_1b", m_Director.controlCamera.GetComponent<CharacterMotor>().actionSetName);
        Assert.Equal("sp_waiting_enemy_1b", m_Director.GetCurrentEnemy().GetComponent<CharacterMotor>().actionSetName);
        CharacterMotor cat = Cat();
        Assert.Equal("sp_waiting_team_default", cat.actionSetName);
        Assert.True(cat.animation.IsPlaying("take_wait_battle"));
        Assert.Equal(new Vector3(-2f, 0f, 0f), cat.transform.position);

        int health = m_Logic.GetBattleSystem().EnemyEntities[0].health;
        Assert.True(BattleTests.MakeMatch(m_Logic.GameLogic));
        Assert.True(Play(delegate { return cat.actionSetName == "attack/sp_attack_team_run_1_position.ass teleport3.ass attack/sp_fs_attack_01.ass teleportback.ass"; }, 300));
        // one place before the enemy (at 2, 0, 0), then back
        Assert.True(Play(delegate { return cat.transform.position == new Vector3(1f, 0f, 0f); }, 300));
        Assert.True(Play(delegate { return cat.transform.position == new Vector3(-2f, 0f, 0f); }, 300));
        Assert.True(Play(delegate { return cat.animation.IsPlaying("take_wait_battle"); }, 300));
        Assert.True(m_Logic.GetBattleSystem().EnemyEntities[0].health < health);

        // a camera script (no actor data) waiting on its own tag waits for the camera's action of that tag
        SceneData data = new SceneData();
        data.camera = new GameObject("Camera").AddComponent<CharacterMotor>();
        Wait pan = new Wait(1f);
        pan.Tag = "pan";
        data.camera.ActionList = new System.Collections.Generic.List<Action> { pan };
        WaitScript script = new WaitScript();
        script.constrainWaitType = ConstrainWaitType.SelfTag;
        script.waitTag = "pan";
        Action wait = script.MakeAction(null, data);
        script.SecondPassAdjust(wait, null, data);
        Assert.False(wait.Complete);
    }

    // The cat's skill (Water Splash, 30% of its attack, cool-down 1 round) waits its cool-down: a press on
    // its head before a move shows the skill's information, no confirmation. One match (which fells the first enemy) charges it: the
    // press asks (name, cool-down); OK shows the cut-in with the skill's name, the skill hits the fire boss (x1.5) and plays
    // its action and camera scripts; then the skill waits its cool-down again.
    [Fact]
    public void AChargedSkillUsedFromItsHeadShowsItsCutInAndDealsItsDamage()
    {
        EnterFirstLevelWithoutTutorial("Zoe");
        PressHead(true);
        Shows("Skill ready in 1 rounds", "GameChar2DHead/SkillScreen(Clone)/skillCoolDown");
        Assert.Null(GameObject.Find("SkillConfirm(Clone)"));
        PressHead(false);

        FellFirstEnemy();
        BattleSystem system = m_Logic.GetBattleSystem();
        int attack = system.GeneralEntities[0].general.attack, health = system.EnemyEntities[0].health;
        PressHead(true);
        PressHead(false);
        Shows("Water Splash", "SkillConfirm(Clone)/SkillName");
        Shows("Skill ready in 1 rounds", "SkillConfirm(Clone)/CoolDown");
        Tap("SkillConfirm(Clone)/OK");
        Shows("Water Splash", "GamePanel/SkillScreen(Clone)/skillName");
        Assert.True(Play(delegate { return system.EnemyEntities[0].health < health; }, 600));
        Assert.Equal(health - (int)(attack * 30 / 100 * 1.5f), system.EnemyEntities[0].health);
        Assert.Equal("sp_skill_team_attack", Cat().actionSetName);
        Assert.Equal("sp_skill_camera", m_Director.controlCamera.GetComponent<CharacterMotor>().actionSetName);
        Assert.True(Play(delegate { return m_Director.controlCamera.transform.position == new Vector3(1f, 2f, -5f); }, 300));

        Play(delegate { return false; }, 120);
        PressHead(true);
        Shows("Skill ready in 1 rounds", "GameChar2DHead/SkillScreen(Clone)/skillCoolDown");
        Assert.Null(GameObject.Find("SkillConfirm(Clone)"));
    }
}
