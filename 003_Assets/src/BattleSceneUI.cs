/*
 * Runs the battle screen's visuals. On Start it clones the skill-animation and result-screen
 * prefabs, and the menu prefab when StandAlone is inactive, then parents the result screen and
 * menu under the game panel and routes their callbacks back into this component. Timed visuals
 * such as round banners, the start sprite and the boss sprite run as coroutines. Each waits a
 * fixed or sprite-reported time and then notifies the owner through cbDelegate. The three result
 * outcomes all go to one GameResultChosen(win, revive) call followed by stopping the music, so the
 * owner decides what happens after a battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BattleSceneUI : MonoBehaviour
{
    public Transform gamePanel;
    public GameObject BattleRoundSprite;
    public GameObject BattleRoundLabel;
    public GameChar2DHead gameChar2DHead;

    /// <summary>
    /// Implemented by the battle owner to learn when each timed visual has finished. cbDelegate
    /// must hold an implementation before these notifications fire, because only
    /// SuspendBossSpriteEnd checks it for null.
    /// </summary>
    public interface CallbackDelegate
    {
        void OnShowRoundEnd(int roundIdx);
        void OnShowStartSpriteEnd();
        void OnShowSkillAnimationEnd();
		void GameResultChosen(bool win, bool revive);
    }

    public CallbackDelegate cbDelegate;

    /// <summary>
    /// These start as prefab references set in the inspector. Start replaces each with a live
    /// clone, and replaces gameMenu only when StandAlone is inactive, so afterwards they point at
    /// scene instances rather than the prefabs.
    /// </summary>
    public GameResultScreen gameResultScreen;
    public GameSkillAnimation gameSkillAnimation;
    public GameMenu gameMenu;

	public GameObject[] startSprite;
	
	public GameObject EnemyTimeCountBar;
	public UILabel EnemyRoundNum;
	public UILabel EnemySkill1Num;
	public UILabel EnemySkill2Num;
	public UISlicedSprite EnemyRoundLabel;
	public GameObject MonsterUI;
	public buffPresent MonsterBuff;
	public buffPresent PlayerBuff;
	public GameObject BattleBlocker;
	public UIImageButton GOButton;
    public GameObject BattleTeachingPref;
    public GameObject TeachingUIAnchor;

    public BattleTeachingLogic teaching;

    /// <summary>
    /// While this object is active, Start skips creating the game menu and handing it to
    /// BattleDirector, so gameMenu stays the prefab reference.
    /// </summary>
    public GameObject StandAlone;

    // Use this for initialization
    void Start()
    {
        if (ServerMsgReciver.Instance != null)
        {
            ServerMsgReciver.Instance.waitingPagePanel = gamePanel.gameObject;
        }
        //prefab 化
		gameSkillAnimation = ((GameObject)GameObject.Instantiate(gameSkillAnimation.gameObject)).GetComponent<GameSkillAnimation>();
        gameSkillAnimation.transform.localPosition = new Vector3(0f, 0f, 0f);
        gameSkillAnimation.transform.localScale = new Vector3(1, 1, 1);
        gameSkillAnimation.RegisterScreenPanel(gamePanel.gameObject);
        gameSkillAnimation.AnimationFinish = new GameSkillAnimation.OnAnimationFinish(SkillAnimationEnded);

        gameResultScreen = ((GameObject)GameObject.Instantiate(gameResultScreen.gameObject)).GetComponent<GameResultScreen>();
        // The result screen's win, give-up and revive actions each map to one of the GameResult
        // methods below.
        gameResultScreen.WinFinishFunction = new GameResultScreen.OnWinFinish(GameResultWin);
        gameResultScreen.GiveUpFunction = new GameResultScreen.OnGiveUp(GameResultGiveUp);
        gameResultScreen.RevialFunction = new GameResultScreen.OnRevial(GameResultRevive);
        gameResultScreen.transform.parent = gamePanel;
        gameResultScreen.transform.localPosition = new Vector3(0f, 0f, -250f);
        gameResultScreen.transform.localScale = new Vector3(1f, 1f, 1f);

		if(!StandAlone.active)
		{
		    gameMenu = ((GameObject)GameObject.Instantiate(gameMenu.gameObject)).GetComponent<GameMenu>();

		    // BattleSceneLogic and BattleDirector must sit on this same GameObject, since both
		    // lookups are used without null checks.
		    BattleSceneLogic BSL = this.gameObject.GetComponent<BattleSceneLogic>();
            BattleDirector BD = this.gameObject.GetComponent<BattleDirector>();
            BD.gameMenu = gameMenu;
		    gameMenu.RegisterBattleSystem(BSL.GetBattleSystem());
		    // Giving up from the menu takes the same path as giving up on the result screen.
		    gameMenu.GiveUpWork = new GameMenu.OnGiveUpWork(GameResultGiveUp);
		    gameMenu.transform.parent = gamePanel;
		    gameMenu.transform.localPosition = new Vector3(0f, 0f, -117f);
		    gameMenu.transform.localScale = new Vector3(1f, 1f, 1f);
		}

        PlayerBuff.Initial();
    }

    public void TeachingNext()
    {
        // The teaching field must be assigned before this is called.
        teaching.NextStep();
    }
    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    public void Initialize(General[] generals)
    {
        int[] headIDs = new int[generals.Length - 1];
        //設定頭像
        for (int i = 0; i < headIDs.Length; i++)
        {
			headIDs[i] = generals[i].HeadID;
        }
    }

    public void Show2DGeneral(General[] generals)
    {
        // Builds one CharHeadInfo per general, in array order. Each copies head, element, card,
        // level, active skill, cooldown and attack, and the whole list goes to the head display in
        // one call.
        List<CharHeadInfo> headinfolist = new List<CharHeadInfo>();
        foreach (General g in generals)
        {
            CharHeadInfo Info = new CharHeadInfo();
            Info.headID = g.HeadID;
            Info.element = g.Main_Elements;
            Info.cardID = g.ID;
            Info.level = g.level;
            Info.skillID = g.ActiveSkill_ID;
            Info.skillCD = g.skillCD;
            Info.attackValue = g.attack;

            headinfolist.Add(Info);
        }
        gameChar2DHead.ShowHeadIcon(headinfolist);
    }

    IEnumerator ShowBattleSprite(int now, int total)
    {
        yield return new WaitForSeconds(0.1f);

        // The label shows a 1-based round while OnShowRoundEnd gets the original now. For example,
        // now 0 and total 3 show "1/3" and report 0. After the sprite runs, the coroutine waits
        // the sprite's own reported duration before notifying.
        BattleRoundLabel.GetComponent<StartSpriteControl>().RunLabel((now + 1).ToString() + "/" + total);
       
        BattleRoundSprite.GetComponent<StartSpriteControl>().Run();
        yield return new WaitForSeconds(BattleRoundSprite.GetComponent<StartSpriteControl>().GetDuration());

        cbDelegate.OnShowRoundEnd(now);
    }

    public void ShowRounds(int now, int total)
    {
        StartCoroutine( ShowBattleSprite(now, total));
    }
    public void SetPlayerHp(float CurHp, float MaxHp)
    {
		Main.Inst().GetPlayerHpPresent().MAXHP = MaxHp;
        Main.Inst().GetPlayerHpPresent().CURHP = CurHp;
    }

    public void ShowGameResultScreen(bool win)
    {
        gameResultScreen.ShowGameResult(win);
    }

    public void GameResultWin()
    {
        // Only a win clears the skill-ready effect from every head controller. The three outcomes
        // call GameResultChosen with (true,false), (false,false) or (false,true) and then stop the
        // music.
        foreach (CharHeadController CHC in gameChar2DHead.controllers)
        {
            CHC.DestroySkillReadyFire();
        }
        
        cbDelegate.GameResultChosen(true, false);
        CGameAudioManager.StopMusic();
    }

    public void GameResultGiveUp()
    {
        cbDelegate.GameResultChosen(false, false);
        CGameAudioManager.StopMusic();
    }

    public void GameResultRevive()
    {
        cbDelegate.GameResultChosen(false, true);
        CGameAudioManager.StopMusic();
    }

    public void ShowSkillAnimation(int headID, Element element, int cardID, int skillID, int level, int skillCD)
    {
        gameSkillAnimation.ShowSkillAnimation(headID, element, cardID, skillID, level, skillCD);
    }

    public void ShowStartSprite(JewelBoard JB)
    {
        StartCoroutine(_ShowStartSprite(JB));
    }
    IEnumerator _ShowStartSprite(JewelBoard JB)
	{
		// Waits 0.5 s, spawns only the first entry of startSprite, then waits 2 s before
		// OnShowStartSpriteEnd, so the owner hears back about 2.5 s after the call.
		yield return new WaitForSeconds(0.5f);
		GameObject.Instantiate(startSprite[0]);
        yield return new WaitForSeconds(2.0f);
        cbDelegate.OnShowStartSpriteEnd();
    }
    public void EnableBossIcon()
    {
        HPBarPresent hpbp = (HPBarPresent)FindObjectOfType(typeof(HPBarPresent));
        hpbp.EnableBossIcon(true);
    }
    public void ShowBossSprite(int roundnum)
    {
        // The boss sprite destroys itself after 2 s and the round-end notification is scheduled
        // with the same 2 s, so both end together. roundnum passes through unchanged to
        // OnShowRoundEnd.
        GameObject BossSprite = (GameObject)GameObject.Instantiate(AssetModel.Instance.GetAsset("ui_skill_006"));
        BossSprite.transform.position = new Vector3(0,0,0);
        BossSprite.AddComponent<SelfDestroy>().timeToDestroy = 2f;
        StartCoroutine(SuspendBossSpriteEnd(2.0f, roundnum));
    }

    IEnumerator SuspendBossSpriteEnd(float duration, int roundnum)
    {
        yield return new WaitForSeconds(duration);
        if (cbDelegate != null)
        {
            cbDelegate.OnShowRoundEnd(roundnum);
        }
    }

    public void SkillAnimationEnded()
    {
        cbDelegate.OnShowSkillAnimationEnd();
    }

    public void SuspendBlockBattle(bool enable, float duration)
    {
        // Delays BlockBattle by duration seconds. Overlapping calls each apply their own enable
        // value when they fire, so the last to expire decides the final state.
        StartCoroutine(_SuspendBlockBattle(enable, duration));
    }

    IEnumerator _SuspendBlockBattle(bool enable, float duration)
    {
        yield return new WaitForSeconds(duration);
        BlockBattle(enable);
    }

    public void BlockBattle(bool enable)
    {
        BattleBlocker.GetComponent<JewelBlockerControl>().Active(enable);
    }
    public void EnableGOButton(bool enable)
    {
        // SetActiveRecursively toggles the button and all its children together.
        GOButton.gameObject.SetActiveRecursively(enable);
    }
}
