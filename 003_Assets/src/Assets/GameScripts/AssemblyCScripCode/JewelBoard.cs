/*
 * Runs the match-jewel board of a battle scene: a row-by-col grid of jewel objects, where PosID =
 * r*col + c. The player drags jewels to swap them, and afterwards matching groups are cleared,
 * turned into energy and damage figures for the generals, and refilled. OnPlayerDone starts a
 * cascade: CalculateComboAndMove clears each group CheckCombo finds, CheckMovingJewel compacts the
 * survivors, OnGridMoveFinished calls FillBoard, and after the last drop-in finish
 * OnGridFillMoveFinished starts CalculateComboAndMove again. The first pass that finds no group
 * reaches the end-of-turn branch of OnGridMoveFinished, which reports the turn's ComboInfo list
 * and FiveLinkNum through cbDelegate and blocks input. The passes are kept in step only by the
 * _m_moveGrid counters and _m_comboInOneTurn, so each tween added must be counted, and the
 * counters reset, in the same order as now.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class JewelBoard : MonoBehaviour
{
	/// <summary>
	/// Receives the board's turn events: OnJewelMoveStart from OnPlayerDone, JewelPerformed and
	/// OnJewelMoveFinished when a cascade ends, and the tutorial calls from
	/// CheckCalculateComboCase. Every call site tests it for null, and without a listener
	/// OnGridMoveFinished also skips its end-of-turn work (BlockInput, skill-lock countdown,
	/// clearing damage).
	/// </summary>
	public JewelBoard.CallbackDelegate cbDelegate;
	/// <summary>
	/// Base fall time. CalculateComboAndMove multiplies it by a distance factor of at most 2 and
	/// FillBoard by 3, and both divide by col, so with col = 5 a refill tween lasts 0.1*3/5 = 0.06
	/// s.
	/// </summary>
	public float JewelMoveDuration = 0.1f;
	public float DisplayComboDuration = 0.1f;
	public float JewelDestroyDuration = 0.4f;
	public float JewelSpriteDuration = 1.0f;
	public float JewelSwapDuration = 0.12f;
	public float ElementChargeDuration = 0.5f;
	public float ComboChargeDuration = 0.1f;
	public float GenerateColorfulJewelInterval = 2.0f;
	public int GenerateColorfulJewelCombo = 10;
	public bool ClearComboSprite = true;
	public float JewelTimeCount = 3f;
	/// <summary>
	/// Seconds left in the drag countdown. It stays at -1 until _CountDownTime sets it to
	/// JewelTimeCount, and then it drops each frame until it reaches zero or below.
	/// </summary>
	private float _m_currentTime = -1f;
	public float ComboDisplaytime = 4f;
	public BattleSystem battleSystem;
	public StageScene SceneNum;

	public float hintDuration = 5f;

	public Camera MainCamera;
	public GameObject anchor;

	public int row;
	public int col;
	public float GridSize;
	public float gridInterval;
	/// <summary>
	/// grid[r, c] holds the jewel whose PosID is r*col + c. r maps to the x offset from anchor and
	/// c to a negative y offset, so c grows downward on screen. A cell is null from the moment its
	/// jewel is cleared until FillBoard refills it.
	/// </summary>
	public GameObject[,] grid;

	public UIRoot m_uiRoot;
	public GameChar2DHead gameChar2DHead;
	public StageInfo stageInfo;
	public RoundInfo roundInfo;
	public Dictionary<int, AtkBonusInfo> atkBonus;
	int TotalComboCount = 0;
	
	int currentAccComboCount = 0;
	int currentAccComboCountUnlimit = 0;
	float ToLastAccComboTime = 0;
	/// <summary>
	/// Combo number the display should reach. CalculateComboAndMove sets it to _m_comboCount +
	/// _m_comboInOneTurn, so it keeps rising across cascade passes of one turn.
	/// </summary>
	int CurrentCombo = 0;
	/// <summary>
	/// Combo number on screen. DisplayComboCount raises it by one per call up to CurrentCombo, and
	/// OnPlayerDone sets it back to 0 each turn.
	/// </summary>
	int CurrentCombodisplayed = 0;
	int m_5JewelCount = 0;
	public GameObject obj;
	public GameObject Fadeobj;
	public GameObject comboSprite;
	public GameObject JewelCountSprite;
	public GameObject skillSprite;

	public GameObject TimeCountBar;
	private GameObject _m_JewelTimeCounter;
	public GameObject JewelBlocker;
	public float BlockInterval;
	public float TimeToRelease;

	private bool roundStart = false;
	public GameObject frameBorder;
	public GameObject SPGenerateColorfulJW;
	public GameObject SPComboCountSprite;
	public GameObject ComboCountSprite;
	public GameObject ComboCountNum;
	public GameObject ComboCountBonus;
	public HPBar hpBar;
	public Texture[] JewelType;
	public GameObject[] SPJewelType_5;
	public Texture SPJewelBlock;
	float hintTimeCount = 0f;
	public GameObject HintSFXRef;
	private GameObject hintsfx;
	private bool _bWaitBattleUI = false;

    public GameObject[] JewelDelSFX;
    public GameObject[] JewelDelSFX2;
	public GameObject[] JewelsinSFX;
	public GameObject[] JewelsinaccSFX;
	public GameObject JewelBoomBoom;
	public GameObject ComboSFX;
	public GameObject HealHP;
	public GameObject JewelColorSFX;
	public GameObject JewelColorDrag;
	public GameObject ClearAllSFX;
	public GameObject HitWarningSFX;
	public UILabel HealNumber;
	public GameObject HpNumber;
	public bool EnableCalculateComboCase = false;
	public bool EnableCalculateCombo = true;
	public bool EnableSpecialJewelGenerate = true;
	public int CalculateComboCaseNum;
	/// <summary>
	/// Per-cell preset read by _generateJewel. 6 lets CreatJewelElement choose, 0-5 fixes the type,
	/// and a value above 6 places a Five special of type value-7 (9 gives type 2). NormalizeBoard
	/// fills every cell with 6.
	/// </summary>
	public int[] SpecifyBoard;
	public float deletJewelSamll=0.1f;
	public float deletJewelBig=0.25f;
	public float deletJewelwait=0.3f;
	
	/// <summary>
	/// Set by DisplayComboCount once a combo number is shown. OnGridMoveFinished then calls
	/// OnRoundPass on each head, and ClearHeadDamageBoard fades the combo labels and clears it.
	/// </summary>
	bool OnCombo = false;
	bool StartFight = false;
	bool ActiveSpecialJewel = false;
	/// <summary>
	/// JewelSpecialCreator counter limit. While the counter is below this, CreatJewelElement keeps
	/// the Combo style; once it reaches it, the counter is reset and the style drops to None.
	/// FillBoardComboType sets it from the combo type.
	/// </summary>
	public int CheatNumber = 20;
	int CheatRound = 3;
	/// <summary>
	/// HP fraction below which CreatJewelElement switches the creator to the Deadly style;
	/// FillBoardComboType sets it to 0 or 0.4 for types 5 and 6.
	/// </summary>
	float CheatDeathRate = 0.25f;
	/// <summary>
	/// Count of five-jewel clears per general, indexed by the general's position in
	/// stageInfo.mineGenerals. Start allocates six slots, FiveLink raises entries up to MaxNum, and
	/// the array is passed out through JewelPerformed.
	/// </summary>
	public int[] FiveLinkNum;
	int MaxNum=10;
	public bool CanMoveNow = true;
	/// <summary>
	/// Caps the stagger counter in ClearHeadDamageBoard, which limits how late the last damage
	/// figure is hidden.
	/// </summary>
	public int thisroundAttacker = 5;
	private int RoundHealNum = 0;
	/// <summary>
	/// While true, ReleaseInput returns at once, so no other timer can unblock the board;
	/// BlockForTime holds it for its whole wait.
	/// </summary>
	private bool TechingBlock = false;
	GameObject m_HitWarningSFX;
	int HitWarningShowCount;

	private bool m_bProgressing = false;
	int ComboSoundIdx = 0;
	CGameAudioPlayer ComboAudioPlayer;
	CGameAudioPlayer EngeryAudioPlayer;
	/// <summary>
	/// DisplayComboCount picks an entry by the displayed combo number, clamped to the last entry,
	/// so combo 11 and above share the final sound.
	/// </summary>
	string[] ComboSoundArray = {
		"SP_Combo1",
		"SP_Combo2",
		"SP_Combo3",
		"SP_Combo4",
		"SP_Combo5",
		"SP_Combo6",
		"SP_Combo7",
		"SP_Combo8",
		"SP_Combo9",
		"SP_Combo10",
		"SP_Combo11"};
	
	// Use this for initialization
	public void Awake () {
		// Static back-references let Jewel, CharHeadController, PlayerHPEvent and JewelRecord
		// reach this board. JewelRecord.Restore writes into grid through its reference, so Awake
		// must run before any record is restored.
		Jewel.JB = this;
		CharHeadController.JB = this;
		PlayerHPEvent.JB = this;
		JewelBoard.JewelRecord.JB = this;
	}
	
	public void NormalizeBoard()
	{
		// Assumes SpecifyBoard holds at least row*col entries, which Start ensures by allocating
		// it just before the call.
		for(int i=0;i<col*row;i++)
			SpecifyBoard[i] = 6;
	}
	
	public void Start () 
	{
		// row and col must be set before Start. grid and SpecifyBoard are sized from them here,
		// and every PosID conversion divides by col.
		grid = new GameObject[row, col];
		SpecifyBoard = new int[row*col];
		NormalizeBoard();
		
		// Each audio player is used only after a truth test, here and in DisplayJewelEnegy.
		// OnDestroy hands both back to CGameAudioManager.
		ComboAudioPlayer = CGameAudioManager.AddAudioPlayer();
		if(ComboAudioPlayer)
			ComboAudioPlayer.OnceAtTime = true;
		
		EngeryAudioPlayer = CGameAudioManager.AddAudioPlayer();
		if(EngeryAudioPlayer)
			EngeryAudioPlayer.OnceAtTime = true;

		// One slot per general position; FiveLink, CountSpecialPlus, SearchEnegy and AddComboEnegy
		// index it by that position.
		FiveLinkNum = new int[6];
	}


	/// <summary>
	/// Spawns the hit warning effect and destroys it after duration. m_HitWarningSFX holds only the
	/// latest copy, so overlapping calls each destroy their own instance through the local await.
	/// </summary>
	public IEnumerator ShowHitWarning(float duration)
	{
		m_HitWarningSFX = UnityEngine.Object.Instantiate(HitWarningSFX) as GameObject;
		yield return new WaitForSeconds(duration);
		UnityEngine.Object.Destroy(m_HitWarningSFX as GameObject);
	}
	
	/// <summary>
	/// Estimates what a single jewel of elementType is worth. It builds one AttackData with combo 1
	/// and one extra jewel and one set of that element. battleSystem.MakeDamage then scores it for
	/// every general whose main element matches, against the first enemy, and the results are
	/// summed. The same Damage object is reused, so each addition reads the value MakeDamage has
	/// just written, and id keeps GeneralEntities[id] aligned with mineGenerals.
	/// </summary>
	public int CalJewelDamage(int elementType)
	{
		Damage dmg = new Damage();
		AttackData data = new AttackData();
		
		data.combo = 1;
		data.additionalJewels[elementType]++;
		data.sets[elementType]++;
		
		int totalDmg = 0;
		int id = 0;
		data.fiveCounts = FiveLinkNum;
		foreach(General g in stageInfo.mineGenerals) {
			if((int)g.Main_Elements == elementType) {
				battleSystem.MakeDamage(dmg, 
					data, elementType,
					battleSystem.GeneralEntities[id],
					battleSystem.EnemyEntities[0], id);
				totalDmg += dmg.damage;
			}
			id++;
		}
		return totalDmg;
	}
	
	/// <summary>
	/// Finish callback of the alert tween: it replays the tween in the opposite direction, so
	/// black-to-red and red-to-black alternate until AlertFrameBorder removes the tween.
	/// </summary>
	public void InvertAlertFrameBorder(UITweener tween)
	{
		if(tween.direction == AnimationOrTween.Direction.Forward)
			tween.Play(false);
		else
			tween.Play(true);
	}
	
	/// <summary>
	/// Toggles the alarm on every child sprite of frameBorder. A sprite that already has a
	/// TweenColor loses it and returns to black; otherwise a 0.7 s black-to-red tween is added and
	/// made to ping-pong through InvertAlertFrameBorder.
	/// </summary>
	public void AlertFrameBorder()
	{
		foreach(UISprite gui in frameBorder.GetComponentsInChildren<UISprite>())
		{
			if(gui.gameObject.GetComponent<TweenColor>() != null)
			{
				GameObject.Destroy(gui.gameObject.GetComponent<TweenColor>());
				gui.color = Color.black;
			} else
			{
				TweenColor tca = gui.gameObject.AddComponent<TweenColor>();
				tca.duration = 0.7f;
				tca.from = Color.black;
				tca.to = Color.red;
				tca.Play(true);
				tca.onFinished = this.InvertAlertFrameBorder;
			}
		}
	}
	
	/// <summary>
	/// Delay used by ReleaseInput(float); the full ReleaseInput rules, including the TechingBlock
	/// check, apply when it fires.
	/// </summary>
	IEnumerator _SuspendReleaseInput(float duration)
	{
		yield return new WaitForSeconds(duration);
		ReleaseInput();
	}
	
	/// <summary>
	/// Clears roundStart, so the next JewelClicked calls StartTurn and resets TotalComboCount and
	/// the hint timer.
	/// </summary>
	public void RoundReady ()
	{
		roundStart = false;
	}
	
	/// <summary>
	/// Counts the heal label up from 0 to number over duration seconds, then resets RoundHealNum so
	/// the next ShowHealNumber starts a fresh total.
	/// </summary>
	IEnumerator CountHealNumber (float duration, int number)
	{
		float time = 0.0f;
		int CurrentNum = 0;
		while(time < duration)
		{
			time += Time.deltaTime;
			// Each frame adds the frame's share of number plus 1, clamped to number, so small
			// totals still advance. Example: number 300, duration 1, deltaTime 0.02 gives (int)6 +
			// 1 = 7 per frame, reaching 300 after 43 frames.
			CurrentNum =CurrentNum + (int)( Time.deltaTime * number /duration)+1 ;
			if (CurrentNum > number)
			CurrentNum = number;
			HealNumber.text = CurrentNum.ToString();
			yield return null;
		}
		ClearnHealNum();
	}
	
	void ClearnHealNum ()
	{
		RoundHealNum = 0;
	}
	
	/// <summary>
	/// Adds num to the heal total for this round and restarts both label tweens: a 2 s fade to
	/// transparent and a 1.5 s scale from 30 to 45. A zero num changes nothing. Old tweens are
	/// destroyed before new ones are added so only one of each drives the label.
	/// </summary>
	public void ShowHealNumber (int num)
	{
		if (num == 0)
		return;
		RoundHealNum = num + RoundHealNum;
		HealNumber.text = RoundHealNum.ToString();
		TweenColor tca = HealNumber.gameObject.GetComponent<TweenColor>();
		GameObject.Destroy(tca);
		tca = HealNumber.gameObject.AddComponent<TweenColor>();
		Color c = HealNumber.color;
		tca.from = new Color(c.r, c.g, c.b, 1.0f);
		tca.to = new Color(c.r, c.g, c.b, 0.0f);
		tca.duration = 2.0f;
		
		TweenScale ts = HealNumber.gameObject.GetComponent<TweenScale>();
		GameObject.Destroy(ts);
		ts = HealNumber.gameObject.AddComponent<TweenScale>();
		ts.from = new Vector3(30,30,1.0f);
		ts.to = new Vector3(45,45,1.0f);
		ts.duration = 1.5f;
		StartCoroutine(CountHealNumber (1.0f, RoundHealNum));
	}
	
	/// <summary>
	/// Marks the fight as started, which ReleaseInput requires before it unblocks the board, and
	/// applies the chosen combo type.
	/// </summary>
	public void JBStartFight(bool start, int UsingComboType)
	{
		StartFight = start;
		FillBoardComboType(UsingComboType);
	}
	/// <summary>
	/// Maps the combo type to creator settings: 0-3 give CheatNumber 0, 8, 16, 24. Type 4 sets
	/// CheatNumber 0 and the NoCombo style, type 5 sets CheatDeathRate 0 and the MoreHeal style,
	/// and type 6 sets CheatDeathRate 0.4. Other values change nothing. Types 4 and 5 need a
	/// JewelSpecialCreator on this object.
	/// </summary>
	private void FillBoardComboType(int UsingComboType)
	{
		JewelSpecialCreator Style = this.gameObject.GetComponent<JewelSpecialCreator>();
		if (UsingComboType == 0)
			CheatNumber = 0;
		else if (UsingComboType == 1)
			CheatNumber = 8;
		else if (UsingComboType == 2)
			CheatNumber = 16;
		else if (UsingComboType == 3)
			CheatNumber = 24;
		else if (UsingComboType == 4)
		{
			CheatNumber = 0;
			Style.SetUsingStyle(JewelSpecialCreator.UsingStlye.NoCombo);
		}
		else if (UsingComboType == 5)
		{
			CheatDeathRate = 0.0f;
			Style.SetUsingStyle(JewelSpecialCreator.UsingStlye.MoreHeal);
		}
		else if (UsingComboType == 6)
		{
			CheatDeathRate = 0.4f;
		}
	}
	
	/// <summary>
	/// Unblocks dragging only when the fight has started and WaitBattleUI is false, and it also
	/// drops the jewel being dragged. Unless TechingBlock is set, the loop below always runs and
	/// sets AnimationPlaying to false on each general's controller, logging instead of throwing
	/// when the controller array is shorter.
	/// </summary>
	public void ReleaseInput()
	{
		if (TechingBlock)
			return;
		if (StartFight && WaitBattleUI == false)
		{
			JewelBlocker.GetComponent<JewelBlockerControl>().Active(false);
			// JewelDragible sets AnimationPlaying to true on every controller, so the loop below
			// must come after it to leave the flag false.
			JewelDragible(true);
			if(Jewel.CurrentMovingJewel != null)
			{
				Jewel.CurrentMovingJewel.gameObject.GetComponent<DragibleJewel>().OnPress(false);
				Jewel.CurrentMovingJewel.gameObject.GetComponent<Jewel>().JewelOnRealse();
			}
		}
		
		for(int i=0;i<stageInfo.mineGenerals.Length;i++) {
			try{
			if(i>=0 && i<gameChar2DHead.controllers.Length)
				gameChar2DHead.controllers[i].AnimationPlaying = false;
			else
				Debug.LogError("IndexOutOfRange\ngameChar2DHead.controllers " + i + "/" + gameChar2DHead.controllers.Length);
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
	
	public void ReleaseInput(float duration)
	{
		StartCoroutine(_SuspendReleaseInput(duration));
	}
	
	/// <summary>
	/// Shows the blocker, disables dragging on every jewel and releases the jewel being dragged.
	/// Unlike ReleaseInput it has no conditions.
	/// </summary>
	public void BlockInput()
	{
		JewelBlocker.GetComponent<JewelBlockerControl>().Active(true);
		JewelDragible(false);
		if(Jewel.CurrentMovingJewel != null)
		{
			Jewel.CurrentMovingJewel.gameObject.GetComponent<DragibleJewel>().OnPress(false);
			Jewel.CurrentMovingJewel.gameObject.GetComponent<Jewel>().JewelOnRealse();
		}
	}
	
	/// <summary>
	/// Enables or disables DragibleJewel on every occupied cell. On enable, it also resets each
	/// jewel's previous position and rewrites PosID from its grid cell, so PosID matches grid again
	/// before the player moves. In both directions it sets AnimationPlaying to true for each
	/// general.
	/// </summary>
	public void JewelDragible(bool enable)
	{
		for(int i=0;i<row;i++) {
			for(int j=0;j<col;j++) {
				if (grid[i,j] != null)
				{
					grid[i,j].GetComponent<DragibleJewel>().enabled = enable;
					if(enable) {
						grid[i,j].GetComponent<Jewel>().ResetprevPosid();
						grid[i,j].GetComponent<Jewel>().PosID = i*col + j;
					}
				}
				else
					print ("error");
			}
		}
		
		for(int i=0;i<stageInfo.mineGenerals.Length;i++)
			gameChar2DHead.controllers[i].AnimationPlaying = true;
	}
	
	/// <summary>
	/// Slides the skill banner up 300 units, schedules HideSkillSprite at 2 s to slide it back
	/// down, and keeps JewelBlocker active until ReleaseSkillInput runs at 3 s. The Invoke strings
	/// must match the method names.
	/// </summary>
	public void ShowSkillSprite () 
	{
		if(skillSprite.GetComponent<TweenPosition>() != null)
		{
			GameObject.Destroy(skillSprite.GetComponent<TweenPosition>());
		}
		TweenPosition tp = skillSprite.AddComponent<TweenPosition>();
		tp.from = skillSprite.transform.localPosition;
		tp.to = tp.from + new Vector3(0f, 300f, 0f);
		tp.duration = 0.5f;
		Invoke("HideSkillSprite", 2f);
		
		JewelBlocker.SetActiveRecursively(true);
		Invoke("ReleaseSkillInput", 3f);
	}
	
	public void ReleaseSkillInput () 
	{
		JewelBlocker.SetActiveRecursively(false);
	}
	
	public void HideSkillSprite () 
	{
		if(skillSprite.GetComponent<TweenPosition>() != null)
		{
			GameObject.Destroy(skillSprite.GetComponent<TweenPosition>());
		}
		TweenPosition tp = skillSprite.AddComponent<TweenPosition>();
		tp.from = skillSprite.transform.localPosition;
		tp.to = tp.from - new Vector3(0f, 300f, 0f);
		tp.duration = 0.5f;
	}
	
	/// <summary>
	/// The first click after RoundReady starts the turn. Any click removes the hint effect and
	/// restarts the hint timer.
	/// </summary>
	public void JewelClicked()
	{
		if(!roundStart)
			StartTurn();
		if (hintsfx != null)
		{
			hintTimeCount = 0.0f;
			GameObject.Destroy(hintsfx);
			hintsfx = null;
		}
	}
	
	void StartTurn()
	{
		TotalComboCount = 0;
		roundStart = true;
		hintTimeCount = 0f;
	}
	
	/// <summary>
	/// Converts gridInterval from UI pixels to world units with a fixed 480. It equals SetGridPos's
	/// 2 / manualHeight * gridInterval when manualHeight is 960.
	/// </summary>
	public float GridInterval()
	{
		return (1f / 480f) * gridInterval;
	}
	/// <summary>
	/// Makes a ghost of target under anchor at the same local position, showing the same sprite at
	/// half alpha.
	/// </summary>
	public GameObject GenerateFadeJewel (GameObject target)
	{
		GameObject go = NGUITools.AddChild(anchor, Fadeobj);
		go.transform.localPosition = target.transform.localPosition;
		go.transform.localScale = Fadeobj.transform.localScale;
		go.GetComponentInChildren<UISprite>().spriteName = target.GetComponentInChildren<UISprite>().spriteName;
		TweenColor tw = go.AddComponent<TweenColor>();
		tw.from = new Color(1f, 1f, 1f, 0.5f);
		tw.to = new Color(1f, 1f, 1f, 0.5f);
		// From and to are equal and the duration is zero, so the tween only pins alpha at 0.5.
		tw.duration = 0.0f;
		return go;
	}

	public JewelBoard()
	{
	}

	/// <summary>
	/// All-false template of size row x col, built on the first CheckCombo call and cloned for
	/// every call after. Being static, it keeps the size of the first board that built it.
	/// </summary>
	static bool[,] _mCheckList = null;

	/// <summary>
	/// CreatJewelElement use to control how to create a new jewel within a board.
	/// </summary>
	/// <returns><c>int r,c</c>, row and col. <c>bool avoidCombo</c>, args to avoid directly generating jewel combo / do not use now </returns>
	int CreatJewelElement (int r, int c, bool avoidCombo)
	{
		// Picks a type for a cell whose preset is 6, after updating the creator's style. The
		// checks run in this order: MoreHeal keeps the style, and NoCombo returns a uniform 0-5 at
		// once. Otherwise, HP below CheatDeathRate selects Deadly, a counter below CheatNumber
		// selects Combo, and reaching CheatNumber resets the counter and selects None. The creator
		// then chooses through JewelType(r, c).
		JewelSpecialCreator sp = this.gameObject.GetComponent<JewelSpecialCreator>();
		if (sp.GetCurrentStyle() == JewelSpecialCreator.UsingStlye.MoreHeal)
		{
		}
		else if (sp.GetCurrentStyle() == JewelSpecialCreator.UsingStlye.NoCombo)
		{
			return UnityEngine.Random.Range(0,6);
		}
		else if(hpBar.CURHP/hpBar.MAXHP < CheatDeathRate)
		{
			sp.SetUsingStyle(JewelSpecialCreator.UsingStlye.Deadly);
		}
		else if (sp.GetCounter() < CheatNumber)
			sp.SetUsingStyle(JewelSpecialCreator.UsingStlye.Combo);
		else if (sp.GetCounter() >= CheatNumber)
		{
			sp.ResetCounter ();
			sp.SetUsingStyle(JewelSpecialCreator.UsingStlye.None);
		}
		return sp.JewelType (r, c);
	}
	
	/// <summary>
	/// Creates a jewel in cell (r, c), registers it in grid and sets its type. The preset value
	/// decides the type: 6 lets CreatJewelElement choose, above 6 gives a Five special, and 0-5 fix
	/// a Base type. Dragging stays disabled until JewelDragible(true).
	/// </summary>
	GameObject _generateJewel(int r, int c, bool AvoidCombo)
	{
		// World-unit spacing for the start position; FillBoard's tween then moves the jewel using
		// gridInterval directly.
		float downScale = this.GridInterval();

		GameObject go = NGUITools.AddChild (anchor, obj);
		Jewel jw = go.GetComponent<Jewel>();

		go.GetComponent<DragibleJewel>().enabled = false;
		// set the position before pressing.
		go.transform.position = anchor.transform.position + 
			new Vector3(r * downScale,
			            (c) * downScale * -1, 0);

		// PosID must be set before the tween in FillBoard reads it to compute the start and end
		// positions.
		jw.PosID = r * col + c;
		
		go.layer = obj.layer;

		grid[r,c] = go;

		int typeCode = SpecifyBoard[r * col + c];
		if (typeCode == 6)
		{
			typeCode = CreatJewelElement (r, c, AvoidCombo);
			JewelSpecialCreator sp = this.gameObject.GetComponent<JewelSpecialCreator>();
			if ( sp.GetCurrentStyle() == JewelSpecialCreator.UsingStlye.NoCombo )
				AvoidCombo = true;
			// Combo avoidance applies when FillBoard asks for it or when the creator is in NoCombo
			// style.
			if(AvoidCombo == true)
			{
				//	First we generate a candidate list [0,1,2,3,4,5]
				bool[] candidate = new bool[6];
				for(int i=0; i<candidate.Length; i++)
					candidate[i] = true;
				//	candidate.Length == 6, the total number of jewel type
				//	If the two previous jewels in a line share a type, that type is removed from the candidates
				if( r - 2 >= 0 && grid[r-2,c].GetComponent<Jewel>().m_jewelType == grid[r-1,c].GetComponent<Jewel>().m_jewelType )
					candidate[grid[r-2,c].GetComponent<Jewel>().m_jewelType] = false;

				// With the row check above, at most two of the six types are removed, so the
				// shifting loop below always ends. Example: grid[r-2,c] and grid[r-1,c] both type
				// 3, and grid[r,c-2] and grid[r,c-1] both type 4. A drawn 3 steps to 4, then to 5.
				// The cells read here have lower indices, and FillBoard fills in ascending order,
				// so they are occupied.
				if( c - 2 >= 0 && grid[r,c-2].GetComponent<Jewel>().m_jewelType == grid[r,c-1].GetComponent<Jewel>().m_jewelType )
					candidate[grid[r,c-2].GetComponent<Jewel>().m_jewelType] = false;

				//	While the type is not a candidate, shift to the next type
				while (candidate[typeCode] == false)
					typeCode = (typeCode + 1) % 6;
			}
		}
		else if(typeCode > 6)
		{
			// A Five preset returns early, skipping the Base assignment below.
			typeCode -= 7;
			jw.m_jewelType = typeCode;
			jw.SPType = SpecialType.Five;
			return go;
		}
		jw.m_jewelType = typeCode;
		jw.SPType = SpecialType.Base;
		
		return go;
	}

	/// <summary>
	/// Compacts each r line toward higher c and returns the jewels it moved, with PosID already
	/// updated. Lines are scanned from col-2 downward, and each jewel moves to the highest-index
	/// empty cell above it, so cells above are settled first. Example with col = 5: [A, B, null, C,
	/// null] becomes [null, null, A, B, C]. Jewels of type 8 are never moved.
	/// </summary>
	public List<GameObject> CheckMovingJewel()
	{
		List<GameObject> ret = new List<GameObject>();
		for(int i=0;i<row;i++) {
			for(int j=col-2;j>=0;j--) {
				if(grid[i,j] != null && grid[i,j].GetComponent<Jewel>().m_jewelType != 8) // except specific Jewelnumber
				{
					int j1;
					for(j1=col-1;j1>j;j1--)
					{
						if(grid[i,j1] == null)
							break;
					}
					// j1 - j is 0 when no empty cell was found above, and then the jewel stays.
					if(j1-j > 0) {
						grid[i,j1] = grid[i,j];
						grid[i,j] = null;
						grid[i,j1].GetComponent<Jewel>().PosID = i*col + j1;
						ret.Add(grid[i,j1]);
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Recursive four-way flood fill that appends every connected jewel of the given type to
	/// ComboList and marks it in CheckList. A null cell, a disabled jewel (as the tutorial sets) or
	/// a type of 6 or more ends the fill there; the cell is marked checked but not added. Recursion
	/// depth can reach row*col.
	/// </summary>
	void checkNeighbor(int type, int r, int c, ref bool[,] CheckList , ref List<GameObject> ComboList)
	{
		if (grid[r,c] == null || !grid[r,c].GetComponent<Jewel>().Enable || type >= 6) {
			CheckList[r,c] = true;
			return;
		}
		if(CheckList[r,c] ==false && grid[r,c].GetComponent<Jewel>().m_jewelType == type)
		{
			ComboList.Add(grid[r,c]);
			CheckList[r,c] = true;
		}
		else
			return;
		if(r-1 >= 0 && CheckList[r-1,c] == false)
		{
			checkNeighbor(type, r-1, c, ref CheckList, ref ComboList);
		}
		if(r+1 < row && CheckList[r+1,c] == false)
		{
			checkNeighbor(type, r+1, c, ref CheckList, ref ComboList);
		}
		if(c-1 >= 0 && CheckList[r,c-1] == false)
		{
			checkNeighbor(type, r, c-1, ref CheckList, ref ComboList);
		}
		if(c+1 < col && CheckList[r,c+1] == false)
		{
			checkNeighbor(type, r, c+1, ref CheckList, ref ComboList);
		}
	}
	
	/// <summary>
	/// Spawns a copy of obj one step nearer the camera (z - 5) that grows to 3.4x and fades to 0.2
	/// alpha over 1.3 s, then removes itself after 1.5 s. TransformJewelAct uses it to mark each
	/// changed jewel.
	/// </summary>
	private void CopyandScale(GameObject obj)
	{
		GameObject go = new GameObject();
		go = UnityEngine.Object.Instantiate(obj) as GameObject;
		
		Vector3 pos = go.transform.localPosition;
		pos.z -= 5;
		go.transform.parent = obj.transform.parent;  
		go.transform.localPosition = pos;

		TweenColor tc = go.AddComponent<TweenColor>();
		tc.from = new Color(1f, 1f, 1f, 1f);
		tc.to = new Color(1f, 1f, 1f, 0.2f);
		tc.duration = 1.3f;

		TweenScale ts = go.AddComponent<TweenScale>();
		ts.from = new Vector3(1f, 1f, 1f);
		ts.to = new Vector3(3.4f, 3.4f, 1f);
		ts.duration = 1.3f;
		ts.method = UITweener.Method.EaseIn;

		go.AddComponent<SelfDestroy>().timeToDestroy = 1.5f;
	}
	
	/// <summary>
	/// Changes every jewel of fromcolor to tocolor and returns how many changed. Each changed jewel
	/// gets a CopyandScale flash, and JewelBlocker fades to 0.3 alpha. The board is unblocked 2 s
	/// later through ReleaseInput(2.0f). Every cell must be occupied, since each one is
	/// dereferenced.
	/// </summary>
	public int TransformJewelAct(int fromcolor, int tocolor)
	{
		CGameAudioManager.PlaySound("SP_SkillChangeJewel");
		int ret = 0;
		for(int x = 0; x < row; x++)
		{
			for(int y = 0; y < col; y++)
			{
				if(grid[x,y].GetComponent<Jewel>().m_jewelType == fromcolor)
				{
					CopyandScale(grid[x,y]);
					grid[x,y].GetComponent<Jewel>().JewelType = tocolor;
					ret++;
				}
			}
		}
		
		TweenColor tw = JewelBlocker.GetComponent<TweenColor>();
		if(tw != null)
		{
			GameObject.Destroy(tw);
		}
		tw = JewelBlocker.AddComponent<TweenColor>();
		tw.from = new Color(1,1,1,1);
		tw.to = new Color(1,1,1,0.3f);
		tw.duration = 0.3f;
		
		ReleaseInput(2.0f);
		
		return ret;
	}
	
	/// <summary>
	/// Returns the groups that would clear. Each group is a flood-filled region of one type, cut
	/// down by _regconizeCombo to the jewels that lie in straight runs of three or more. A region
	/// kept here has at least three such jewels. Each cell is flood-filled once per call because
	/// checkNeighbor marks visited cells in the cloned CheckList.
	/// </summary>
	public List<List<GameObject>> CheckCombo()
	{
		bool[,] CheckList = null;
		if(_mCheckList == null)
		{
			_mCheckList = new bool[row,col];
			for(int i = 0; i < row; ++i){
				for(int j = 0; j < col; ++j){
					_mCheckList[i,j] = false;
				}
			}
		}
		
		// A fresh copy per call, so marks from an earlier check never carry over.
		CheckList = (bool[,])_mCheckList.Clone();
		
		List<List<GameObject>> ret = new List<List<GameObject>>();
		
		for (int i = 0; i < row * col; i++) {
			int r = i / col;
			int c = i % col;
			// Testing the GameObject as a bool also skips cells whose jewel has been destroyed.
			if (!grid [r, c] || CheckList [r, c]) {
				continue;
			}
			
			List<GameObject> ComboList = new List<GameObject>();
			checkNeighbor (grid [r, c].GetComponent<Jewel> ().m_jewelType, r, c, ref CheckList, ref ComboList);
			// Both counts must exceed 2. _regconizeCombo rewrites ComboList in place, so the list
			// added holds only jewels in runs.
			if (ComboList.Count > 2 && (_regconizeCombo (ref ComboList) > 2)) {
				ret.Add (ComboList);
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// For a Base group of four or more of a real element, it keeps the middle jewel of ComboList
	/// from being destroyed and makes it special. The count minus 3 is clamped to 1, so SPType is
	/// always cast from 1. If the first two jewels' PosIDs differ by col or more they lie in
	/// different r lines, and the format is Horizontal; otherwise it is Vertical.
	/// </summary>
	private void SetSpecialJewel(JewelBoard.ComboInfo info)
	{
		if(info.SPType != SpecialType.Base || info.m_type == Element.None)
			return;
		
		int listsize = info.m_JewelNum;
		listsize -= 3;
		if(listsize > 1)
			listsize = 1;
		
		if(listsize > 0)
		{
			int centeridx = info.ComboList.Count / 2;
			Jewel jw = info.ComboList[centeridx].GetComponent<Jewel>();
			jw.bDestroy = false;
			if(Mathf.Abs(info.ComboList[0].GetComponent<Jewel>().PosID-info.ComboList[1].GetComponent<Jewel>().PosID) / col > 0)
				jw.m_jewelSPFormat = Specialformat.Horizontal;
			else
				jw.m_jewelSPFormat = Specialformat.Vertical;
			jw.SPType = (SpecialType) listsize;
		}
	}

	/// <summary>
	/// Shuffles all PosIDs and walks them in that order, collecting up to num occupied and enabled
	/// jewels. Fewer are returned when the board has fewer eligible jewels.
	/// </summary>
	public List<Jewel> RandomPickJewel(int num)
	{
		int[] idlist = new int[col*row];
		for(int i = 0; i < col*row; ++i)
		{
			idlist[i] = i;
		}
		ShuffleArray(ref idlist);

		List<Jewel> swaplist = new List<Jewel>();
		for(int i = 0, j = 0; j < num && i < (col*row); ++i)
		{
			GameObject obj = GetGrid(idlist[i]);
			if(obj)
			{
				Jewel jw = obj.GetComponent<Jewel>();
				if(jw.Enable)
				{
					swaplist.Add(jw);
					++j;
				}
			}
		}
		return swaplist;
	}

	/// <summary>
	/// Fisher-Yates shuffle. Random.Range with int bounds excludes the maximum, so k is drawn from
	/// 0..n inclusive, which keeps every order equally likely.
	/// </summary>
	private void ShuffleArray(ref int[] list)
	{
		int n = list.Length;
		while (n > 1) 
		{
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			int temp = list[k];
			list[k] = list[n];
			list[n] = temp;
		}
	}

	/// <summary>
	/// Ends a run in the first pass. comboCount counts adjacencies, so 2 means three jewels. The
	/// run's PosIDs are list[i-comboCount]..list[i], and each is added once to result. The counter
	/// is reset either way, so a call with comboCount below 2 (also the i = -1 call at the start)
	/// only resets it.
	/// </summary>
	void _comboCol(ref int comboCount, ref Dictionary<int, GameObject> result, ref List<int> list, ref List<int> lstAll1, int i)
	{
		if(comboCount >= (3-1))
		{
			for(int k = 0; k <= comboCount; ++k)
			{
				int idx = list[i-k];
				if(false == result.ContainsKey(idx))
				{
					result.Add(idx, null);
				}
			}
		}
		comboCount = 0;
	}

	/// <summary>
	/// Second-pass version of _comboCol. The list holds transposed indices c*row + r, so each is
	/// mapped back with (idx % row) * col + idx / row. Example with row = 6, col = 5: transposed 14
	/// gives r 2, c 2, PosID 12.
	/// </summary>
	void _comboRow(ref int comboCount, ref Dictionary<int, GameObject> result, ref List<int> list, ref List<int> lstAll2, int i)
	{
		if(comboCount >= (3-1))
		{
			for(int k = 0; k <= comboCount; ++k)
			{
				int idx = list[i-k];
				int jdx = ((idx % row) * col) + (idx / row);
				if(false == result.ContainsKey(jdx))
				{
					result.Add(jdx, null);
				}
			}
		}
		comboCount = 0;
	}

	/// <summary>
	/// _regconizeCombo
	/// </summary>
	/// <returns>
	/// The number of jewels of the input argument that form lines of three or more.
	/// </returns>
	int _regconizeCombo(ref List<GameObject> ComboList)
	{
		// Keeps only jewels that form a straight run of three or more, then rewrites ComboList and
		// returns its size. The first pass sorts PosIDs and finds runs of consecutive IDs inside
		// one r line. The second pass sorts transposed indices, which are consecutive along one c
		// line. result collects PosIDs from both passes without duplicates. Example with col = 5,
		// row = 6 and jewels at PosIDs 5, 6, 7, 12: the first pass keeps 5, 6, 7. The second pass
		// sees 12 next to 7 only, a run of two, so 12 is dropped and 3 is returned.
		Dictionary<int, GameObject> result = new Dictionary<int, GameObject>();
		int comboCount = 0;
		List<int> listPosID = new List<int>();
		foreach(GameObject item in ComboList)
		{
			listPosID.Add(item.GetComponent<Jewel>().PosID);
		}
		listPosID.Sort();
		
		int curRowIdx = 0;
		int newRowIdx = 0;
		List<int> lstAll = null;
		List<int> lstAll2 = null;
		{
			for(int i = 0; i < listPosID.Count; ++i)
			{
				curRowIdx = listPosID[i] / col;
				// A jewel extends the run only if it is in the same r line as the previous one and
				// exactly one PosID after it; otherwise the previous run is closed at i-1.
				if( i > 0 && newRowIdx == curRowIdx && (listPosID[i] - listPosID[i-1] == 1) )
				{
					++comboCount;
				}
				else
				{
					_comboCol(ref comboCount, ref result, ref listPosID, ref lstAll, i-1);
				}
				
				// Closes the run at the last element or at the end of an r line. The next element
				// then meets a changed line and closes an empty run, which does nothing.
				if( i + 1 == listPosID.Count || (i + 1 < listPosID.Count && curRowIdx != listPosID[i+1] / col) )
				{
					_comboCol(ref comboCount, ref result, ref listPosID, ref lstAll, i);
				}
				newRowIdx = curRowIdx;
			}
		}
		
		listPosID.Clear();
		foreach(GameObject item in ComboList)
		{
			int posid = item.GetComponent<Jewel>().PosID;
			// Transposes PosID r*col + c to c*row + r, so jewels adjacent along c become
			// consecutive numbers inside one group of size row.
			listPosID.Add((posid % col) * row + (posid / col));
		}
		listPosID.Sort();
		
		comboCount = 0;
		curRowIdx = 0;
		newRowIdx = 0;
		{
			for(int i = 0; i < listPosID.Count; ++i)
			{
				curRowIdx = listPosID[i] / row;
				if( i > 0 && newRowIdx == curRowIdx && (listPosID[i] - listPosID[i-1] == 1) )
				{
					++comboCount;
				}
				else
				{
					_comboRow(ref comboCount, ref result, ref listPosID, ref lstAll2, i-1);
				}
				
				if( i + 1 == listPosID.Count || (i + 1 < listPosID.Count && curRowIdx != listPosID[i+1] / row) )
				{
					_comboRow(ref comboCount, ref result, ref listPosID, ref lstAll2, i);
				}
				newRowIdx = curRowIdx;
			}
		}
		
		// Only the keys of result are used; the stored values are all null.
		ComboList.Clear();
		foreach(var Key in result)
		{
			ComboList.Add(GetGrid(Key.Key));
		}
		
		return ComboList.Count;
	}
	
	/// <summary>
	/// Converts a PosID to its cell. No bounds check is done, so callers must pass 0..row*col-1.
	/// </summary>
	public GameObject GetGrid(int posid)
	{
		return grid [posid / col, posid % col];
	}
	
	private void ResetComboCountScale()
	{
		ComboCountSprite.GetComponent<UIScaleHandler>().restore();
		ComboCountNum.GetComponent<UIScaleHandler>().restore();
		ComboCountBonus.GetComponent<UIScaleHandler>().restore();
	}
	
	/// <summary>
	/// Advances the combo display by one step toward CurrentCombo, plays the matching combo sound,
	/// and when the number is above zero restarts the label animation and tweens. SearchEnegy calls
	/// it once per cleared group.
	/// </summary>
	void DisplayComboCount()
	{
		OnCombo = true;
		if(CurrentCombodisplayed < CurrentCombo)
			CurrentCombodisplayed++;
		// Play sound
		int combo_idx = CurrentCombodisplayed;
		if(combo_idx > (ComboSoundArray.Length-1))
			combo_idx = ComboSoundArray.Length-1;
		
		CGameAudioManager.PlaySound(ComboSoundArray[ combo_idx ]);

		// The sound has already played for index 0; only the label update is skipped when nothing
		// has been reached yet.
		if(CurrentCombodisplayed == 0)
		{
			OnCombo = false;
			return;
		}
		
		ComboCountNum.GetComponent<UILabel>().text = CurrentCombodisplayed.ToString();
		ComboCountBonus.GetComponent<UILabel>().text = string.Empty;
		if(CurrentCombodisplayed > 1)
		{
			// Each combo past the first adds 25%: displayed combo 3 shows "+50%".
			ComboCountBonus.GetComponent<UILabel>().text = "+" + ((CurrentCombodisplayed - 1) * 25).ToString() + "%";
		}
		
		
		GameObject comboCountSpite = ComboCountSprite;
		GameObject comboEffect = UnityEngine.Object.Instantiate(ComboSFX) as GameObject;
		comboEffect.transform.position = comboCountSpite.transform.parent.gameObject.transform.position;
		comboCountSpite.transform.parent.gameObject.GetComponent<Animation>().Stop();
		comboCountSpite.transform.parent.gameObject.GetComponent<Animation>().Play ("combo_ant");
		TweenColor tw = comboCountSpite.GetComponent<TweenColor>();
		if(tw != null)
		{
			GameObject.Destroy(tw);
		}
		tw = comboCountSpite.AddComponent<TweenColor>();
		tw.from = new Color(1f, 1f, 1f, 1f);
		tw.to = new Color(1f, 1f, 1f, 0.9f);
		tw.duration = ComboDisplaytime;
		
		comboCountSpite = ComboCountNum;
		tw = comboCountSpite.GetComponent<TweenColor>();
		if(tw != null)
		{
			GameObject.Destroy(tw);
		}
		tw = comboCountSpite.AddComponent<TweenColor>();
		tw.from = new Color(1f, 1f, 1f, 1f);
		tw.to = new Color(1f, 1f, 1f, 0.9f);
		tw.duration = ComboDisplaytime;
		
		comboCountSpite = ComboCountBonus;
		tw = comboCountSpite.GetComponent<TweenColor>();
		if(tw != null)
		{
			GameObject.Destroy(tw);
		}
		tw = comboCountSpite.AddComponent<TweenColor>();
		tw.from = new Color(1f, 1f, 1f, 1f);
		tw.to = new Color(1f, 1f, 1f, 0.9f);
		tw.duration = ComboDisplaytime;
	}
	
	/// <summary>
	/// After 0.3 s, shrinks GO to 70% of its scale at that moment over 0.5 s.
	/// </summary>
	IEnumerator DisplayComboCount_smaller(GameObject GO)
	{
		yield return new WaitForSeconds(0.3f);
		TweenScale ts = GO.GetComponent<TweenScale>();
		if(ts != null)
		{
			GameObject.Destroy(ts);
		}
		ts = GO.AddComponent<TweenScale>();
		ts.from = GO.transform.localScale;
		ts.to = GO.transform.localScale * 0.7f;
		ts.duration = 0.5f;
	}
	
	/// <summary>
	/// Sends one energy effect from a cleared jewel to Char. When the tween ends it calls
	/// OnEnegyCharged on Char, and the effect destroys itself 0.3 s later. Types without an effect
	/// in JewelsinSFX are ignored.
	/// </summary>
	void DisplayJewelEnegy(int jewNum, Vector3 position, GameObject Char, int type)
	{
		if(type >= JewelsinSFX.Length)
			return;
		GameObject obj = UnityEngine.Object.Instantiate(JewelsinSFX[type]) as GameObject;
		
		obj.transform.position = position + new Vector3(0, 0, -0.1f);
		
		TweenPosition tp = obj.AddComponent<TweenPosition>();
		tp.from = obj.transform.position;
		tp.to = Char.transform.position + new Vector3(0, -0.03f, -0.1f);
		tp.method = UITweener.Method.EaseIn;
		tp.duration = ElementChargeDuration;
		tp.eventReceiver = Char;
		tp.callWhenFinished = "OnEnegyCharged";
		obj.AddComponent<SelfDestroy>().timeToDestroy = ElementChargeDuration + 0.3f;
		
		if(EngeryAudioPlayer)
			EngeryAudioPlayer.PlayAudio("SP_EnergyCharge");
	}
	
	/// <summary>
	/// Shows the combo bonus on each head that has accumulated damage this turn. A bonus from the
	/// general's five-clear count is added to the damage, and that sum is passed with combo to
	/// ComboDamage. Heads beyond the controller array are logged, and any exception is logged per
	/// head so the rest still run.
	/// </summary>
	void AddComboEnegy(int combo)
	{
		int cidx = 0;
		foreach(General g in stageInfo.mineGenerals) {
			try{
			if(cidx >= 0 && cidx < gameChar2DHead.controllers.Length) {	
				if (gameChar2DHead.controllers[cidx].accumulateDamage != 0) {
					int damage = gameChar2DHead.controllers[cidx].accumulateDamage;
					int comboBonus = BattleCalculator.ComboDamage(damage, FiveLinkNum[cidx]);
					float dmg = BattleCalculator.ComboDamage(damage + comboBonus, combo);
					gameChar2DHead.controllers [cidx].ShowDamage ((int)dmg, ComboChargeDuration);
				}
			} else
			{
				Debug.LogError("IndexOutOfRange\ngameChar2DHead.controllers " + cidx + "/" + gameChar2DHead.controllers.Length);
			}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			cidx++;
		}
	}
	
	/// <summary>
	/// Shows a skill bonus on each head with accumulated damage: the damage times AtkFactor against
	/// the first enemy, minus the damage itself. Example: 100 with factor 1.5 shows 50. Index and
	/// exception handling match AddComboEnegy.
	/// </summary>
	public void AddGeneralEnegy()
	{
		int cidx = 0;
		foreach(GeneralEntity g in battleSystem.GeneralEntities) {
			try{
			if(cidx >= 0 && cidx < gameChar2DHead.controllers.Length) {	
				if (gameChar2DHead.controllers[cidx].accumulateDamage != 0)
				{
					Damage dmg = new Damage();
					dmg.damage = gameChar2DHead.controllers[cidx].accumulateDamage;
					dmg.element = g.general.Main_Elements;

					float atkFactor = BattleCalculator.AtkFactor(g, battleSystem.EnemyEntities[0], dmg);

					atkFactor = gameChar2DHead.controllers[cidx].accumulateDamage * atkFactor;
					int SkillBonus = (int)atkFactor - dmg.damage;

					gameChar2DHead.controllers[cidx].ShowDamage(SkillBonus, ComboChargeDuration);
				}
			}
				else
				{
					Debug.LogError("IndexOutOfRange\ngameChar2DHead.controllers " + cidx + "/" + gameChar2DHead.controllers.Length);
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			cidx++;
		}
	}
	
	/// <summary>
	/// Sends the jewel energy to the generals of the matching element and to the HP bar for heal jewels.
	/// </summary>
	/// <param name='position'>
	/// Position.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='jewNum'>
	/// Jew number.
	/// </param>
	/// <param name='fristtime'>
	/// Fristtime.
	/// </param>
	void SearchEnegy(Vector3 position, int type, int jewNum, bool fristtime)
	{
		// Sends energy from one cleared jewel to every general of the matching element. Type 0
		// jewels also go to the HP bar. When fristtime is set, which is true only for the first
		// jewel of a group, it adds the group's damage to each matching head, plays the item sound
		// for type 0, and advances the combo display.
		int cidx = 0;
		foreach(General g in stageInfo.mineGenerals) {
			if((int)g.Main_Elements == type)
			{
				
				DisplayJewelEnegy(jewNum, position, gameChar2DHead.controllers[cidx].gameObject, type);
				if (fristtime == true)
				{
					// Damage is based on the whole group size, and the five-clear bonus is added
					// on top.
					int dmg = BattleCalculator.Damage(g.attack, 0, jewNum, 0);
					dmg = BattleCalculator.FiveLinkDamage(dmg, FiveLinkNum[cidx]) + dmg;
					gameChar2DHead.controllers[cidx].ShowDamage(dmg, ElementChargeDuration);
				}
			}
			cidx++;
		}
		if(type == 0)
		{
			DisplayJewelEnegy(jewNum, position, hpBar.gameObject, 0);
			if (fristtime == true)
				CGameAudioManager.PlaySound("SP_GetItem");
			
		}
		if (fristtime == true)
			DisplayComboCount();
	}
	
	/// <summary>
	/// Places a combo label at the average position of combo's jewels, 0.5 nearer the camera,
	/// appends count to the label text and records it in _m_comboSpriteList. Averaging divides by
	/// combo.Count, so the list must not be empty.
	/// </summary>
	public GameObject DisplayCombo(List<GameObject> combo, int count)
	{
		CurrentCombo = count;
		Vector3 center = new Vector3(0,0,0);
		foreach(GameObject go in combo)
		{
			center += go.transform.position;
		}
		center /= combo.Count;
		center.z -=0.5f;
		
		GameObject tomb = NGUITools.AddChild(anchor, comboSprite);
		
		tomb.GetComponentInChildren<UILabel>().text += count;
		tomb.transform.position = center;
		tomb.transform.localScale = new Vector3(50,50,0);
		
		_m_comboSpriteList.Add(tomb);

		return tomb;
	}
	
	/// <summary>
	/// Copies each general's five-clear count to its head's PlusNumber.
	/// </summary>
	void CountSpecialPlus ()
	{
		int cidx = 0;
		foreach(General g in stageInfo.mineGenerals) {
			gameChar2DHead.controllers[cidx].PlusNumber = FiveLinkNum[cidx] ;
			cidx++;
		}
	}

	/// <summary>
	/// Chooses the larger clear effect and a lightning sound for groups of five or more; type must
	/// be a valid index into the chosen effect array.
	/// </summary>
	private void DeleteJewelDisplay(int type, Vector3 position, int jewNum)
	{
		if(jewNum >= 5)
		{
			GameObject obj = UnityEngine.Object.Instantiate(JewelDelSFX2[type]) as GameObject;
			obj.transform.position = position + new Vector3(0, 0, -0.1f);
			CGameAudioManager.PlaySound("SP_LightingSound");
		}
		else
		{
			GameObject obj = UnityEngine.Object.Instantiate(JewelDelSFX[type]) as GameObject;
			obj.transform.position = position + new Vector3(0, 0, -0.1f);
		}
	}
	/// <summary>
	/// Shakes every jewel still on the board; called when a group of five or more clears.
	/// </summary>
	void ShakeJewels()
	{
		for(int x = 0; x < row; ++x)
		{
			for(int y = 0; y < col; ++y)
			{
				if(grid[x,y])
				{
					grid[x,y].GetComponent<Jewel>().ShakeJewel();
				}
			}
		}
	}
	/// <summary>
	/// One cascade pass. It clears every group from CheckCombo one after another, with pauses so
	/// each fade plays, then moves survivors down and hands control to OnGridMoveFinished. Each
	/// group adds a ComboInfo to the turn's list, which FillBoard and the end-of-turn report read
	/// later.
	/// </summary>
	public IEnumerator CalculateComboAndMove()
	{
		_m_comboInOneTurn = 0;
		_m_comboSpriteList.Clear();
		List<List<GameObject>> comboList = CheckCombo ();
		foreach(List<GameObject> combo in comboList)
		{
			_m_comboInOneTurn++;
			// Running turn total, so combo numbers keep rising across cascade passes instead of
			// restarting at each refill.
			CurrentCombo = _m_comboCount + _m_comboInOneTurn;
			JewelBoard.ComboInfo cinfo = new JewelBoard.ComboInfo();
			for(int i = 0; i < combo.Count; ++i)
			{
				if(combo[i] != null)
				{
					// The group's element comes from its first non-null jewel; the cast assumes
					// jewel types line up with Element values.
					cinfo.m_type = (Element)(combo[i].GetComponent<Jewel>().m_jewelType);
					break;
				}
			}
			cinfo.m_JewelNum = combo.Count;
			
			foreach(GameObject item in combo)
			{
				if(item != null && item.GetComponent<Jewel>().SPType == SpecialType.Five)
				{
					cinfo.SPJewelNum++;
				}
			}
			_m_comboInfoList.Add(cinfo);
			
			int comboidx = 0;
			foreach(GameObject go in combo)
			{
				if(go == null) continue;
				int posid = go.GetComponent<Jewel>().PosID;
				// The cell is emptied at once so CheckMovingJewel can fill it, even though the
				// object stays visible until destroyed below.
				grid[posid / col,posid % col] = null;
				
				TweenColor tc = go.AddComponent<TweenColor>();
				tc.from = new Color(1f, 1f, 1f, 1f);
				tc.to = new Color(1f, 1f, 1f, 0.2f);
				tc.duration = 0.8f;
				
				TweenScale ts = go.AddComponent<TweenScale>();
				ts.from = new Vector3(1f, 1f, 1f);
				ts.to = new Vector3(0.4f, 0.4f, 0.4f);
				ts.duration = deletJewelSamll;
				ts.method = UITweener.Method.EaseIn;
				
				// The second scale tween starts after the first ends (delay deletJewelSamll) and
				// grows the jewel from 0.8 to 1.5.
				TweenScale ts2 = go.AddComponent<TweenScale>();
				ts2.from = new Vector3(0.8f, 0.8f, 0.8f);
				ts2.to = new Vector3(1.5f, 1.5f, 1.5f);
				
				ts2.delay = deletJewelSamll;
				ts2.duration = deletJewelBig;
				ts2.method = UITweener.Method.EaseIn;
			}
			// Lets the shrink and grow play before the jewels are removed.
			yield return new WaitForSeconds(deletJewelwait);
			
			int type = 0;
			bool frist = true;
			
			if(combo.Count >= 5)
				this.ShakeJewels();
			foreach(GameObject go in combo)
			{
				if (go != null)                 //double check combo count
				{
					Vector3 pos;
					pos = new Vector3();
					pos = go.transform.position;
					// FiveLink runs once per group of five or more, and only for the group's first
					// surviving jewel.
					if (combo.Count >= 5 && frist == true)
					{
						FiveLink (go.GetComponent<Jewel>().m_jewelType);
					}
					DeleteJewelDisplay(go.GetComponent<Jewel>().m_jewelType, pos, combo.Count);
					SearchEnegy(pos, go.GetComponent<Jewel>().m_jewelType, combo.Count, frist);
					frist = false;
					UnityEngine.Object.Destroy(go);
					++comboidx;
				}
			}
			yield return new WaitForSeconds(0.2f);
		}
		
		// Adds this pass's groups to the turn total; _m_comboInOneTurn keeps its value so
		// OnGridMoveFinished can tell whether to refill.
		_m_comboCount += _m_comboInOneTurn;
		
		_m_moveGridTotalCount = 0;
		_m_moveGridCurCount   = 0;
		List<GameObject> movingJewel = CheckMovingJewel ();
		foreach(GameObject GO in movingJewel)
		{
			int prev_idx = GO.GetComponent<Jewel>().PrevPosID;
			int idx = GO.GetComponent<Jewel>().PosID;
			// The fall starts from PrevPosID, which the jewel still holds from before
			// CheckMovingJewel changed its PosID.
			TweenPosition tp = GO.AddComponent<TweenPosition>();
			tp.from = anchor.transform.position + new Vector3 (prev_idx / col * gridInterval,
			       prev_idx % col * gridInterval * -1, 0);
			tp.to = anchor.transform.position + new Vector3 (idx / col * gridInterval,
			       idx % col * gridInterval * -1, 0);
			tp.method = UITweener.Method.EaseIn;
			
			// The distance in cells decides the time: 1 or 2 keep their value, and anything above
			// 2 becomes 1.5. With JewelMoveDuration 0.1 and col = 5, a two-cell fall takes 0.04 s.
			float move_duration = (idx - prev_idx);
			if (move_duration > 2.0f)
				move_duration = 1.5f;
			
			tp.duration = JewelMoveDuration*move_duration/col;
			tp.Play(true);
			tp.eventReceiver = GO;
			tp.callWhenFinished = "OnMoveFinished";
			TweenColor tc = GO.AddComponent<TweenColor>();
			tc.from = new Color(1f, 1f, 1f, 0f);
			tc.to = new Color(1f, 1f, 1f, 1f);
			// The fade-in lasts 0.1 s less than the move, but never less than 0.1 s.
			float time = tp.duration - 0.1f;
			if(time < 0.1f) time = 0.1f;
			tc.duration = time;
			
			_m_moveGridTotalCount++;
		}
		// Without moving jewels no finish callback would come, so OnGridMoveFinished is called
		// directly. With 0 expected moves, a pass that cleared groups goes straight to FillBoard,
		// and a pass that cleared none ends the turn.
		if (movingJewel.Count == 0) {	//finish the last jewel click 
			OnGridMoveFinished();
			CurrentCombo =0;
		}
	}
	
	/// <summary>
	/// Credits a five-clear of element type to each general of that element, up to MaxNum per
	/// general, and then updates the heads.
	/// </summary>
	private void FiveLink(int type)
	{
		int cidx = 0;
		foreach(General g in stageInfo.mineGenerals) {
			if ((int)g.Main_Elements == type && FiveLinkNum[cidx]<MaxNum)
				FiveLinkNum[cidx] = FiveLinkNum[cidx] + 1;
			cidx++;
		}
		CountSpecialPlus();
	}
	
	/// <summary>
	/// Starts resolving a move: it notifies the listener, disables dragging, resets the turn's
	/// combo totals and list, and starts the first cascade pass. StartCoroutine runs the pass up to
	/// its first yield before returning, so CurrentCombodisplayed is reset only after that part,
	/// which does not read it.
	/// </summary>
	public void OnPlayerDone ()
	{
		if(cbDelegate != null)
		{
			cbDelegate.OnJewelMoveStart();
		}
		JewelDragible(false);
		_m_comboCount = 0;
		_m_comboInfoList.Clear();
		_m_comboInfoList_checkedIndex = 0;
		StartCoroutine (CalculateComboAndMove());
		CurrentCombodisplayed = 0;
	}
	
	/// <summary>
	/// Counts one finished fall. If this pass cleared groups, the board refills once every fall has
	/// reported. If it cleared none, the turn ends: results go to the listener, combo energy is
	/// shown, input is blocked, skill locks count down, and the head damage is cleared.
	/// </summary>
	public void OnGridMoveFinished()
	{
		_m_moveGridCurCount++;
		int tcidx = 0;
		int jcidx = 0;
		if(_m_comboInOneTurn != 0)
		{
			if(_m_moveGridCurCount >= _m_moveGridTotalCount)
			{
				FillBoard(false);
			}
		} else
		{
			if(cbDelegate != null)
			{
				cbDelegate.JewelPerformed(_m_comboInfoList, FiveLinkNum);
				cbDelegate.OnJewelMoveFinished();
				
				// The list holds every group of the turn, so three groups pass 2, and a turn
				// without groups passes -1.
				AddComboEnegy(_m_comboInfoList.Count - 1);
				
				BlockInput();
				if (OnCombo == true)
				{
					foreach(General g in stageInfo.mineGenerals) {
						gameChar2DHead.controllers[tcidx].OnRoundPass();
						tcidx++;
					}
				}
				// check monster skill lock
				foreach(General g in stageInfo.mineGenerals) {
					if (g.SkillLocked==true)
					{
						// Each finished turn lowers the lock by one round and updates the head; at
						// zero the lock is lifted.
						g.SkillLockedRound = g.SkillLockedRound - 1;
						gameChar2DHead.controllers[jcidx].LockHead(true, g.SkillLockedRound);
						if (g.SkillLockedRound == 0)
						{
							g.SkillLocked = false;
							gameChar2DHead.controllers[jcidx].LockHead(false, 0);
						}
					}
					jcidx++;
				}
				if (ClearComboSprite)
				{
				ClearHeadDamageBoard();
				}
			}
		}
	}
	/// <summary>
	/// Lifts every general's skill lock at once, without waiting for the rounds to run out.
	/// </summary>
	public void CleanSkillLock()
	{
		int jcidx = 0;
		foreach(General g in stageInfo.mineGenerals) {
			if (g.SkillLocked==true)
			{
				g.SkillLocked = false;
				gameChar2DHead.controllers[jcidx].LockHead(false, 0);
			}
			jcidx++;
		}
	}

	/// <summary>
	/// Fades the combo labels out over 2 s if a combo was shown, then hides each head's damage with
	/// a staggered delay. The delay grows by 0.5 s after each head that has damage, up to
	/// thisroundAttacker steps. Example: damage on heads 0 and 2 gives delays 1.0, 1.5, 1.5, 2.0
	/// for heads 0-3.
	/// </summary>
	public void ClearHeadDamageBoard()
	{

		if(OnCombo)
		{	
			GameObject comboCountSpite = ComboCountSprite;
			TweenColor tw = comboCountSpite.GetComponent<TweenColor>();
			GameObject.Destroy(tw);
			tw = comboCountSpite.AddComponent<TweenColor>();
			tw.from = new Color(1f, 1f, 1f, 1f);
			tw.to = new Color(1f, 1f, 1f, 0f);
			tw.duration = 2f;
			
			GameObject comboCountBonus = ComboCountBonus;
			TweenColor tw2 = comboCountBonus.GetComponent<TweenColor>();
			GameObject.Destroy(tw2);
			tw2 = comboCountBonus.AddComponent<TweenColor>();
			tw2.from = new Color(1f, 1f, 1f, 1f);
			tw2.to = new Color(1f, 1f, 1f, 0f);
			tw2.duration = 2f;
			
			GameObject comboCountNum = ComboCountNum;
			TweenColor tw3= comboCountNum.GetComponent<TweenColor>();
			GameObject.Destroy(tw3);
			tw3 = comboCountNum.AddComponent<TweenColor>();
			tw3.from = new Color(1f, 1f, 1f, 1f);
			tw3.to = new Color(1f, 1f, 1f, 0f);
			tw3.duration = 2f;
			
			OnCombo = false;	
		}
		float counter = 0f;
		foreach(CharHeadController c in gameChar2DHead.controllers) {
			c.HideDamage(1.0f + counter * 0.5f);
			if (c.accumulateDamage != 0 && counter < thisroundAttacker) counter++;
		}
	}
	
	public void ClearHeadFire()
	{
	}
	
	/// <summary>
	/// Counts one finished refill drop; after the last, a new cascade pass checks whether the
	/// refill made new groups.
	/// </summary>
	public void OnGridFillMoveFinished()
	{
		_m_moveGridCurCount++;
		if(_m_moveGridCurCount >= _m_moveGridTotalCount)
		{
			StartCoroutine(CalculateComboAndMove());
		}
	}
	
	
	/// <summary>
	/// On its first call with stage data, adds a JewelSpecialCreator set up with the generals' main
	/// elements. Every call then lets the creator analyse the current grid before new jewels are
	/// chosen. CreatJewelElement and _generateJewel need that component.
	/// </summary>
	private void SpecialMove()
	{
		if(stageInfo != null && !ActiveSpecialJewel)
		{
			int idx = 0;
			List<Element> elements = new List<Element>();
			foreach(General g in stageInfo.mineGenerals) {
				elements.Capacity = 5;
				elements.Add (g.Main_Elements);
				idx++;
			}
			this.gameObject.AddComponent<JewelSpecialCreator>().SetupElement(elements);
			ActiveSpecialJewel = true;
		}
		JewelSpecialCreator sp = this.gameObject.GetComponent<JewelSpecialCreator>();
		if (grid != null)
		sp.AnalysisBoard (grid);
	}
	
	/// <summary>
	/// Creates a jewel in every empty cell, drops it in with a tween and counts it for
	/// OnGridFillMoveFinished. It then turns one new jewel into a Five special for each group of
	/// five or more recorded since the last refill. The counters are reset first, so finish
	/// callbacks from this refill are counted against the new total.
	/// </summary>
	public void FillBoard(bool avoidCombo)
	{
		_m_moveGridCurCount = 0;
		_m_moveGridTotalCount = 0;
		_m_comboInOneTurn = 0;
		
		var lstNewJewel = new List<GameObject>();
		
		SpecialMove();
		
		for(int i=0; i<row; i++) {
			for(int j=0; j<col; j++) {
				if(grid[i,j] == null) {
					GameObject go = _generateJewel(i, j,avoidCombo);
					int posID = go.GetComponent<Jewel>().PosID;
					TweenPosition tp = go.AddComponent<TweenPosition>();
					// Each new jewel starts four cells up (c - 4) in the same r line and falls to
					// its cell.
					tp.from = anchor.transform.position + 
					new Vector3(	posID / col * gridInterval,
					            (posID % col - 4) * gridInterval * -1, 0);
					tp.to = anchor.transform.position + 
					new Vector3(	posID / col * gridInterval,
					            (posID % col) * gridInterval * -1, 0);
					tp.method = UITweener.Method.EaseIn;
					tp.duration = JewelMoveDuration*(3.0f/col);
					tp.Play(true);
					tp.eventReceiver = go;
					tp.callWhenFinished = "OnFillMoveFinished";
					
					_m_moveGridTotalCount ++;
					
					TweenColor tc = go.AddComponent<TweenColor>();
					tc.from = new Color(1f, 1f, 1f, 0f);
					tc.to = new Color(1f, 1f, 1f, 1f);
					float time = tp.duration - 0.1f;
					if(time < 0.1f) time = 0.1f;
					tc.duration = time;
					
					lstNewJewel.Add(go);
				}
			}
		}
		
		// Shuffling makes the cells that receive Five specials random.
		ShuffleArray(ref lstNewJewel);
		if(EnableSpecialJewelGenerate)
		{
			int jewelidx = 0;
			// _m_comboInfoList_checkedIndex persists between refills of one turn, so each recorded
			// group earns at most one special. OnPlayerDone resets it.
			while(_m_comboInfoList_checkedIndex < _m_comboInfoList.Count)
			{
				if(_m_comboInfoList[_m_comboInfoList_checkedIndex].m_JewelNum >= 5)
				{
					Jewel jw = lstNewJewel[jewelidx].GetComponent<Jewel>();
					jw.m_jewelType = (int)(_m_comboInfoList[_m_comboInfoList_checkedIndex].m_type);
					jw.SPType = SpecialType.Five;
					++jewelidx;
				}
				++_m_comboInfoList_checkedIndex;
			}
		}
	}
	
	void ShuffleArray(ref List<GameObject> list)
	{
		int n = list.Count;
		while (n > 1) 
		{
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			GameObject temp = list[k];
			list[k] = list[n];
			list[n] = temp;
		}
	}

	/// <summary>
	/// Collects every cell of one line through the jewel. When bHorizon is true, this is every r at
	/// the jewel's c; otherwise it is every c at the jewel's r. Empty cells are included as nulls.
	/// </summary>
	private List<GameObject> _GenerateLineCombo(Jewel jewel, bool bHorizon)
	{
		List<GameObject> comboList = new List<GameObject>();
		if(bHorizon)
		{
			int idx = jewel.PosID % col;
			for(int i = 0; i < row; ++i)
			{
				comboList.Add(grid[i, idx]);
			}
		}
		else
		{
			int idy = jewel.PosID / col;
			for(int i = 0; i < col; ++i)
			{
				comboList.Add(grid[idy, i]);
			}
		}
		return comboList;
	}

	/// <summary>
	/// Collects the cells in a range x range square around the jewel, clipped to the board. Offsets
	/// run from range/2 + 1 - range to range/2: range 3 gives -1..1, and range 4 gives -1..2.
	/// </summary>
	private List<GameObject> _GenerateSquareCombo(Jewel jewel, int range)
	{
		List<GameObject> comboList = new List<GameObject>();
		int idy = jewel.PosID / col;
		int idx = jewel.PosID % col;
		for(int i = (range / 2) + 1 - range; i <= (range / 2); ++i )
		{
			for(int j = (range / 2) + 1 - range; j <= (range / 2); ++j )
			{
				if(idy + i >= 0 && idy + i < row && idx + j >= 0 && idx + j < col)
				{
					comboList.Add(grid[idy + i, idx + j]);
				}
			}
		}
		return comboList;
	}

	/// <summary>
	/// Record of one cleared group. CalculateComboAndMove fills m_type, m_JewelNum and SPJewelNum,
	/// and FillBoard reads m_JewelNum and m_type to place Five specials. The list is handed to the
	/// listener through JewelPerformed.
	/// </summary>
	public class ComboInfo
	{
		public Element m_type = Element.None;
		public int m_JewelNum = 0;
		public List<GameObject> ComboList = new List<GameObject>();
		public GameObject comboSprite = null;
		public Vector3 sfxCenter = Vector3.zero;
		public Jewel ActiveJewel = null;
		public int SPJewelNum = 0;
		public SpecialType SPType = SpecialType.Base;
		public Specialformat SPFormat = Specialformat.Classic;
	}
	
	/// <summary>
	/// Pairs two jewels taking part in one swap.
	/// </summary>
	public class SpecialSwapMove
	{
		public Jewel j1;
		public Jewel j2;
		
		public SpecialSwapMove(Jewel J1,Jewel J2)
		{
			j1 = J1;
			j2 = J2;
		}
	}
	
	/// <summary>
	/// Plays the swap clips on both jewels, chosen by where posid2 lies from posid1: PosID -1 (up
	/// the screen) or +1 (down), and r +1 (right) or -1 (left). It also delays the first jewel's
	/// swap finish by the Jewel_SwapUp clip length. It returns early when the target has no fade
	/// object or its animation has no clips.
	/// </summary>
	private void SwapAnimation(int posid1, int posid2)
	{
		GameObject GO = GetGrid(posid2).GetComponent<Jewel>().fade;
		if (null == GO) {
			return;
		}
		UnityEngine.Animation anim = GO.GetComponentInChildren<UnityEngine.Animation> ();
		if (anim.GetClipCount() == 0) {
			return;
		}
		float d = anim.GetClip("Jewel_SwapUp").length;
		Jewel jw = GetGrid(posid1).GetComponent<Jewel>();
		jw.suspendSwapFinish(d);
		if(posid2 == posid1 - 1)
		{
			jw.SwapAnim.Play("Jewel_SwapUp");
			anim.Play("Jewel_SwapDown");
		} else if(posid2 == posid1 + 1)
		{
			jw.SwapAnim.Play("Jewel_SwapDown");
			anim.Play("Jewel_SwapUp");
		} else if(posid2 / col == posid1 / col + 1)
		{
			jw.SwapAnim.Play("Jewel_SwapRight");
			anim.Play("Jewel_SwapLeft");
		} else if(posid2 / col == posid1 / col - 1)
		{
			jw.SwapAnim.Play("Jewel_SwapLeft");
			anim.Play("Jewel_SwapRight");
		} else
		{
			Debug.Log("error");
		}
	}
	
	/// <summary>
	/// Moves the jewel at posid2 to posid1 along a straight line, shifting each jewel in between
	/// one cell back toward posid2. Example with col = 5, posid1 9 and posid2 6: the swaps are
	/// (7,6), (8,7), (9,8), so the jewel from 6 ends at 9 and those from 7-9 end at 6-8. Positions
	/// not in line with each other get one direct swap.
	/// </summary>
	public void SwapGridFull(int posid1, int posid2)
	{
		// if it is current position, do nothing
		int rowIdx1 = posid1 / col;
		int colIdx1 = posid1 % col;
		int rowIdx2 = posid2 / col;
		int colIdx2 = posid2 % col;

		if(rowIdx1 - rowIdx2 == 0)
		{
			if(colIdx1 - colIdx2 > 0)
			{
				for(int i = colIdx2, lastIdx = (rowIdx2 * col) + colIdx2; i <= colIdx1; ++i)
				{
					int curIdx = rowIdx2 * col + i;
					if(curIdx != lastIdx)
					{
						SwapGrid(curIdx, lastIdx);
					}
					lastIdx = curIdx;
				}
			}
			else if(colIdx2 - colIdx1 > 0)
			{
				for(int i = colIdx2, lastIdx = (rowIdx2 * col) + colIdx2; i >= colIdx1; --i)
				{
					int curIdx = rowIdx2 * col + i;
					if(curIdx != lastIdx)
					{
						SwapGrid(curIdx, lastIdx);
					}
					lastIdx = curIdx;
				}
			}
		}
		else if(colIdx1 - colIdx2 == 0)
		{
			if(rowIdx1 - rowIdx2 > 0)
			{
				for(int i = rowIdx2, lastIdx = (rowIdx2 * col) + colIdx2; i <= rowIdx1; ++i)
				{
					int curIdx = i * col + colIdx2;
					if(curIdx != lastIdx)
					{
						SwapGrid(curIdx, lastIdx);
					}
					lastIdx = curIdx;
				}
			}
			else if(rowIdx2 - rowIdx1 > 0)
			{
				for(int i = rowIdx2, lastIdx = (rowIdx2 * col) + colIdx2; i >= rowIdx1; --i)
				{
					int curIdx = i * col + colIdx2;
					if(curIdx != lastIdx)
					{
						SwapGrid(curIdx, lastIdx);
					}
					lastIdx = curIdx;
				}
			}
		}
		else
		{
			SwapGrid(posid1, posid2);
		}
	}
	
	/// <summary>
	/// Swaps two cells in grid and their PosIDs, and plays the move sound. The animation is started
	/// first and reads both cells through GetGrid. When either cell is empty, nothing is swapped.
	/// </summary>
	public void SwapGrid(int posid1, int posid2)
	{
		SwapAnimation(posid1, posid2);
		int rowIdx1 = posid1 / col;
		int colIdx1 = posid1 % col;
		int rowIdx2 = posid2 / col;
		int colIdx2 = posid2 % col;
		
		if (	grid[rowIdx1, colIdx1] == null
		     || grid[rowIdx2, colIdx2] == null)
			return;
		grid[rowIdx1, colIdx1].GetComponent<Jewel>().PosID = rowIdx2 * col + colIdx2;
		grid[rowIdx2, colIdx2].GetComponent<Jewel>().PosID = rowIdx1 * col + colIdx1;
		
		GameObject temp = grid[rowIdx1, colIdx1];
		grid[rowIdx1, colIdx1] = grid[rowIdx2, colIdx2];
		grid[rowIdx2, colIdx2] = temp;

		Jewel jw1 = grid[rowIdx1, colIdx1].GetComponent<Jewel>();
		Jewel jw2 = grid[rowIdx2, colIdx2].GetComponent<Jewel>();

		CGameAudioManager.PlaySound("SP_JewelMoveSound");
	}
	
	/// <summary>
	/// Puts the jewel at the spot its PosID maps to: r * gridInterval along x and c * gridInterval
	/// downward from anchor.
	/// </summary>
	public void MoveToPosID(Jewel jw)
	{
		jw.gameObject.transform.localPosition = anchor.transform.position + new Vector3 (
			jw.PosID / col * gridInterval,
			jw.PosID % col * gridInterval * -1, 0);
	}
	
	/// <summary>
	/// Tweens the jewel to its PosID spot over time and calls OnSwapFinished on the jewel when
	/// done. Any earlier position tween is removed first so the two do not fight.
	/// </summary>
	public void MoveToPosID(Jewel jw, float time)
	{
		if(jw.GetComponent<TweenPosition>() != null)
		{
			GameObject.Destroy(jw.GetComponent<TweenPosition>());
		}
		TweenPosition tp = jw.gameObject.AddComponent<TweenPosition>();
		tp.from = jw.gameObject.transform.localPosition;
		tp.to = anchor.transform.position + new Vector3  (
			jw.PosID / col * gridInterval,
			jw.PosID % col * gridInterval * -1, 0);
		tp.duration = time;
		tp.method = UITweener.Method.EaseInOut;
		tp.Play(true);
		tp.eventReceiver = jw.gameObject;
		tp.callWhenFinished = "OnSwapFinished";
	}
	
	/// <summary>
	/// Same as MoveToPosID(jw, time) but toward an arbitrary position.
	/// </summary>
	public void MoveToPos(GameObject GO, Vector3 pos, float time)
	{
		if(GO.GetComponent<TweenPosition>() != null)
		{
			GameObject.Destroy(GO.GetComponent<TweenPosition>());
		}
		TweenPosition tp = GO.gameObject.AddComponent<TweenPosition>();
		tp.from = GO.gameObject.transform.localPosition;
		tp.to = pos;
		tp.duration = time;
		tp.method = UITweener.Method.EaseInOut;
		tp.Play(true);
		tp.eventReceiver = GO.gameObject;
		tp.callWhenFinished = "OnSwapFinished";
	}
	
	/// <summary>
	/// Snaps the jewel in posid to its spot, scaling gridInterval by 2 / manualHeight to world
	/// units. With manualHeight 960 this equals GridInterval().
	/// </summary>
	public void SetGridPos(int posid)
	{
		int rowIdx = posid / col;
		int colIdx = posid % col;
		// To fit gridInterval with screen
		float downScale = 2.0f / (m_uiRoot.manualHeight) * gridInterval;
		
		if(grid[rowIdx, colIdx] != null)
		{
			grid[rowIdx,colIdx].transform.position = anchor.transform.position + new Vector3
				(rowIdx * downScale,
				 colIdx * downScale * -1, 0);
		}
	}
	
	/// <summary>
	/// Maps a swipe to the neighbouring jewel, or returns null. The larger axis wins and must
	/// exceed 80. Positive x picks r + 1, negative x picks r - 1, positive y picks c - 1, and
	/// negative y picks c + 1, because c grows downward. The checks on posid % col keep a step
	/// along c from wrapping into the next r line.
	/// </summary>
	GameObject CheckDirect(Vector2 dir, int posid)
	{
		float minimum = 80;
		if(Mathf.Abs(dir.x)>Mathf.Abs(dir.y))
		{
			if(dir.x>minimum)
			{
				posid+=col;
				if(posid/col<row)
				{
					return GetGrid(posid);
				}
			}
			else if(dir.x <-minimum)
			{
				posid-=col;
				if(posid >=0)
				{
					return GetGrid(posid);
				}
			}
		}
		else
		{
			if(dir.y>minimum)
			{
				int col0 = posid%col;
				posid--;
				if(posid%col<col0 && posid>=0)
				{
					return GetGrid(posid);
				}
			}
			else if(dir.y<-minimum)
			{
				int col0 = posid%col;
				posid++;
				if(posid%col>col0)
				{
					return GetGrid(posid);
				}
			}
		}
		return null;
	}
	
	void OnGUI()
	{
	}
	
	/// <summary>
	/// True only for cells next to each other in one line: PosIDs one apart in the same r, or r one
	/// apart in the same c.
	/// </summary>
	bool NeighborCheck(Jewel j1, Jewel j2)
	{
		if(j1.PosID/col == j2.PosID/col) // same row
		{
			if(j1.PosID == j2.PosID+1 || j1.PosID == j2.PosID-1)
			{
				return true;
			}
			else
				return false;
		}
		else if(j1.PosID % col == j2.PosID % col) // same column
		{
			if(j1.PosID/col == j2.PosID/col+1 || j1.PosID/col == j2.PosID/col-1)
			{
				return true;
			}
			else
				return false;
		}
		return false;
	}
	
	/// <summary>
	/// Finished and expected fall or drop tweens of the current pass; OnGridMoveFinished and
	/// OnGridFillMoveFinished compare them.
	/// </summary>
	private int _m_moveGridTotalCount = 0;
	private int _m_moveGridCurCount   = 0;
	/// <summary>
	/// Groups cleared by the current pass; nonzero means refill, zero means the turn is over.
	/// </summary>
	private int _m_comboInOneTurn = 0;
	private int _m_comboCount     = 0;
	/// <summary>
	/// How many entries of _m_comboInfoList FillBoard has already checked for Five specials this
	/// turn.
	/// </summary>
	private int _m_comboInfoList_checkedIndex = 0;
	private List<ComboInfo> _m_comboInfoList = new List<ComboInfo>();
	private List<GameObject> _m_comboSpriteList = new List<GameObject>();
	private bool m_bSkipUpdate = false;
	public void EnableUpdate(bool able)
	{
		m_bSkipUpdate = !able;
	}
	
	/// <summary>
	/// Finds the jewel under the dragged one by rounding its local position to the nearest cell.
	/// colIdx comes from x and is the first grid index; rowIdx comes from y and is the second.
	/// Example: gridInterval 106, x - xOff = 160 gives (160 + 53) / 106 = 2.0, so index 2. A target
	/// in another first-index line more than one step away along the second index is rejected, and
	/// so is a PosID outside the board.
	/// </summary>
	public Jewel GetSwapJewel()
	{
		if(Jewel.CurrentMovingJewel != null)
		{
			Vector3 dragField = Jewel.CurrentMovingJewel.gameObject.transform.localPosition;
			{
				int colIdx = (int)(((dragField.x - DragibleJewel.xOff) + (0.5f*gridInterval)) / gridInterval);
				int rowIdx = (int)((-dragField.y + DragibleJewel.yOff + (0.5f*gridInterval)) / gridInterval);
				int nposID = (colIdx * col) + rowIdx;
				
				int checkRow = Jewel.CurrentMovingJewel.PosID / col;
				if(nposID / col != checkRow && Mathf.Abs(nposID % col - (Jewel.CurrentMovingJewel.PosID % col)) > 1)
				{
					return null;
				}

				{
					if(nposID < row * col && nposID >= 0)
					{
						GameObject target = GetGrid(nposID);
						return target.GetComponent<Jewel>();
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// While a jewel is dragged, each frame swaps it with whatever other jewel lies under it, so
	/// dragging pushes jewels aside cell by cell.
	/// </summary>
	void Update()
	{
		if(Jewel.CurrentMovingJewel != null)
		{
			{
				Jewel targetOne = GetSwapJewel ();
				
				if (
					targetOne != null &&
					targetOne != Jewel.CurrentMovingJewel) {
					targetOne.Swap (Jewel.CurrentMovingJewel);
				}
			}
		}
	}

	/// <summary>
	/// Neighbour lookup by direction code: 0 is r + 1, 1 is c + 1, 2 is r - 1, and 3 is c - 1. It
	/// returns null off the board or for an empty cell, and wrapping along c is prevented as in
	/// CheckDirect.
	/// </summary>
	Jewel GetGridBy(int dir, int posid)
	{
		switch(dir)
		{
		case 0:
			posid+=col;
			if(posid/col<row)
			{
				return GetGrid(posid)==null ? null : GetGrid(posid).GetComponent<Jewel> ();
			}
			break;
		case 1:
			int col0 = posid%col;
			posid++;
			if(posid%col>col0)
			{
				return GetGrid(posid)==null ? null : GetGrid(posid).GetComponent<Jewel> ();
			}
			break;
		case 2:
			posid-=col;
			if(posid >=0)
			{
				return GetGrid(posid)==null ? null : GetGrid(posid).GetComponent<Jewel> ();
			}
			break;
		case 3:
			int col1 = posid%col;
			posid--;
			if(posid%col < col1 && posid>=0)
			{
				return GetGrid (posid)==null ? null : GetGrid (posid).GetComponent<Jewel> ();
			}
			break;
		default:
			break;
		}

		return null;
	}

	/// <summary>
	/// True when the next two jewels in direction dir both share jwl's type, meaning jwl starts a
	/// run of three that way.
	/// </summary>
	bool checkComboByDir(int dir, Jewel jwl)
	{
		Jewel targetOne = GetGridBy(dir, jwl.PosID);
		for(int i = 0; i < 2; ++i)
		{
			if(targetOne == null)
				return false;
			if(targetOne.m_jewelType != jwl.m_jewelType)
				return false;

			targetOne = GetGridBy(dir, targetOne.PosID);
		}
		return true;
	}

	/// <summary>
	/// Returns both audio players to CGameAudioManager when the board goes away.
	/// </summary>
	void OnDestroy()
	{
		CGameAudioManager.RemoveAudioPlayer(ComboAudioPlayer);
		CGameAudioManager.RemoveAudioPlayer(EngeryAudioPlayer);
		MRelease.ClearAllObjectPoint (this);
	}
	
	private enum SelectionStatus
	{
		None,
		First
	}
	private enum TouchStatus
	{
		None,
		clicked
	}
	private GameObject prevGO = null;
	private GameObject prevGO2 = null;
	private GameObject CurrentSelect = null;
	private SelectionStatus SelectState = SelectionStatus.None;
	private TouchStatus InputState = TouchStatus.None;
	private Vector2 prevpos = Vector2.zero;
	
	int WaitCount = 0;
	int WaitCountTotal = 10;
	int clickWaitCount = 0;
	int clickWaitCountTotal = 5;

	public bool JewelSwapped = false;
	/// <summary>
	/// Started by name so that StopCoroutine("_CountDownTime") in StopCountDown can stop it; Unity
	/// stops by name only coroutines started by name.
	/// </summary>
	public void StartCountDown()
	{
		StartCoroutine ("_CountDownTime");
	}
	/// <summary>
	/// Stops the countdown and swaps the time bar back for the HP display.
	/// </summary>
	public void StopCountDown()
	{
		StopCoroutine("_CountDownTime");
		HpNumber.SetActiveRecursively(true);
		hpBar.gameObject.SetActiveRecursively(true);
		TimeCountBar.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Hides the HP display, shows the time bar, and drains the bar from full to empty over
	/// JewelTimeCount seconds. When time runs out, the dragged jewel is released as if the player
	/// let go.
	/// </summary>
	public IEnumerator _CountDownTime()
	{
		
		HpNumber.SetActiveRecursively(false);
		hpBar.gameObject.SetActiveRecursively(false);
		TimeCountBar.SetActiveRecursively(true);
		
		_m_currentTime = JewelTimeCount;
		while(_m_currentTime > 0)
		{
			_m_currentTime -= Time.deltaTime;
			if(TimeCountBar != null)
				TimeCountBar.GetComponent<UISlider>().sliderValue = _m_currentTime / JewelTimeCount;
			yield return null;
		}
		if(Jewel.CurrentMovingJewel != null)
		{
			Jewel.CurrentMovingJewel.gameObject.GetComponent<DragibleJewel>().OnPress(false);
			Jewel.CurrentMovingJewel.gameObject.GetComponent<Jewel>().JewelOnRealse();
		}
	}
	/// <summary>
	/// Tutorial demo: records cells 26, 21, 16 and 11, presses the jewel in 26 and tweens it to
	/// 11's position in 2 s, with combo calculation off. TeachingMovingBackAnimation then puts the
	/// recorded jewels back at 2.1 s, just after the release.
	/// </summary>
	public void TeachingMovingAnimation(GameObject pointer)
	{
		EnableCalculateCombo = false;
		GameObject GO1 = GetGrid(26);
		pointer.transform.parent = GO1.transform;
		pointer.transform.localPosition = new Vector3(0,-15,0);
		GameObject GO2 = GetGrid(11);
		GO1.GetComponent<Jewel>().JewelOnClick();
		int[] checkIDs ={26,21,16,11};
		tempJewelList.Clear();
		foreach(int ii in checkIDs)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(ii));
			tempJewelList.Add(jwrd);
		}
		TweenPosition tp = GO1.GetComponent<TweenPosition>();
		if(tp != null)
		{
			GameObject.Destroy(tp);
		}
		tp = GO1.AddComponent<TweenPosition>();
		tp.from = GO1.transform.localPosition;
		tp.to = GO2.transform.localPosition;
		tp.duration = 2.0f;
		tp.method = UITweener.Method.Linear;
		tp.Play(true);
		tp.eventReceiver = GO1;
		tp.callWhenFinished = "JewelOnRealse";
		Invoke("TeachingMovingBackAnimation",2.1f);
	}
	/// <summary>
	/// Turns combo calculation back on and undoes the demo move from the records.
	/// </summary>
	public void TeachingMovingBackAnimation()
	{
		EnableCalculateCombo = true;
		RestoreTempJewels();
	}

	/// <summary>
	/// Snapshots taken by the tutorial steps; RestoreTempJewels and CheckCalculateComboCase read
	/// them by index, so the order of each step's cell list matters.
	/// </summary>
	private List<JewelRecord> tempJewelList = new List<JewelRecord>();
	/// <summary>
	/// Disables every jewel except the listed cells. Disabled jewels stop checkNeighbor's fill and
	/// are skipped by RandomPickJewel, so only the listed cells can form groups.
	/// </summary>
	void SetupTeachingBoard(int[] Jids)
	{
		for(int i = 0; i < row; ++i)
		{
			for(int j = 0; j < col; ++j)
			{
				if(grid[i,j] != null)
				{
					grid[i,j].GetComponent<Jewel>().Enable = false;
				}
			}
		}
		foreach(int idd in Jids)
		{
			GetGrid(idd).GetComponent<Jewel>().Enable = true;
		}
	}

	/// <summary>
	/// Keeps the board blocked for duration while TechingBlock makes ReleaseInput ignore other
	/// calls. It then re-enables all jewels, releases input, and leaves cell 26 undraggable.
	/// </summary>
	IEnumerator BlockForTime(float duration)
	{
		TechingBlock = true;
		BlockInput();
		yield return new WaitForSeconds(duration);
		TechingBlock = false;
		ResetTeachingBoard ();
		ReleaseInput();
		GetGrid(26).GetComponent<DragibleJewel>().enabled = false;
	}

	/// <summary>
	/// Delayed form of ResetTeachingBoard.
	/// </summary>
	IEnumerator _ResetTeachingBoard(float duration)
	{
		yield return new WaitForSeconds(duration);
		ResetTeachingBoard ();
	}

	/// <summary>
	/// Re-enables every jewel so checkNeighbor and RandomPickJewel see the whole board again.
	/// </summary>
	void ResetTeachingBoard()
	{
		for(int i = 0; i < row; ++i)
		{
			for(int j = 0; j < col; ++j)
			{
				if(grid[i,j] != null)
				{
					grid[i,j].GetComponent<Jewel>().Enable = true;
				}
			}
		}
	}
	/// <summary>
	/// Tutorial step: highlights cell 26, locks its drag to a fixed range, and makes cells 11, 16,
	/// 21, 6 and 1 undraggable. It records and enables only 26, 21, 16 and 11, the cells
	/// CheckCalculateComboCase tests in cases 0 and 5.
	/// </summary>
	public void TeachingMovingPlayerPhase()
	{
		GetGrid(26).GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		GetGrid(11).GetComponent<DragibleJewel>().enabled = false;
		GetGrid(16).GetComponent<DragibleJewel>().enabled = false;
		GetGrid(21).GetComponent<DragibleJewel>().enabled = false;
		GetGrid(6).GetComponent<DragibleJewel>().enabled = false;
		GetGrid(1).GetComponent<DragibleJewel>().enabled = false;
		lockPosition lp = GetGrid(26).AddComponent<lockPosition>();
		lp.X_MaxMin = new Vector2(529.98f, 211.98f);
		lp.Y_MaxMin = new Vector2(-105.994f, -105.994f);
		int[] checkIDs = {26,21,16,11};
		tempJewelList.Clear();
		foreach(int ii in checkIDs)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(ii));
			tempJewelList.Add(jwrd);
		}
		SetupTeachingBoard(checkIDs);
	}

	/// <summary>
	/// Restoring every record of a step puts each jewel back in its cell, which undoes any swaps
	/// made among those cells.
	/// </summary>
	public void RestoreTempJewels()
	{
		for(int i = 0; i < tempJewelList.Count; ++i)
		{
			tempJewelList[i].Restore();
		}
	}
	public bool WaitBattleUI
	{
		get {return _bWaitBattleUI;}
		set {_bWaitBattleUI = value;}
	}

	/// <summary>
	/// Checks a tutorial move, selected by CalculateComboCaseNum, against the cell gridID where the
	/// jewel was released and, in most cases, the types at fixed cells. On success it removes the
	/// highlight, usually notifies OnNewPlayerFinishMove, re-enables the board and returns true.
	/// Otherwise it may put the recorded jewels back, then reports OnNewPlayerRedo and returns
	/// false.
	/// </summary>
	public bool CheckCalculateComboCase(int gridID)
	{
		switch(CalculateComboCaseNum)
		{
		case 0:
			if(gridID == 11 && GetGrid(16).GetComponent<Jewel>().m_jewelType == 4 && GetGrid(21).GetComponent<Jewel>().m_jewelType == 4 && GetGrid(26).GetComponent<Jewel>().m_jewelType == 0)
			{
				GameObject.Destroy(GetGrid(11).GetComponentInChildren<TweenColorAnim>());
				if(cbDelegate != null)
				{
					cbDelegate.OnNewPlayerFinishMove();
				}
				ResetTeachingBoard();
				return true;
			}
			else
			{
				RestoreTempJewels();
			}
			break;
		// Case 1 needs only the release cell. It blocks input for 0.5 s through BlockForTime
		// instead of notifying the listener.
		case 1:
			if(gridID == 21)
			{
				StartCoroutine(BlockForTime(0.5f));
				GameObject.Destroy(GetGrid(21).GetComponentInChildren<TweenColorAnim>());
				ResetTeachingBoard();
				return true;
			}
			break;
		case 2:
			if(gridID == 26)
			{
				GameObject.Destroy(GetGrid(26).GetComponentInChildren<TweenColorAnim>());
				if(cbDelegate != null)
				{
					cbDelegate.OnNewPlayerFinishMove();
				}
				ResetTeachingBoard();
				return true;
			}
			break;
		case 3:
			if(gridID == 13 && GetGrid(10).GetComponent<Jewel>().m_jewelType == 5 && GetGrid(11).GetComponent<Jewel>().m_jewelType == 2 && GetGrid(12).GetComponent<Jewel>().m_jewelType == 1)
			{
				GameObject.Destroy(GetGrid(13).GetComponentInChildren<TweenColorAnim>());
				if(cbDelegate != null)
				{
					cbDelegate.OnNewPlayerFinishMove();
				}
				ResetTeachingBoard();
				return true;
			}
			else
			{
				RestoreTempJewels();
			}
			break;
		case 4:
			if(gridID == 17 && GetGrid(25).GetComponent<Jewel>().m_jewelType == 0 && GetGrid(26).GetComponent<Jewel>().m_jewelType == 0 && GetGrid(27).GetComponent<Jewel>().m_jewelType == 5 && GetGrid(22).GetComponent<Jewel>().m_jewelType == 0)
			{
				GameObject.Destroy(GetGrid(17).GetComponentInChildren<TweenColorAnim>());
				if(cbDelegate != null)
				{
					cbDelegate.OnNewPlayerFinishMove();
				}
				ResetTeachingBoard();
				return true;
			}
			else
			{
				// Index 0 is the jewel from cell 25, the first cell TeachingComboMoving2 records;
				// its path lock is restarted before the jewels are put back.
				tempJewelList[0].JWL.gameObject.GetComponent<specialLockPosition>().Start();
				RestoreTempJewels();
			}
			break;
		case 5:
			if(gridID == 11 && GetGrid(16).GetComponent<Jewel>().m_jewelType == 5 && GetGrid(21).GetComponent<Jewel>().m_jewelType == 4 && GetGrid(26).GetComponent<Jewel>().m_jewelType == 4)
			{
				GameObject.Destroy(GetGrid(11).GetComponentInChildren<TweenColorAnim>());
				if(cbDelegate != null)
				{
					cbDelegate.OnNewPlayerFinishMove();
				}
				ResetTeachingBoard();
				return true;
			}
			else
			{
				RestoreTempJewels();
			}
			break;
		case 6:
			if(gridID == 15 && GetGrid(20).GetComponent<Jewel>().m_jewelType == 5 && GetGrid(25).GetComponent<Jewel>().m_jewelType == 4 && GetGrid(26).GetComponent<Jewel>().m_jewelType == 4 && GetGrid(27).GetComponent<Jewel>().m_jewelType == 4)
			{
				GameObject.Destroy(GetGrid(15).GetComponentInChildren<TweenColorAnim>());
				GameObject.Destroy(GetGrid(15).GetComponentInChildren<specialLockPosition>());
				if(cbDelegate != null)
				{
					cbDelegate.OnNewPlayerFinishMove();
				}
				ResetTeachingBoard();
				return true;
			}
			else
			{
				// Index 4 is the jewel from cell 27, the last cell TeachingComboMoving3 records.
				tempJewelList[4].JWL.gameObject.GetComponent<specialLockPosition>().Start();
				RestoreTempJewels();
			}
			break;
		}
		// Reached on every failure, including cases 1 and 2, which do not put jewels back.
		if(cbDelegate != null)
		{
			cbDelegate.OnNewPlayerRedo(CalculateComboCaseNum);
		}
		return false;
	}
	
	/// <summary>
	/// Tutorial step: highlights cell 26, locks its drag to a fixed range, makes 21 undraggable,
	/// and enables only 26 and 21. FinishRoundPlayerPhase1 later removes the lock from cell 21,
	/// where the jewel from 26 is expected to end.
	/// </summary>
	public void TeachingRoundPlayerPhase1()
	{
		GetGrid(26).GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		GetGrid(21).GetComponent<DragibleJewel>().enabled = false;
		lockPosition lp = GetGrid(26).AddComponent<lockPosition>();
		lp.X_MaxMin = new Vector2(529.98f, 423.98f);
		lp.Y_MaxMin = new Vector2(-105.994f, -105.994f);
		int[] checkIDs = {26,21};
		SetupTeachingBoard(checkIDs);
	}

	public void FinishRoundPlayerPhase1()
	{
		GameObject.Destroy(GetGrid (21).GetComponent<lockPosition>());
	}
	
	/// <summary>
	/// Mirror of phase 1: the jewel in 21 is the one dragged, 26 is made undraggable, and
	/// FinishRoundPlayerPhase2 removes the lock from cell 26.
	/// </summary>
	public void TeachingRoundPlayerPhase2()
	{
		GetGrid(21).GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		GetGrid(26).GetComponent<DragibleJewel>().enabled = false;
		lockPosition lp = GetGrid(21).AddComponent<lockPosition>();
		lp.X_MaxMin = new Vector2(529.98f, 423.98f);
		lp.Y_MaxMin = new Vector2(-105.994f, -105.994f);
		int[] checkIDs = {26,21};
		SetupTeachingBoard(checkIDs);
	}
	
	public void FinishRoundPlayerPhase2()
	{
		GameObject.Destroy(GetGrid (26).GetComponent<lockPosition>());
	}
	
	/// <summary>
	/// Tutorial demo as a coroutine: records cells 10-13, presses the jewel in 10 and tweens it to
	/// 13's position in 1.5 s. It releases the jewel at 1.6 s, removes the pointer, puts the jewels
	/// back, and turns combo calculation back on.
	/// </summary>
	public IEnumerator TeachingMovingAnimation2(GameObject pointer)
	{
		EnableCalculateCombo = false;
		int[] checkIDs = {10,11,12,13};
		tempJewelList.Clear();
		for(int ii = 0; ii < checkIDs.Length; ++ii)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(checkIDs[ii]));
			tempJewelList.Add(jwrd);
		}
		GameObject GO1 = GetGrid(10);
		pointer.transform.parent = GO1.transform;
		pointer.transform.localPosition = new Vector3(0,-15,0);
		GameObject GO2 = GetGrid(13);
		GO1.GetComponent<Jewel>().JewelOnClick();
		TweenJewel(GO1,GO2,1.5f);
		yield return new WaitForSeconds(1.6f);
		GO1.GetComponent<Jewel>().JewelOnRealse();
		GameObject.Destroy(pointer);
		RestoreTempJewels();
		EnableCalculateCombo = true;
	}
	
	
	/// <summary>
	/// Linear position tween from GO1's spot to GO2's, replacing any earlier position tween on GO1.
	/// </summary>
	void TweenJewel(GameObject GO1, GameObject GO2, float duration)
	{
		if(GO1.GetComponent<TweenPosition>() != null)
		{
			GameObject.Destroy(GO1.GetComponent<TweenPosition>());
		}
		TweenPosition tp = GO1.AddComponent<TweenPosition>();
		tp.from = GO1.transform.localPosition;
		tp.to = GO2.transform.localPosition;
		tp.duration = duration;
		tp.method = UITweener.Method.Linear;
		tp.Play(true);
	}
	
	
	
	/// <summary>
	/// Tutorial step: highlights cell 10, locks its drag to a range, records and enables cells
	/// 10-13, and makes 11-13 undraggable so only the jewel in 10 can move.
	/// </summary>
	public void TeachingComboMoving()
	{
		GameObject GO = GetGrid(10);
		GO.GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		lockPosition lp = GO.AddComponent<lockPosition>();
		lp.X_MaxMin = new Vector2(215f, 207f);
		lp.Y_MaxMin = new Vector2(4f, -322f);
		int[] checkIDs = {10,11,12,13};
		tempJewelList.Clear();
		for(int ii = 0; ii < checkIDs.Length; ++ii)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(checkIDs[ii]));
			tempJewelList.Add(jwrd);
		}
		SetupTeachingBoard(checkIDs);
		int[] unableIDS = {11,12,13};
		for(int uu = 0; uu < unableIDS.Length; ++uu)
		{
			GetGrid(unableIDS[uu]).GetComponent<DragibleJewel>().enabled = false;
		}
	}
	
	/// <summary>
	/// Tutorial step for the path lock: highlights cell 25 and records and enables 25, 17, 22, 26
	/// and 27. It makes the listed neighbours undraggable and gives the lock two target points with
	/// one constraint box for each leg.
	/// </summary>
	public void TeachingComboMoving2()
	{
		GameObject GO = GetGrid(25);
		GO.GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		specialLockPosition lp = GO.AddComponent<specialLockPosition>();
		int[] checkIDs = {25,17,22,26,27};
		tempJewelList.Clear();
		for(int ii = 0; ii < checkIDs.Length; ++ii)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(checkIDs[ii]));
			tempJewelList.Add(jwrd);
		}
		SetupTeachingBoard(checkIDs);
		int[] unableIDS = {26,27,17,22,15,16,18,19};
		for(int uu = 0; uu < unableIDS.Length; ++uu)
		{
			GetGrid(unableIDS[uu]).GetComponent<DragibleJewel>().enabled = false;
		}
		lp.targetPosList.Add(new Vector2(530f, -212f));
		lp.targetPosList.Add(new Vector2(317f, -212f));
		constrainSet cs = new constrainSet();
		cs.x = new Vector2(533f, 527f); cs.y = new Vector2(0f, -212f);
		lp.constrainList.Add(cs);
		cs = new constrainSet();
		cs.x = new Vector2(533f, 314f); cs.y = new Vector2(-209f, -215f);
		lp.constrainList.Add(cs);
	}
	
	/// <summary>
	/// Like TeachingComboMoving2 but for the jewel in 27: five recorded cells, two target points,
	/// and a single constraint box.
	/// </summary>
	public void TeachingComboMoving3()
	{
		GameObject GO = GetGrid(27);
		GO.GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		specialLockPosition lp = GO.AddComponent<specialLockPosition>();
		int[] checkIDs = {15,20,25,26,27};
		tempJewelList.Clear();
		for(int ii = 0; ii < checkIDs.Length; ++ii)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(checkIDs[ii]));
			tempJewelList.Add(jwrd);
		}
		SetupTeachingBoard(checkIDs);
		int[] unableIDS = {15,20,25,26,28,29};
		for(int uu = 0; uu < unableIDS.Length; ++uu)
		{
			GetGrid(unableIDS[uu]).GetComponent<DragibleJewel>().enabled = false;
		}
		lp.targetPosList.Add(new Vector2(530f, 0f));
		lp.targetPosList.Add(new Vector2(317f, 0f));
		constrainSet cs = new constrainSet();
		cs.x = new Vector2(533f, 300f); cs.y = new Vector2(30f, -212f);
		lp.constrainList.Add(cs);
	}
	
	/// <summary>
	/// Tutorial step: highlights cell 10, locks its drag to a narrow range, makes 15, 20 and 25
	/// undraggable, and records and enables cells 10, 15, 20 and 25.
	/// </summary>
	public void TeachingLeaderComboPhase()
	{
		GetGrid(10).GetComponentInChildren<UISprite>().gameObject.AddComponent<TweenColorAnim>();
		GetGrid(15).GetComponent<DragibleJewel>().enabled = false;
		GetGrid(20).GetComponent<DragibleJewel>().enabled = false;
		GetGrid(25).GetComponent<DragibleJewel>().enabled = false;
		lockPosition lp = GetGrid(10).AddComponent<lockPosition>();
		lp.X_MaxMin = new Vector2(529.98f, 211.98f);
		lp.Y_MaxMin = new Vector2(1f, -1f);
		int[] checkIDs = {10,15,20,25};
		tempJewelList.Clear();
		for(int ii = 0; ii < checkIDs.Length; ++ii)
		{
			JewelRecord jwrd = new JewelRecord();
			jwrd.Set(GetGrid(checkIDs[ii]));
			tempJewelList.Add(jwrd);
		}
		SetupTeachingBoard(checkIDs);
	}

	/// <summary>
	/// Snapshot of one jewel's local position and PosID. Set must be called before Restore, which
	/// reads the jewel it stored.
	/// </summary>
	class JewelRecord
	{
		public static JewelBoard JB;
		private Jewel jwl;
		private Vector3 pos;
		private int posid;

		public JewelRecord()
		{
		}
		public Jewel JWL
		{
			get {return jwl;}
		}
		
		public void Set(GameObject GO)
		{
			jwl = GO.GetComponent<Jewel>();
			pos = GO.transform.localPosition;
			posid = jwl.PosID;
		}
		
		public void Restore()
		{
			jwl.gameObject.transform.localPosition = pos;
			jwl.PosID = posid;
			// Writes the jewel back into grid through the static board reference set in Awake. The
			// cell's previous occupant is overwritten, not moved.
			JB.grid[posid / JB.col, posid % JB.col] = jwl.gameObject;
		}
	}

	public class TurnInfo
	{
		public Jewel CurrentMovingJewel = null;
		public int _m_moveGridTotalCount = 0;
		public int _m_moveGridCurCount = 0;
		public int _m_comboInOneTurn = 0;
		public int _m_comboCount = 0;
		public List<ComboInfo> _m_comboInfoList = new List<ComboInfo>();
	}

	private Queue<TurnInfo> TurnInfoQueue = new Queue<TurnInfo>();

	/// <summary>
	/// Events the board raises; OnPlayerDone, OnGridMoveFinished and CheckCalculateComboCase call
	/// them only when cbDelegate is set.
	/// </summary>
	public interface CallbackDelegate
	{
		void JewelPerformed(IEnumerable<ComboInfo> comboList, int[] fivecount);
		void CastActiveSkill(Element element);
		void CastActiveSkill(int idx);
		void OnJewelMoveFinished();
		void OnJewelMoveStart();
		void OnNewPlayerRedo(int caseID);
		void OnNewPlayerFinishMove();

	}
}
