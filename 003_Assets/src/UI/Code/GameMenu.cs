/*
 * Runs the in-battle pause menu. ShowMenuStart stops game time, fills in the level name, round and
 * reward texts from static and cross-scene data, opens the main panel, and enables a click
 * blocker. Only one panel is open at a time, tracked in m_CurrentTarget. Each Show method first
 * hides the open panel and passes its own name as the tween's finish callback, then shows its
 * panel on the second call. HideMenu and OnGiveUp set time back to the stored scale. Reward and
 * title totals come from walking the drop and stage tables for rounds already cleared.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

public class GameMenu : MonoBehaviour {
	/// <summary>
	/// Signature of the action run by OnGiveUp once the player confirms giving up.
	/// </summary>
	public delegate void OnGiveUpWork();

	public GameObject menu;
	public GameObject system;
	public GameObject reward;
	public GameObject giveUp;
	public GameObject element;
	public GameObject PauseButton;

	/// <summary>
	/// Stays null until RegisterBattleSystem is called. Until then the round text and all reward
	/// calculations are skipped.
	/// </summary>
	private BattleSystem m_BattleSystem;

	public TextValueController levelGroupName;
	public TextValueController levelName;
	public TextValueController round;
	public TextValueController exp;
	public TextValueController money;
	public GameObject rewardPanel;
	public List<GameObject> rewardIcons;

	public OnGiveUpWork GiveUpWork;

	public GameObject titleMoney;
	public GameObject titleCard;
	public GameObject[] numberTexture;
	private List<GameObject> moneyTexture = new List<GameObject>();
	private List<GameObject> cardTexture = new List<GameObject>();

	public GameObject background;

	private UITweenPlayer	m_tweenPlayer;
	
	public ObjectStringManager stringManager;
	// Use this for initialization
	void Start () {
		// The tween player is added at runtime. resetOnPlay makes each play restart the chosen
		// group from its beginning.
		m_tweenPlayer = gameObject.AddComponent<UITweenPlayer>();
		m_tweenPlayer.resetOnPlay = true;
		// This object's BoxCollider, together with the background sprite, blocks clicks behind the
		// menu while it is open.
		m_ClickPrivent = gameObject.GetComponent<BoxCollider>();
		InactiveClickPreventer();
		SetMenuInforation(UIPlayerManager.Instance.MissionResult.m_InfoID);
		ShowRewardInformation();
		UpdateTitleInfo();
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	public void RegisterBattleSystem(BattleSystem bs)
	{
		m_BattleSystem = bs;
	}

	public void ShowMenuStart()
	{
		// The stored scale is always 1, so resuming from the menu sets time back to normal speed.
		timeScale = 1;
		Time.timeScale = 0;
		m_Round = m_BattleSystem.CurrentRound.round;
		stringManager.ShowStringContent();
		SetMenuInforation(UIPlayerManager.Instance.MissionResult.m_InfoID);
		ShowRewardInformation();
		ShowMenu();
		ActiveClickPreventer();
		UpdateTitleInfo();
	}

	public void SetMenuInforation(int levelID)
	{
		LevelInfo info = StaticData.Instance.FindLevelInfo(levelID);
		LevelGroupInfo groupInfo = StaticData.Instance.FindLevelGroupInfo(info.LevelGroupID);
		
		levelGroupName.SetValue(StaticData.Instance.FindString(groupInfo.m_NameStringID));
		levelName.SetValue(StaticData.Instance.FindString(info.m_NameStringID));
		if (m_BattleSystem != null)
		{
			// String 322 is a template whose "<$t>" markers become "_" before the split.
			// strings[1] and strings[2] are the text after the first and second marker. The
			// template therefore needs at least two markers and no literal underscore.
			string roundStr = StaticData.Instance.FindString(322);
			roundStr = roundStr.Replace("<$t>", "_");
			string[] strings = roundStr.Split('_');
			// The round index is zero-based, so 1 is added for display. Round index 2 of a 5-round
			// level shows "3" + strings[1] + "5" + strings[2].
			round.SetValue((m_BattleSystem.CurrentRound.round + 1).ToString() + strings[1] + info.m_Rounds.Count.ToString() + strings[2]);
		}
	}

	/// <summary>
	/// Counts only rounds 0 to currentRound - 1, the ones already cleared. From them it totals
	/// experience and money and fills the reward icons with the card drops.
	/// </summary>
	void ShowRewardInformation()
	{
		if (m_BattleSystem != null)
		{
			int currentRound = m_BattleSystem.CurrentRound.round;
			
			List<GameEnemyDropInfo> gameDrop = new List<GameEnemyDropInfo>();
			int staticMoney = 0;
			int staticExp = 0;
			object staticObject;

			staticObject = CrossSceneDataModel.Instance.objectTable["EnemyDrop"];
			Dictionary<int, Dictionary<int, GameEnemyDropInfo>> enemyDropInfoDict = (Dictionary<int, Dictionary<int, GameEnemyDropInfo>>)staticObject;
			// The drop table is keyed by round index, so every cleared round needs an entry here.
			for (int i = 0; i < currentRound; i++)
			{
				foreach (GameEnemyDropInfo info in enemyDropInfoDict[i].Values)
				{
					gameDrop.Add(info);
				}
			}
			
			staticObject = CrossSceneDataModel.Instance.objectTable["StageInfo"];
			StageInfo info2 = (StageInfo)staticObject;
			// Each enemy general of a cleared round adds its EXP and Money to the totals.
			for (int i = 0; i < currentRound; i++)
			{
				for (int j = 0; j < info2.enemyGenerals[i].Length; j++)
				{
					staticExp += info2.enemyGenerals[i][j].EXP;
					staticMoney += info2.enemyGenerals[i][j].Money;
				}
			}


			int count = 0;
			// Only the first rewardIcons.Count drops are checked. Card drops fill icon slots in
			// order through count. Money drops use no slot and only add coins.
			for (int i = 0; i < rewardIcons.Count; i++)
			{
				string reward = "8_0226_p2";
				if (i < gameDrop.Count)
				{
					if (gameDrop[i].type == EnemyDrop.MaterialCard)
					{
						int id = 900611;
						// The icon ID is the rank minus 3, floored at 0, times 10, added to the
						// base. Rank 5 gives 900611 + 20 = 900631; ranks up to 3 give 900611.
						int value = (gameDrop[i].rank - 3) < 0 ? 0 : (gameDrop[i].rank - 3);
						string CardID = (id + value * 10).ToString();
						rewardIcons[count].GetComponent<RewardIcon>().ShowRewardIcon(CardID, string.Empty, reward, string.Empty);
						count++;
					}
					else if (gameDrop[i].type == EnemyDrop.Card)
					{
						int id = 900511;
						int value = (gameDrop[i].rank - 3) < 0 ? 0 : (gameDrop[i].rank - 3);
						string CardID = (id + value * 10).ToString();
						rewardIcons[count].GetComponent<RewardIcon>().ShowRewardIcon(CardID, string.Empty, reward, string.Empty);
						count++;
					}
					else if (gameDrop[i].type == EnemyDrop.Money)
					{
						staticMoney += gameDrop[i].coinNum;
					}
				}
			}

			// Slots beyond the last card drop are hidden, so no icons from an earlier call stay on
			// screen.
			for (int i = count; i < rewardIcons.Count; i++)
			{
				rewardIcons[i].GetComponent<RewardIcon>().HideRewardIcon();
			}

			string rewardStr = StaticData.Instance.FindString(302);
			exp.SetValue(rewardStr + " " + staticExp.ToString());
			rewardStr = StaticData.Instance.FindString(301);
			money.SetValue(rewardStr + " " + staticMoney.ToString());
		}
	}

	/// <summary>
	/// This toggle pattern is shared by ShowSystem, ShowReward and ShowGiveUp. With a panel open,
	/// the first call hides it, and the finish callback runs the method again to show the new
	/// panel.
	/// </summary>
	void ShowMenu()
	{
		if (m_CurrentTarget != null)
		{
			_HideTargetObject(m_CurrentTarget, "ShowMenu");
			m_CurrentTarget = null;
		}else
		{
			_PlayTween(menu, 0, string.Empty);
			m_CurrentTarget = menu;
		}
	}

	void ShowSystem()
	{
		if (m_CurrentTarget != null)
		{
			_HideTargetObject(m_CurrentTarget, "ShowSystem");
			m_CurrentTarget = null;
		}else
		{
			_PlayTween(system, 0, string.Empty);
			m_CurrentTarget = system;
		}
	}

	void ShowReward()
	{
		if (m_CurrentTarget != null)
		{
			_HideTargetObject(m_CurrentTarget, "ShowReward");
			m_CurrentTarget = null;
		}else
		{
			_PlayTween(reward, 0, string.Empty);
			m_CurrentTarget = reward;
		}
	}

	void ShowGiveUp()
	{
		if (m_CurrentTarget != null)
		{
			_HideTargetObject(m_CurrentTarget, "ShowGiveUp");
			m_CurrentTarget = null;
		}else
		{
			_PlayTween(giveUp, 0, string.Empty);
			m_CurrentTarget = giveUp;
		}
	}

	/// <summary>
	/// Hides whichever panel is open, removes the click blocker and lets game time run again.
	/// </summary>
	void HideMenu()
	{
		_HideTargetObject(m_CurrentTarget, " ");
		m_CurrentTarget = null;
		InactiveClickPreventer();
		Time.timeScale = timeScale;
	}

	void OnMusicOn()
	{
		CGameAudioManager.UnMuteMusic();
	}

	void OnMusicOff()
	{
		CGameAudioManager.MuteMusic();
	}

	void OnAudioOn()
	{
		CGameAudioManager.UnMuteSound();
	}

	void OnAudioOff()
	{
		CGameAudioManager.MuteSound();
	}

	void OnGiveUp()
	{
		// The give-up panel is moved off to x = 640 directly rather than tweened, then time
		// resumes. The waiting page is shown before the GiveUpWork action runs.
		giveUp.transform.localPosition = new Vector3(640,0,0);
		Time.timeScale = timeScale;
		ServerMsgReciver.Instance.ShowWaitingPage();
		if (GiveUpWork != null)
		{
			GiveUpWork.Invoke();
		}
	}

	void OnElementOn()
	{
		ShowElementSprite();
		// The static flag makes HP bars show or hide their element icons.
		HPBarPresent.bShowIcon = true;
	}

	void OnElementOff()
	{
		HideElementSprite();
		HPBarPresent.bShowIcon = false;
	}

	void ShowElementSprite()
	{
		NGUITools.SetActive(element, true);
	}

	void HideElementSprite()
	{
		NGUITools.SetActive(element, false);
	}

	/// <summary>
	/// Play group 0 is used to show a panel and group 1 to hide it. The callback name is sent back
	/// to this object.
	/// </summary>
	void _PlayTween(GameObject target, int playGroup, string callwhenFinish)
	{
		m_tweenPlayer.tweenTarget = target;
		m_tweenPlayer.eventReceiver = gameObject;
		m_tweenPlayer.callWhenFinished = callwhenFinish;
		m_tweenPlayer.PlayTweenGroup(playGroup);
	}


	void _HideTargetObject(GameObject target, string callWhenFinish)
	{
		_PlayTween(target, 1, callWhenFinish);
	}

	void ActiveClickPreventer()
	{
		m_ClickPrivent.enabled = true;
		background.GetComponent<UISprite>().enabled = true;
	}

	void InactiveClickPreventer()
	{
		m_ClickPrivent.enabled = false;
		background.GetComponent<UISprite>().enabled = false;
	}

	/// <summary>
	/// Walks the same cleared rounds as ShowRewardInformation. It counts card drops and totals
	/// money, then draws both counts as digit images beside the two titles.
	/// </summary>
	void UpdateTitleInfo()
	{
		if (m_BattleSystem != null)
		{
			int currentRound = m_BattleSystem.CurrentRound.round;
			
			List<GameEnemyDropInfo> gameDrop = new List<GameEnemyDropInfo>();
			int staticMoney = 0;
			object staticObject;

			staticObject = CrossSceneDataModel.Instance.objectTable["EnemyDrop"];
			Dictionary<int, Dictionary<int, GameEnemyDropInfo>> enemyDropInfoDict = (Dictionary<int, Dictionary<int, GameEnemyDropInfo>>)staticObject;
			for (int i = 0; i < currentRound; i++)
			{
				foreach (GameEnemyDropInfo info in enemyDropInfoDict[i].Values)
				{
					gameDrop.Add(info);
				}
			}

			staticObject = CrossSceneDataModel.Instance.objectTable["StageInfo"];
			StageInfo info2 = (StageInfo)staticObject;
			for (int i = 0; i < currentRound; i++)
			{
				for (int j = 0; j < info2.enemyGenerals[i].Length; j++)
				{
					staticMoney += info2.enemyGenerals[i][j].Money;
				}
			}


			int count = 0;
			for (int i = 0; i < rewardIcons.Count; i++)
			{
				if (i < gameDrop.Count)
				{
					if (gameDrop[i].type == EnemyDrop.MaterialCard)
					{
						count++;
					}
					else if (gameDrop[i].type == EnemyDrop.Card)
					{
						count++;
					}
					else if (gameDrop[i].type == EnemyDrop.Money)
					{
						staticMoney += gameDrop[i].coinNum;
					}
				}				
			}

			ShowNumber(count, titleCard.transform.localPosition, cardTexture, titleCard.transform.parent.gameObject);
			ShowNumber(staticMoney, titleMoney.transform.localPosition, moneyTexture, titleMoney.transform.parent.gameObject);
		}
	}

	public void UpdateTitleInfoNextRound()
	{
		if (m_BattleSystem != null)
		{
			// Includes one more round than UpdateTitleInfo, so the round in progress also counts
			// toward the title totals.
			int currentRound = m_BattleSystem.CurrentRound.round + 1;
			
			List<GameEnemyDropInfo> gameDrop = new List<GameEnemyDropInfo>();
			int staticMoney = 0;
			object staticObject;

			staticObject = CrossSceneDataModel.Instance.objectTable["EnemyDrop"];
			Dictionary<int, Dictionary<int, GameEnemyDropInfo>> enemyDropInfoDict = (Dictionary<int, Dictionary<int, GameEnemyDropInfo>>)staticObject;
			for (int i = 0; i < currentRound; i++)
			{
				foreach (GameEnemyDropInfo info in enemyDropInfoDict[i].Values)
				{
					gameDrop.Add(info);
				}
			}
			
			staticObject = CrossSceneDataModel.Instance.objectTable["StageInfo"];
			StageInfo info2 = (StageInfo)staticObject;
			for (int i = 0; i < currentRound; i++)
			{
				for (int j = 0; j < info2.enemyGenerals[i].Length; j++)
				{
					staticMoney += info2.enemyGenerals[i][j].Money;
				}
			}
			
			
			int count = 0;
			for (int i = 0; i < rewardIcons.Count; i++)
			{
				if (i < gameDrop.Count)
				{
					if (gameDrop[i].type == EnemyDrop.MaterialCard)
					{
						count++;
					}
					else if (gameDrop[i].type == EnemyDrop.Card)
					{
						count++;
					}
					else if (gameDrop[i].type == EnemyDrop.Money)
					{
						staticMoney += gameDrop[i].coinNum;
					}
				}				
			}
			
			ShowNumber(count, titleCard.transform.localPosition, cardTexture, titleCard.transform.parent.gameObject);
			ShowNumber(staticMoney, titleMoney.transform.localPosition, moneyTexture,  titleMoney.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// The collider found in Start, switched by the click-blocker methods.
	/// </summary>
	private BoxCollider m_ClickPrivent;
	/// <summary>
	/// The panel now shown, or null. The Show methods read it to choose between hiding and showing.
	/// </summary>
	private GameObject m_CurrentTarget;
	/// <summary>
	/// The time scale restored when the menu closes.
	/// </summary>
	float timeScale;
	int m_Round;

	void TestData()
	{
		SetMenuInforation(1001001);
		ShowMenuStart();
	}

	/// <summary>
	/// Destroys the previous digit objects, then splits number into decimal digits with the most
	/// significant first. Zero gives one "0". 407 gives [4, 0, 7], placed at x offsets -26, -4 and
	/// 18 from position. numberTexture is indexed by digit, so it needs entries 0–9.
	/// </summary>
	void ShowNumber(int number, Vector3 position, List<GameObject> resides, GameObject parent)
	{
		foreach (GameObject a in resides)
		{
			GameObject.Destroy(a);
		}
		resides.Clear();
		int num = number;
		List<int> digit = new List<int>();
		if (num == 0)
		{
			digit.Add(0);
		}
		while (num != 0)
		{
			digit.Insert(0, num % 10);
			num /= 10;
		}
		for (int i = 0; i < digit.Count; ++i)
		{
			GameObject tmpBoard = (GameObject)Instantiate(numberTexture[digit[i]]);
			resides.Add(tmpBoard);
			tmpBoard.transform.parent = parent.transform;
			tmpBoard.transform.localScale = new Vector3(24f, 24f, 1f);
			tmpBoard.transform.localPosition = position + new Vector3(-26 + 22 * i, 0, 0);
		}
	}
}
