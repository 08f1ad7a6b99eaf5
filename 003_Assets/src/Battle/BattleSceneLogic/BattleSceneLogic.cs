/*
 * Runs one battle scene from loading to the result screen. It wires the UI, director, battle
 * system and jewel board to itself as their callback target, loads the stage scene additively and
 * preloads sounds and animation assets before entering round 0. Jewel matches become heal and
 * attack coroutines, while jewel moves and timeouts start the enemy turn; each finished animation
 * calls PlayEnds, which advances the state held in currentState. Coroutines that start an action
 * wait until currentState is PlayerControl again, so player attack, skill cast and enemy turn run
 * one at a time, and Pause makes them give up. A won round leads to the next round or, after the
 * last, to the result screen, whose choice loads the relay scene or revives the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleSceneLogic : MonoBehaviour, AnimationHandler.CallbackDelegate, BattleDirector.CallbackDelegate, BattleSceneUI.CallbackDelegate, JewelBoard.CallbackDelegate, BattleSystem.CallbackDelegate, SkillCallback
{
	/// <summary>
	/// Jewel board; Start hands it the battle system, stage data, current round object and attack
	/// bonus table, and registers this object as its callback target.
	/// </summary>
	public JewelBoard GameLogic;
	/// <summary>
	/// Cameras switched on and off together by EnableCamera.
	/// </summary>
	public Camera[] workingCamera;
	public StandAlone standAlone;
	/// <summary>
	/// Combo type for the current round, set by RoundComboType from the level's combo type and the
	/// round number, and passed to the board when the fight starts.
	/// </summary>
	public int ThisRoundComboType;
										  
	/// <summary>
	/// Counts calls to _enemyAttack; the first call only increments it, so the enemy turn is
	/// skipped once.
	/// </summary>
	private int totalround = 0;
	/// <summary>
	/// Combo type of the level, read from the level info in Start; stays 0 when the stage scene
	/// came from the standalone or fallback path.
	/// </summary>
	private int UsingComboType = 0;
	
	// local round HP control
	private int TheRoundMaxHP = 0;
	/// <summary>
	/// Player health carried between rounds: set at round 0, updated in PlayEnds when a round is
	/// won, and used by RoundReady as a floor for the round's current health.
	/// </summary>
	private int TheRoundCURHP = 0;
	/// <summary>
	/// Boss skills fired on the latest enemy turn: 0 none, 1 the first, 2 the second, 3 both, as
	/// summed by EnemySkill and passed to system.Attacked.
	/// </summary>
	private int UseSkill = 0;

	private BattleSceneUI ui = null;
	private BattleDirector director = null;
	private BattleSystem system = null;
	private StageInfo stageInfo = null;
	private Dictionary<int, SkillInfo> skillTable = null;
	private float[,] elementRelationTable = null;
	/// <summary>
	/// Gate for the action coroutines; see LogicState.
	/// </summary>
	private LogicState currentState = LogicState.PlayerControl;								 
	/// <summary>
	/// Set by BattleEnds; while true, PlayEnds takes the end-of-round path and the delayed input
	/// release does nothing.
	/// </summary>
	private bool tmpRoundEnd = false;
	private bool win = false;
	/// <summary>
	/// True once the result screen is shown; a revive sets it back to false.
	/// </summary>
	private bool battleEnd = false;

	/// <summary>
	/// The attack waiting to run; matches made while it waits are merged into it instead of
	/// starting their own attack.
	/// </summary>
	private AttackData currentComboInfo = null;
	/// <summary>
	/// Index of the general whose skill animation is playing, set by _castSkill and read by
	/// OnShowSkillAnimationEnd.
	/// </summary>
	private int skillGeneralIdx = 0;
	/// <summary>
	/// Heal amount from the last recover skill, added to the HP display in PlayEnds when the cast
	/// ends and then cleared.
	/// </summary>
	private int skillRecover = 0;
	/// <summary>
	/// While true, _enemyAttack keeps waiting, so the enemy does not act during fever.
	/// </summary>
	private bool feverNow = false;
	/// <summary>
	/// Names of the assets _PreloadAsset actually loaded, so _UnloadResource releases only those.
	/// </summary>
	private List< string > m_UnloadList = new List< string >();

	#region no idea
	public void EnemyReadyForAttack()
	{
	}

	/// <summary>
	/// Runs on scene teardown: clears object references held for this component and unloads the
	/// fixed list of sound assets.
	/// </summary>
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
		_UnloadResourceAssets();
	}

	public void EnemyStopAttack()
	{
	}
	#endregion

	#region initial
	/// <summary>
	/// Wires each collaborator's callback to this object and hands shared stage data to the board
	/// before the level scene loads; EnterLevel runs only after the asset preload reports back.
	/// </summary>
	IEnumerator Start()
	{
		// Cameras stay off until the preload task finishes, so the scene is not shown half built.
		EnableCamera(false);

		ui = GetComponent<BattleSceneUI>();
		ui.cbDelegate = this;
		director = GetComponent<BattleDirector>();
		director.cbDelegate = this;
		system = new BattleSystem();

		// Each cast requires its key to hold an object of exactly the listed type; a mismatch
		// throws an InvalidCastException here.
		stageInfo = (StageInfo)CrossSceneDataModel.Instance.objectTable["StageInfo"];
		skillTable = (Dictionary<int, SkillInfo>)CrossSceneDataModel.Instance.objectTable["SkillTable"];
		elementRelationTable = (float[,])CrossSceneDataModel.Instance.objectTable["ElementRelationTable"];
		PoseTable poseTable = (PoseTable)CrossSceneDataModel.Instance.objectTable["PoseTable"];
		Dictionary<int, AtkBonusInfo> atkBonus = (Dictionary<int, AtkBonusInfo>)CrossSceneDataModel.Instance.objectTable["AtkBonusTable"];
		Dictionary<int, Dictionary<int, GameEnemyDropInfo>> enemyDropMap = (Dictionary<int, Dictionary<int, GameEnemyDropInfo>>)CrossSceneDataModel.Instance.objectTable["EnemyDrop"];

		ui.Initialize(stageInfo.mineGenerals);
		director.InitialLevel(stageInfo, poseTable, enemyDropMap);
		system.InitialLevel(stageInfo, skillTable, elementRelationTable);
		system.cbDelegate = this;
		system.cbSKDelegate = this;
		GameLogic.cbDelegate = this;
		GameLogic.battleSystem = system;
		GameLogic.stageInfo = stageInfo;
		// The board gets the round object the system holds at this point, not a copy made here.
		GameLogic.roundInfo = system.CurrentRound;
		GameLogic.atkBonus = atkBonus;
		
		AnimationHandler.cbDelegate = this;
															  
		string sSceneName = string.Empty;
		// Three ways to get the stage scene: the standalone scene when that object is active and
		// named, the stage ID as scene name when no level info exists, or the level info's scene
		// file. Only the last path sets sSceneName and UsingComboType.
		if( standAlone.gameObject.active && standAlone.SceneName != string.Empty )
		{
			// Each branch yields until the additive load is done, so the code below runs with the
			// stage scene present.
			yield return Application.LoadLevelAdditiveAsync( standAlone.SceneName );
		}
		else if( !Game.StaticData.Instance.LevelInfos.ContainsKey( stageInfo.stageID ) )
		{
			Debug.LogError( "cant load levelID " + stageInfo.stageID );
			yield return Application.LoadLevelAdditiveAsync( stageInfo.stageID.ToString() );
		}
		else
		{
			Game.LevelInfo levelinfo = Game.StaticData.Instance.LevelInfos[ stageInfo.stageID ];
			UsingComboType = levelinfo.m_ComboType;
			yield return Application.LoadLevelAdditiveAsync( levelinfo.m_SceneFile );
			sSceneName = levelinfo.m_SceneFile;
		}

		// Shader replacement needs the root object named after the scene file, so it runs only on
		// the level-info path.
		if( sSceneName != string.Empty )
		{
			Game.ShaderReplace.ReplaceShader( GameObject.Find( sSceneName ), "Transparent/Diffuse" );
		}


		// New players get the teaching overlay wired to the board and 2D heads, and the pause
		// button is moved 1000 units along x; others have the teaching prefab cleared.
		if (IsNewPlayer()) 
		{
			ui.teaching = ((GameObject)Instantiate(ui.BattleTeachingPref)).GetComponent< BattleTeachingLogic >();
			ui.teaching.Anchor = ui.TeachingUIAnchor;
			ui.teaching.GameLogic = GameLogic;
			ui.teaching.char2D = ui.gameChar2DHead;
			ui.gameMenu.PauseButton.transform.localPosition +=new Vector3(1000,0,0);
		} 
		else
		{
			ui.BattleTeachingPref = null;
		}
		
		// Names are collected first and handed to the asset task; its callback acts only when it
		// reports a negative index, then loads the assets, enters the level and turns the cameras
		// on, in that order.
		List<string> assetNameList = new List<string >();
		_GetPreloadResourceAssetName( assetNameList );
		AssetModel.Instance.InceptTask(assetNameList, (index)=>{
			if(index < 0)
			{
				_PreloadResource();
				EnterLevel();
				EnableCamera(true);
			}
		});
	}
	
	/// <summary>
	/// Alternative entry that enters the level after a fixed two-second wait instead of waiting on
	/// the preload task.
	/// </summary>
	IEnumerator DelayStart()
	{ 
		yield return new WaitForSeconds(2);
		EnterLevel();
		EnableCamera(true);
	}

	/// <summary>
	/// Reports false when no player manager exists, so teaching steps are skipped in that case.
	/// </summary>
	public bool IsNewPlayer()
	{
		if (UIPlayerManager.Instance != null)
			return UIPlayerManager.Instance.NewPlayer;
		return false;
	}

	/// <summary>
	/// Player generals are created before the board is filled, and a new player's teaching board is
	/// set up before FillBoard runs. Input is left blocked; OnShowStartSpriteEnd releases it.
	/// </summary>
	void EnterLevel()
	{
		director.GenerateGenerals(true);

		if (IsNewPlayer()) 
		{
			ui.teaching.SetUpBoard();
		}
		GameLogic.FillBoard(true); 
		
		EnterRound(0);
		ui.Show2DGeneral( stageInfo.mineGenerals );

		GameLogic.BlockInput();
	}
	#endregion
	
	/// <summary>
	/// Fades to the boss track on the last round and to the battle track otherwise; the name check
	/// keeps a track that is already playing from restarting.
	/// </summary>
	void PlayBackGroundMusic()
	{
		// when reach last round
		if( system.CurrentRound.round == ( stageInfo.TotalLevel - 1 ) )
		{
			if( CGameAudioManager.PlayingMusicName != "SP_Boss_rhythm" )
			{
				CGameAudioManager.FadeTo( 2.0f, "SP_Boss_rhythm" );
			}
		}
		else if( CGameAudioManager.PlayingMusicName != "SP_Battle_ing" )
		{
			CGameAudioManager.FadeTo( 2.0f, "SP_Battle_ing" );			
		}
	}
	
	#region round handling
	
	
	int GetUseSkill()
	{
		return UseSkill;
	}

	/// <summary>
	/// Clears skill locks on the board and on every player general, so a lock from a boss skill
	/// does not outlive its round.
	/// </summary>
	void CleanSkillLock()
	{
		GameLogic.CleanSkillLock();
		for(int i = 0 ; i < stageInfo.mineGenerals.Length ; i++)
		{
			stageInfo.mineGenerals[i].SkillLocked = false;
			stageInfo.mineGenerals[i].SkillLockedRound = 0;
		}
	}

	/// <summary>
	/// Order matters: the round is cleaned, the battle UI blocked and the stored max HP written to
	/// the round before system.EnterRound and director.EnterRound run, and enemy 0 is read only
	/// after both.
	/// </summary>
	void EnterRound( int round )
	{
		tmpRoundEnd = false;
		CleanRound();
		ui.BlockBattle(true);
		system.CurrentRound.currentMaxHealth = (int)TheRoundMaxHP;
		system.EnterRound( round );

		director.EnterRound( round );

		// bossskill ends as 0, 1, 2 or 3 depending on which of the boss's two skill IDs are set,
		// e.g. both set gives 3; with the two skill infos it configures the monster UI.
		int bossskill=0;
		Game.SkillInfo sk = new Game.SkillInfo();
		Game.SkillInfo sk2 = new Game.SkillInfo();
		if(system.EnemyEntities[0].general.Skill_ID_1!=0)
		{
			ui.EnemySkill1Num.text = system.EnemyEntities[0].general.MonsterskillCD1.ToString();
			bossskill=1;
			
			sk=Game.StaticData.Instance.FindSkillInfo( system.EnemyEntities[0].general.Skill_ID_1 );
		}
		else
		{
			// A skill slot with ID 0 gets its countdown label disabled; later label updates and
			// pulses check that enabled flag.
			ui.EnemySkill1Num.enabled=false;
		}
		
		if(system.EnemyEntities[0].general.Skill_ID_2!=0)
		{
			ui.EnemySkill2Num.text = system.EnemyEntities[0].general.MonsterskillCD2.ToString();
			bossskill+=2;
			
			sk2=Game.StaticData.Instance.FindSkillInfo( system.EnemyEntities[0].general.Skill_ID_2 );
		}
		else
		{
			ui.EnemySkill2Num.enabled=false;
		}
	
		ui.MonsterUI.GetComponent<RoundNum>().SetUseSkill( bossskill , sk , sk2);

		ui.EnemyRoundNum.text = system.EnemyEntities[ 0 ].general.attackCoolDown.ToString();
		RoundLabelTweenControl();

		// last round
		if( round == ( stageInfo.TotalLevel - 1 ) )
		{
			// On the last round the battle UI unblocks after 2 s and input after 2.5 s;
			// OnShowRoundEnd skips its own release for that round. The angry sound follows at 3 s.
			ui.ShowBossSprite(stageInfo.TotalLevel - 1); 
			system.EnemyEntities[0].BossSkill = 1;
			CGameAudioManager.PlaySound( "SP_BossArise" );
			ui.SuspendBlockBattle( false , 2.0f );
			GameLogic.WaitBattleUI = false;
			GameLogic.ReleaseInput( 2.5f );
			StartCoroutine( _SuspendCatAngry( 3.0f ) );
		}
		PlayBackGroundMusic();
	}

	/// <summary>
	/// Plays the angry sound after the delay unless the enemy's modelID is "0".
	/// </summary>
	IEnumerator _SuspendCatAngry( float duration )
	{
		yield return new WaitForSeconds( duration );

		if( system.EnemyEntities[0].general.modelID != "0" )
		{
			CGameAudioManager.PlaySound( "Cat_angry", 1.5f );
		}
	}

	/// <summary>
	/// Counts of 2 or less make the label pulse between full and 0.3 alpha, with duration 0.7 s at
	/// 2 and 0.3 s at 1 or below, so the pulse quickens as the count nears zero. Higher counts
	/// remove an existing tween, restore full alpha and also reset EnemyRoundLabel to opaque white.
	/// </summary>
	void _RoundLabelTweenControl( UILabel label , int iCount )
	{
		if( iCount <= 2 )
		{
			// Reuses an existing TweenColor so repeated calls do not stack tweens on one label.
			TweenColor tween = label.gameObject.GetComponent< TweenColor >();
			if( tween == null )
			{
				tween = label.gameObject.AddComponent< TweenColor >();
			}
			Color from = label.color;
			Color to = label.color;
			from.a = 1.0f;
			to.a = 0.3f;
			tween.from = from;
			tween.to = to;
			tween.style = UITweener.Style.PingPong;
			tween.method = UITweener.Method.EaseInOut;
			if( iCount == 2 )
			{
				tween.duration = 0.7f;
			}
			else
			{
				tween.duration = 0.3f;
			}
			tween.Reset();
			tween.Play( true );
		}
		else if( label.gameObject.GetComponent< TweenColor >() != null )
		{
			Destroy( label.gameObject.GetComponent< TweenColor >() );
			Color wc = label.color;
			wc.a = 1.0f;
			label.color = wc;
			Destroy( ui.EnemyRoundLabel.gameObject.GetComponent< TweenColor >() );
			ui.EnemyRoundLabel.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}
	}

	/// <summary>
	/// Applies the pulse rule to the attack countdown and to each skill countdown whose label is
	/// shown.
	/// </summary>
	void RoundLabelTweenControl()
	{
		_RoundLabelTweenControl( ui.EnemyRoundNum , system.EnemyEntities[0].attackCoolDown );
		if( ui.EnemySkill1Num.enabled )
		{
			_RoundLabelTweenControl( ui.EnemySkill1Num , system.EnemyEntities[0].skill1CoolDown );
		}
		if( ui.EnemySkill2Num.enabled )
		{
			_RoundLabelTweenControl( ui.EnemySkill2Num , system.EnemyEntities[0].skill2CoolDown );
		}
	}

	void GenerateEnemy()
	{
		director.GenerateGenerals( false );
	}
	#endregion
	
	#region attack logics
	/// <summary>
	/// Energy is added to the generals before the system resolves the attack.
	/// </summary>
	void Attack( AttackData comboInfo )
	{
		GameLogic.AddGeneralEnegy();
		system.Attack( comboInfo );
	}

	/// <summary>
	/// The heal amount is negated here and negated again in ShowMyHPChange, so e.g. a 120 heal
	/// passes 120 to ShowHealNumber after the HP bar is set from the round's current health.
	/// </summary>
	void Heal( AttackData comboInfo )
	{
		Damage heal = system.Heal( comboInfo );
		ShowMyHPChange( -heal.damage );
	}

	#region boss skills
	/// <summary>
	/// The first function's first parameter selects the source types, the second gives the target
	/// type.
	/// </summary>
	void BossSkillTransJewel( Game.SkillInfo skill )
	{
		int src = skill.m_Function[0].parameter[0];  // jewel types
		int target = skill.m_Function[0].parameter[1];  // target color
		// bit mask of jewel types to transform into the target color
		if( src < 64 )
		{
			// Bits 5 down to 0 of src stand for types 0 to 5; e.g. src 33 (binary 100001)
			// transforms types 0 and 5 into the target.
			for( int i = 0; i < 6; ++i )
			{
				if( ( ( src >> ( 5 - i ) ) & 0x01 ) != 0 )
				{
					GameLogic.TransformJewelAct( i , target );
				}
			}
		}
		// transform a number of random jewel types into the target color
		else if( src >= 64 )
		{
			// From 64 up, src - 63 types are picked at random, e.g. 65 picks 2. A pick equal to
			// the target, or one that transforms nothing, raises count so another type is tried,
			// and the loop stops after all six.
			int count = src - 63;
			List< int > proc_list = new List< int >{ 0 , 1 , 2 , 3 , 4 , 5 };
			// The comparer returns random values, so the order of the six types is randomized
			// before picking.
			proc_list.Sort( ( x , y ) => UnityEngine.Random.Range( -10 , 10 ) );
			for( int i = 0; i < count; ++i )
			{
				if( i >= proc_list.Count )
				{
					break;
				}
				if( proc_list[ i ] != target )
				{
					if( GameLogic.TransformJewelAct( proc_list[ i ] , target ) <= 0 )
					{
						++count;
					}
				}
				else
				{
					++count;
				}
			}
		}
		

	}

	void MakeDamageMonster()
	{
	}

	#region new boss skill
	/// <summary>
	/// Only the first nonzero of the three damage parameters is applied, with its position 0, 1 or
	/// 2 passed as the damage kind.
	/// </summary>
	void BossSkillDamage( Game.SkillInfo skill )
	{
		int iEliDmg = skill.m_Function[0].parameter[0];
		int iWeptDmg = skill.m_Function[0].parameter[1];
		int iBtlDmg = skill.m_Function[0].parameter[2];
		if( iEliDmg != 0 )
		{
			system.MakeDamageBossSkill( 0 , iEliDmg );
		}
		else if( iWeptDmg != 0 )
		{
			system.MakeDamageBossSkill( 1 , iWeptDmg );
		}
		else if( iBtlDmg != 0 )
		{
			system.MakeDamageBossSkill( 2 , iBtlDmg );
		}
		// Each null check in the chain lets the hit effect be skipped when the monster UI, its
		// RoundNum or the effect prefab is absent; the effect is spawned under the monster UI at
		// the prefab's own local position.
		GameObject objMonsterUI = ui ? ui.MonsterUI : null;
		RoundNum pRN = objMonsterUI ? objMonsterUI.GetComponent< RoundNum >() : null;
		GameObject objSFX = pRN ? pRN.boss_sfx_hit : null;
		if( objSFX )
		{
			GameObject newSfx = NGUITools.AddChild( objMonsterUI.gameObject , objSFX );
			if( newSfx )
			{
				newSfx.transform.localPosition = objSFX.transform.localPosition;
			}
		}
	}
	/// <summary>
	/// Sums the heal from every function with id 11 and at least two parameters, then adds the
	/// total to the enemy's shadow health and to the HP bar so both follow the system's heal.
	/// </summary>
	void BossSkillHeal( Game.SkillInfo skill )
	{
		int iHealth = 0;
		foreach( var func in skill.m_Function )
		{
			if( func == null || 
				func.id != 11 || 
				func.parameter == null || 
				func.parameter.Length < 2 )
			{
				continue;
			}
			iHealth += system.MakeHealBossSkill( func.parameter[0] , func.parameter[1] );
		}
		GameObject objEnemy = director ? director.GetCurrentEnemy() : null;
		CharacterLogic pCL = objEnemy ? objEnemy.GetComponent< CharacterLogic >() : null;
		if( pCL && pCL.shadowEntity != null )
		{
			pCL.shadowEntity.health += iHealth;
		}
		GameObject objMonsterUI = ui ? ui.MonsterUI : null;
		HPBarPresent pHBP = objMonsterUI ? objMonsterUI.GetComponent< HPBarPresent >() : null;
		HPBar pHP = pHBP ? pHBP.hpbar : null;
		if( pHP )
		{
			pHP.CURHP += iHealth;
		}
		RoundNum pRN = objMonsterUI ? objMonsterUI.GetComponent< RoundNum >() : null;
		GameObject objSFX = pRN ? pRN.boss_sfx_heal : null;
		if( objSFX )
		{
			GameObject newSfx = NGUITools.AddChild( objMonsterUI.gameObject , objSFX );
			if( newSfx )
			{
				newSfx.transform.localPosition = objSFX.transform.localPosition;
			}
		}
	}

	void BossSkillBlockSkill( Game.SkillInfo skill )
	{
		int elementType = skill.m_Function[0].parameter[0];
		int rand_min = skill.m_Function[0].parameter[1];
		int rand_max = skill.m_Function[0].parameter[2];
		// iRand is the lock length in rounds; the integer Range excludes its upper bound, so min 2
		// and max 4 give 2 or 3.
		int iRand = rand_min + UnityEngine.Random.Range( 0 , rand_max - rand_min );
		// elementType below 6 locks generals of that main element; 6 to 9 lock elementType - 5
		// random generals, e.g. 7 locks 2, capped at the team size; 10 locks every general. Each
		// lock sets the general's flag and round count and locks its head icon.
		if( elementType < 6 )
		{
			for (int i = 0; i < stageInfo.mineGenerals.Length ; i++)
			{
				if ((int)stageInfo.mineGenerals[i].Main_Elements == elementType)
				{
					stageInfo.mineGenerals[i].SkillLocked = true;
					stageInfo.mineGenerals[i].SkillLockedRound = iRand;
					GameLogic.gameChar2DHead.controllers [i].LockHead( true , iRand );
				}
			}
		}
		else if( elementType < 10 )
		{
			int iCnt = elementType - 5;
			List< int > indexes = new List< int >();
			for (int i = 0; i < stageInfo.mineGenerals.Length ; ++i)
			{
				indexes.Add( i );
			}
			// Randomizes the index order so the first iCnt entries are a random pick.
			indexes.Sort( ( x , y ) => { return UnityEngine.Random.Range( -10 , 10 ); } );
			if( iCnt > indexes.Count )
			{
				iCnt = indexes.Count;
			}
			for( int i = 0; i < iCnt; ++i )
			{
				int iMineIdx = indexes[ i ];
				if( stageInfo.mineGenerals[ iMineIdx ] != null )
				{
					stageInfo.mineGenerals[ iMineIdx ].SkillLocked = true;
					GameLogic.gameChar2DHead.controllers[ iMineIdx ].LockHead(true, iRand);
					stageInfo.mineGenerals[ iMineIdx ].SkillLockedRound = iRand;
				}
			}
		}
		else if( elementType == 10 )
		{
			for (int i = 0; i < stageInfo.mineGenerals.Length ; i++)
			{
				stageInfo.mineGenerals[i].SkillLocked = true;
				stageInfo.mineGenerals[i].SkillLockedRound = iRand;
				GameLogic.gameChar2DHead.controllers [i].LockHead( true , iRand );
			}
		}
		GameObject objMonsterUI = ui ? ui.MonsterUI : null;
		RoundNum pRN = objMonsterUI ? objMonsterUI.GetComponent< RoundNum >() : null;
		GameObject objSFX = pRN ? pRN.boss_sfx_buff : null;
		if( objSFX )
		{
			GameObject newSfx = NGUITools.AddChild( objMonsterUI.gameObject , objSFX );
			if( newSfx )
			{
				newSfx.transform.localPosition = objSFX.transform.localPosition;
			}
		}
	}

	/// <summary>
	/// Dispatches on the first function's id; any other id makes the skill do nothing.
	/// </summary>
	void BossSkill( Game.SkillInfo skill )
	{
		switch( ( SkillInfo.Function.Type )skill.m_Function[0].id )
		{
		case SkillInfo.Function.Type.BossTransformJewel:
			BossSkillTransJewel( skill );
			break;
		case SkillInfo.Function.Type.BossBlockSkill:
			BossSkillBlockSkill( skill );
			break;
		case SkillInfo.Function.Type.BossDamage:
			BossSkillDamage( skill );
			break;
		case SkillInfo.Function.Type.BossRecover:
			BossSkillHeal( skill );
			break;
		}
		
	}
	#endregion


	/// <summary>
	/// Each set skill counts down by one per enemy turn; at zero it resets to the general's
	/// cooldown and fires. UseSkill records which fired: 1 for the first, 2 for the second, 3 for
	/// both.
	/// </summary>
	public void EnemySkill()
	{
		UseSkill = 0;
		if(system.EnemyEntities[0].general.Skill_ID_1 != 0)
		{
			#region boss special act
			system.EnemyEntities[0].skill1CoolDown = system.EnemyEntities[0].skill1CoolDown - 1;
			Game.SkillInfo sk=Game.StaticData.Instance.FindSkillInfo(system.EnemyEntities[0].general.Skill_ID_1);
			if(system.EnemyEntities[0].skill1CoolDown==0)
			{
				system.EnemyEntities[0].skill1CoolDown = system.EnemyEntities[0].general.skill1CoolDown;
				BossSkill(sk);
				UseSkill = 1;
			}
			
			#endregion
		}
		if(system.EnemyEntities[0].general.Skill_ID_2 != 0)
		{
			#region boss special act
			system.EnemyEntities[0].skill2CoolDown = system.EnemyEntities[0].skill2CoolDown - 1;
			Game.SkillInfo sk=Game.StaticData.Instance.FindSkillInfo(system.EnemyEntities[0].general.Skill_ID_2);
			if(system.EnemyEntities[0].skill2CoolDown==0)
			{
				system.EnemyEntities[0].skill2CoolDown = system.EnemyEntities[0].general.skill2CoolDown;
				BossSkill(sk);
				UseSkill = UseSkill + 2;
			}
			
			#endregion
		}

	}
	#endregion


	private void EnemyAttack()
	{
		system.ControlBossSkillDages(true); // Let the boss skill dmgs not to be broken
		#region boss skill
		EnemySkill();	
		#endregion
		// Input is blocked when the attack countdown is about to reach zero or a boss skill fired;
		// otherwise the player keeps control while the enemy turn resolves.
		if( ((system.EnemyEntities[ 0 ].attackCoolDown - 1) == 0) || UseSkill != 0 )
		{
			GameLogic.BlockInput();	
		}
		
		#region add boss skill play before animation
		system.Attacked( UseSkill );
		#endregion
	}
	#endregion

	/// <summary>
	/// A timeout starts the same enemy-turn coroutine as a finished jewel move.
	/// </summary>
	public void EnemyTimeUp()
	{
		StartCoroutine( _enemyAttack() );	
	}

	/// <summary>
	/// Round 0 is left to OnShowStartSpriteEnd. Later rounds get the board ready, and input is
	/// released here except on the last round, whose release is timed in EnterRound.
	/// </summary>
	public void OnShowRoundEnd(int roundIdx)
	{
		if (IsNewPlayer()) 
		{
			if( ui.teaching.WaitForNewRound )
			{
				ui.teaching.NextStep();
			}
		}
		if( roundIdx != 0 )
		{
			GameLogic.RoundReady();
			EnemyReadyForAttack();
			if (system.CurrentRound.round != stageInfo.TotalLevel - 1)
			{
				ui.BlockBattle( false );
				GameLogic.WaitBattleUI = false;
				GameLogic.ReleaseInput();
			}
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Rounds above 10 use the entry for round 10, e.g. round 13 looks up round 10.
	/// </summary>
	void RoundComboType()
	{
		int round = system.CurrentRound.round;
		if(system.CurrentRound.round > 10)
		{
			round = 10;
		}
		ThisRoundComboType = Game.StaticData.Instance.FindRoundComboType(UsingComboType , round);
	}

	/// <summary>
	/// Starts the fight on the board with the round's combo type and releases the input blocked
	/// since EnterLevel.
	/// </summary>
	public void OnShowStartSpriteEnd()
	{
		GameLogic.JBStartFight( true , ThisRoundComboType );
		GameLogic.ReleaseInput();
		EnemyReadyForAttack();
		ui.BlockBattle( false ); 
		if (IsNewPlayer()) 
		{
			ui.TeachingNext();
		}
	}

	/// <summary>
	/// Second half of a cast started by _castSkill: restores the head effects silenced there and
	/// casts the skill of the general stored in skillGeneralIdx.
	/// </summary>
	public void OnShowSkillAnimationEnd()
	{
		foreach( CharHeadController chc in GameObject.Find( "GameChar2DHead" ).GetComponentsInChildren< CharHeadController >() )
		{
			chc.MakeSFXQuiet( false );
		}
		system.CastActiveSkill( skillGeneralIdx );
	}

	/// <summary>
	/// Preloaded assets are released first on every path. A win or a refused revive writes the
	/// result and leaves the scene; a revive restores health, reopens the board, resets the state
	/// gates and refreshes the enemy countdown labels.
	/// </summary>
	public void GameResultChosen( bool win , bool revive )
	{
		_UnloadResource();
		if (win)
		{
			Win();
		}
		else if (!revive)
		{
			Lose();
		}
		else
		{
			#region revive
			system.Revive();

			// The HP bar is set from the health the system holds after Revive.
			Main.Inst().GetPlayerHpPresent().CURHP = system.CurrentRound.currentHealth;
			
			GameLogic.ReleaseInput();
			// refresh the board
			ui.BlockBattle(false);
			GameLogic.RoundReady();
			EnemyReadyForAttack();
			
			// reset the LogicState
			currentState = LogicState.PlayerControl;
			// tmpRoundEnd and battleEnd are cleared so PlayEnds and delayed input releases work
			// again.
			tmpRoundEnd = false;
			PlayBackGroundMusic();
			battleEnd = false;
			ui.EnemyRoundNum.text = system.EnemyEntities[ 0 ].attackCoolDown.ToString();
			ui.EnemySkill1Num.text = system.EnemyEntities[ 0 ].skill1CoolDown.ToString();
			ui.EnemySkill2Num.text = system.EnemyEntities[ 0 ].skill2CoolDown.ToString();
			if( ui.MonsterUI != null )
			{
				ui.MonsterUI.SetActiveRecursively( true );
				ui.MonsterUI.GetComponent< RoundNum >().CloseUI();
			}
			#endregion
		}
	}

	#region skill active
	/// <summary>
	/// Starts a cast for every general whose main element matches, so several may queue; each waits
	/// its turn in _castSkill.
	/// </summary>
	public void CastActiveSkill( Element element )
	{
		for( int i = 0; i < stageInfo.mineGenerals.Length; i++ )
		{
			if( stageInfo.mineGenerals[ i ].Main_Elements == element )
			{
				StartCoroutine( _castSkill( i ) );
			}
		}
	}
	/// <summary>
	/// Hides the monster UI for the cast; the MyCastSkill branch of PlayEnds shows it again.
	/// </summary>
	public void CastActiveSkill( int idx )
	{
		StartCoroutine( _castSkill( idx ) );
		if (IsNewPlayer()) 
		{ 
			ui.teaching.NextStep();
		}
		if (ui.MonsterUI != null)
		{
			ui.MonsterUI.SetActiveRecursively(false);
		}
	}
	#endregion


	#region damage callbacks
	/// <summary>
	/// Enemy damage is taken from the shadow entity, with damage number, HP bar and hit animation;
	/// at 0 or below the battle ends as a win and the director waits for the death sequence. Player
	/// damage only refreshes the HP display.
	/// </summary>
	public void SkillDamageOverTime( Damage damage , bool isEnemy )
	{
		if( isEnemy )
		{
			GameObject enemy = director.GetCurrentEnemy();
			enemy.GetComponent< CharacterLogic >().shadowEntity.health -= damage.damage;
			AnimationHandler enemyAnimationHandler = enemy.GetComponent< AnimationHandler >();
			enemyAnimationHandler.ShowDamageBoard( enemyAnimationHandler, damage );
			enemyAnimationHandler.DecreaseHPBar( enemyAnimationHandler, damage.damage );
			enemyAnimationHandler.PlayHitAnimation( enemyAnimationHandler );

			if( enemy.GetComponent< CharacterLogic >().shadowEntity.health <= 0 )
			{
				GameLogic.WaitBattleUI = true;
				BattleEnds( true );
				director.WaitDeathOpera();
			}
		}
		else
		{
			ShowMyHPChange( damage.damage );
		}
	}

	#endregion

	#region jewel controlled by player

	/// <summary>
	/// Turns the matched combos into one AttackData and starts the heal and attack coroutines for
	/// it.
	/// </summary>
	public void JewelPerformed( IEnumerable<JewelBoard.ComboInfo> comboList , int[] fivelinkcount )
	{
		AttackData comboInfo = new AttackData();

		#region set FiveLinkNum out of the block
		{
			for(int i=0;i<6;i++)
				comboInfo.fiveCounts[i]=GameLogic.FiveLinkNum[i];
		}
		#endregion

		foreach( JewelBoard.ComboInfo item in comboList )
		{
			// Combos with no jewels or a type of 6 or more are skipped. Each remaining combo adds
			// one to the combo count, its jewels plus special jewels to its type, and one set;
			// e.g. a fire combo of 3 jewels and 1 special adds 4 fire jewels.
			if( item.m_JewelNum <= 0 || ( int )item.m_type >= 6 )
			{
				continue;
			}
			++comboInfo.combo;
			comboInfo.additionalJewels[ ( int )item.m_type ] += item.m_JewelNum + item.SPJewelNum;
			++comboInfo.sets[ ( int )item.m_type ];
		}
			
		StartCoroutine( _heal( comboInfo ) );
		StartCoroutine( _attack( comboInfo ) );

		// When no enemy countdown is at 1, input returns after (attackers + 1) × 0.5 s, e.g. 1.5 s
		// for 2 attackers; when any countdown is at 1, input stays blocked, since that countdown
		// reaches zero on the enemy's next turn.
		if ((system.EnemyEntities[0].attackCoolDown != 1))
		{
			if ((system.EnemyEntities[0].skill1CoolDown != 1)&&((system.EnemyEntities[0].skill2CoolDown != 1)))
			{
				float freeTime = ((director.AttackerThisRoundCount() + 1) * 0.5f);

				StartCoroutine(ReleaseInput(freeTime));
			}
			else
			{
				print( "blocked" );
			}
		}
		else
		{
			print( "blocked" );
		}
	}

	/// <summary>
	/// Feeds a fixed combo of three fire jewels through JewelPerformed, then calls itself by name
	/// every 5 s until a round end is flagged.
	/// </summary>
	public void AutoJewel() // method for jewel auto test
	{
		List<JewelBoard.ComboInfo> comboInfo = new List<JewelBoard.ComboInfo>();
		JewelBoard.ComboInfo tmpINFO = new JewelBoard.ComboInfo();
		tmpINFO.m_type = Element.Fire;
		tmpINFO.m_JewelNum = 3;
		comboInfo.Add(tmpINFO);
		
		JewelPerformed(comboInfo,GameLogic.FiveLinkNum);
		
		if(!tmpRoundEnd)
		{
			Invoke("AutoJewel",5);
		}
	}

	public void ActiveSkillLight( int AllyIdx )
	{
		director.OpenSkillLighting( AllyIdx );
	}
	
	public void SkillTransformJewel(int fromcolor, int tocolor)
	{
		GameLogic.TransformJewelAct( fromcolor, tocolor );
	}

	public void SkillDirectDamage( Damage[] damages )
	{
		director.PlayerDirectDamageSkill( damages );
	}

	/// <summary>
	/// This and the next skill callbacks have no visual step of their own, so they call PlayEnds
	/// directly to finish the cast.
	/// </summary>
	public void SkillEnableFreeMove()
	{
		PlayEnds();
	}

	public void SkillRefreshBoard()
	{
		PlayEnds();
	}
	/// <summary>
	/// The amount is kept for PlayEnds, which adds it to the HP display when the cast ends.
	/// </summary>
	public void SkillRecover( Damage damage )
	{
		skillRecover = damage.damage;
		director.PlayDirectHealSkill( damage );
	}
	/// <summary>
	/// Pushes the enemy attack back by round turns, e.g. a countdown of 2 with round 3 becomes 5,
	/// and shows the new count.
	/// </summary>
	public void SkillDelay(int round)
	{
		GameObject enemy = director.GetCurrentEnemy();

		system.EnemyEntities[0].attackCoolDown=system.EnemyEntities[0].attackCoolDown + round;
		
		ui.EnemyRoundNum.text = system.EnemyEntities[ 0 ].attackCoolDown.ToString();

		PlayEnds();
	}
	public void SkillNotAvaliable()
	{
		PlayEnds();
		}
	
	public void DamageDealt( Damage[] damages )
	{
		// Stores on the board how many attackers hit, then plays the attacks.
		GameLogic.thisroundAttacker = damages.Length;
		director.PlayerAttacks( damages );
	}

	public void DamageTaken( Damage[] damages )
	{
		director.EnemyAttacks( damages );
	}

	/// <summary>
	/// Only flags the end and blocks input; PlayEnds acts on the flag when the current animation
	/// finishes.
	/// </summary>
	public void BattleEnds( bool win )
	{
		EnemyStopAttack();
		tmpRoundEnd = true;
		this.win = win;
		GameLogic.BlockInput();
	}

	/// <summary>
	/// Resets time scale and state. At round 0 the player starts at full health and that value is
	/// recorded; later rounds raise current health to the recorded value when the system holds
	/// less.
	/// </summary>
	public void RoundReady()
	{
		Time.timeScale = 1;
		currentState = LogicState.PlayerControl;
		if( system.CurrentRound.round != ( stageInfo.TotalLevel - 1 ) )
		{
			ui.ShowRounds( system.CurrentRound.round , stageInfo.TotalLevel );
			if( system.CurrentRound.round == 0 )
			{
				ui.ShowStartSprite( GameLogic );
			}

			RoundComboType();
		}
		else 
		{
			EnemyReadyForAttack();
		}

		if( system.CurrentRound.round == 0 )
		{
			system.CurrentRound.currentHealth = system.CurrentRound.MaxHealth;
			// local 
			TheRoundCURHP = system.CurrentRound.currentHealth;
			TheRoundMaxHP = system.CurrentRound.MaxHealth;
		}
		if( system.CurrentRound.currentHealth < TheRoundCURHP )
		{
			system.CurrentRound.currentHealth = TheRoundCURHP; // avoid mistake caused by randomly process on different platform
		}
		// The bar's max is always the round-0 max held in TheRoundMaxHP.
		ui.SetPlayerHp( system.CurrentRound.currentHealth , TheRoundMaxHP );
		system.CurrentRound.currentMaxHealth = TheRoundMaxHP;
	}

	// only used to unlock board, no input allowing
	public void PlayEnds()
	{
		// With a round end flagged, a win records the player's health, removes the enemy's screen
		// anchor and either shows the result after the last round or enters the next; a loss shows
		// the result unless the player is new.
		if( tmpRoundEnd )
		{
			if( win )
			{
				TheRoundCURHP = system.CurrentRound.currentHealth; // keep record for local player current HP

				#region win: remove the enemy's screen anchor
				GameObject enemy = director.GetCurrentEnemy();
				if( enemy != null )
				{
					Destroy( enemy.GetComponentInChildren< WorldtoScreenAnchor >() );
				}
				

				#endregion

				#region when game ends
				// The stage ends after round TotalLevel - 1, e.g. with TotalLevel 3, winning round
				// 2 shows the result.
				if( stageInfo.TotalLevel == ( system.CurrentRound.round + 1 ) )
				{
					ui.ShowGameResultScreen( win );
					if( win )
					{
						CGameAudioManager.PlayMusic( "SP_LevelBouns" );
					}
					else
					{
						CGameAudioManager.PlayMusic( "SP_LevelFail" );
					}

					battleEnd = true;
				}
				else
				{
					// WaitBattleUI is set before the next round starts, which keeps the blocker
					// branch below from running.
					GameLogic.WaitBattleUI = true;
					EnterRound( system.CurrentRound.round + 1 );
				}
				#endregion
				// win, all will be fine
				if (IsNewPlayer()) 
				{
					if( ui.teaching.WaitForWin )
					{
						ui.teaching.NextStep();
					}
				}
			}
			else
			{
				// for new player , no lose result is allowed
				if (!UIPlayerManager.Instance.NewPlayer)
				{
					ui.ShowGameResultScreen( win );
					CGameAudioManager.PlayMusic( "SP_LevelFail" );
					battleEnd = true;
				}
			}
			if (IsNewPlayer()) 
			{
				if( ui.teaching.WaitForTempRunEnd )
				{
					ui.teaching.NextStep();
				}
			}
			// dim fire board
			if (!battleEnd && IsNewPlayer()) 
			{
				ui.BlockBattle( true );
			} 
			else if ((stageInfo.TotalLevel != (system.CurrentRound.round + 1)) && !GameLogic.WaitBattleUI)
			{
				GameLogic.JewelBlocker.GetComponent<JewelBlockerControl>().Active(false);
			}
			
			// Pause makes waiting attack, cast and enemy-turn coroutines give up; EnterRound or a
			// revive sets PlayerControl again.
			currentState = LogicState.Pause;

			// A new player's loss is revived at once through the same path as choosing revive.
			if( !win )
			{
				if (IsNewPlayer()) 
				{
					GameResultChosen(false,true);
				}
			}
		}
		else
		{
			// take player's affect
			switch( currentState )
			{
				// Without a round end, the state says which action just finished; its over-time
				// effects or follow-up run, then the state returns to PlayerControl so the next
				// waiting coroutine can act. Pause returns without that reset.
				case LogicState.MyAttack:
					system.EffectOverTime();
					if (IsNewPlayer()) 
					{
						if( ui.teaching.WaitForMyAttack )
						{
							ui.teaching.NextStep();
						}
					}
					break;
				case LogicState.EnemyAttack:
					system.EnemyEffectOverTime();
					// Enemy countdown labels are refreshed after the system's over-time step, and
					// the pulse rule is applied again.
					ui.EnemyRoundNum.text = system.EnemyEntities[ 0 ].attackCoolDown.ToString();
					if( ui.EnemySkill1Num.enabled )
					{
						ui.EnemySkill1Num.text = system.EnemyEntities[ 0 ].skill1CoolDown.ToString();
					}
					if( ui.EnemySkill2Num.enabled )
					{
						ui.EnemySkill2Num.text = system.EnemyEntities[ 0 ].skill2CoolDown.ToString();
					}
					RoundLabelTweenControl();
					if (IsNewPlayer()) 
					{
						GameLogic.ReleaseInput();
					}
					if (IsNewPlayer()) 
					{
						if( ui.teaching.WaitForBattleEnd )
						{
							ui.teaching.NextStep();
						}
					}
					break;
				case LogicState.MyCastSkill:
					// Heal from a recover skill is shown only now; the board is reopened and the
					// monster UI hidden in CastActiveSkill is shown again.
					if (skillRecover != 0)
					{
						Main.Inst().GetPlayerHpPresent().CURHP += skillRecover;
						skillRecover = 0;
					}
					GameLogic.ReleaseInput();
					GameLogic.RoundReady();
					EnemyReadyForAttack();

					if (ui.MonsterUI != null)
					{
						ui.MonsterUI.SetActiveRecursively(true);
						ui.MonsterUI.GetComponent<RoundNum>().CloseUI();
					}
					break;
				case LogicState.Pause:
					return;
			}
			currentState = LogicState.PlayerControl;
		}
		
	}


	#endregion


	#region utility
	/// <summary>
	/// Called from EnterRound: clears director state, resets the gate and removes skill locks.
	/// </summary>
	private void CleanRound()
	{
		director.CleanRound();
		currentState = LogicState.PlayerControl;

		CleanSkillLock();
	}

	/// <summary>
	/// Writes 1 for a win into the cross-scene int table, adding the key when absent, then loads
	/// the relay scene.
	/// </summary>
	void Win()
	{
		if( CrossSceneDataModel.Instance.intTable.ContainsKey( "BattleResult" ) )
		{
			CrossSceneDataModel.Instance.intTable[ "BattleResult" ] = 1;
		}
		else
		{
			CrossSceneDataModel.Instance.intTable.Add( "BattleResult" , 1 );
		}
		Application.LoadLevel( "UIRelayScene" );
	}

	/// <summary>
	/// Same as Win, with 0 for a loss.
	/// </summary>
	void Lose()
	{
		if( CrossSceneDataModel.Instance.intTable.ContainsKey( "BattleResult" ) )
		{
			CrossSceneDataModel.Instance.intTable[ "BattleResult" ] = 0;
		}
		else
		{
			CrossSceneDataModel.Instance.intTable.Add( "BattleResult" , 0 );
		}
		Application.LoadLevel( "UIRelayScene" );
	}
	#endregion

	#region get system
	public BattleSystem GetBattleSystem()
	{
		return system;
	}

	#endregion

	#region coroutine


	// handle my main attack
	IEnumerator _attack( AttackData comboInfo )
	{
		#region compute sum of attack at idle, process as one time attack also solve ordering problem
		// The first coroutine becomes the pending attack and waits; any started while one is
		// pending merges its data into it and ends. The pending object is the one passed to
		// Attack, so merges made during the wait are included.
		if( currentComboInfo == null )
		{
			currentComboInfo = comboInfo;			
		}
		else
		{
			MergeAtkData( currentComboInfo , comboInfo );
			yield break;
		}
		#endregion
		// Waits for PlayerControl or Pause, so an attack never starts during another action; Pause
		// drops it, and the pending slot is cleared either way.
		while( currentState != LogicState.PlayerControl && currentState != LogicState.Pause )
		{
			yield return null;
		}
		#region teaching
		if (IsNewPlayer()) 
		{
			if( ui.teaching.WaitForMyAttackAct )
			{
				ui.teaching.NextStep();				
			}
			// A new player's attack waits until the teaching step is acknowledged.
			while( ui.teaching.WaitForMyAttackAct )
			{
				yield return null;
			}
		}
		#endregion
		if( currentState != LogicState.Pause )
		{
			currentState = LogicState.MyAttack;
			Attack( comboInfo );
		}
		currentComboInfo = null;
	}

	/// <summary>
	/// Adds jewels and sets per type and ORs the attack-all flags, e.g. 3 fire jewels merged with 4
	/// give 7. It loops by src's array length, so dest's arrays must be at least as long.
	/// </summary>
	void MergeAtkData( AttackData dest , AttackData src )
	{
		for( int i = 0; i < src.additionalJewels.Length; ++i )
		{
			dest.additionalJewels[ i ] += src.additionalJewels[ i ];
			dest.attackAll[ i ] = dest.attackAll[ i ] || src.attackAll[ i ];
			dest.sets[ i ] += src.sets[ i ];
		}
		dest.combo += src.combo;
	}

	// cast the skill from my minecard
	IEnumerator _castSkill( int generalIdx )
	{
		// Same gate as _attack; only the skill animation starts here, and the cast itself happens
		// in OnShowSkillAnimationEnd.
		while( currentState != LogicState.PlayerControl && currentState != LogicState.Pause )
		{
			yield return null;
		}
		if( currentState != LogicState.Pause )
		{
			currentState = LogicState.MyCastSkill;
			skillGeneralIdx = generalIdx;
			EnemyStopAttack();
			if (IsNewPlayer()) 
			{
				GameLogic.BlockInput();
			}
			#region active skill
			// Head effects are silenced during the animation and restored in
			// OnShowSkillAnimationEnd.
			foreach( CharHeadController chc in GameObject.Find( "GameChar2DHead" ).GetComponentsInChildren< CharHeadController >() )
			{
				chc.MakeSFXQuiet( true );
			}
			ui.ShowSkillAnimation(
				stageInfo.mineGenerals[ generalIdx ].HeadID , 
				stageInfo.mineGenerals[ generalIdx ].Main_Elements , 
				stageInfo.mineGenerals[ generalIdx ].ID , 
				stageInfo.mineGenerals[ generalIdx ].ActiveSkill_ID , 
				stageInfo.mineGenerals[ generalIdx ].level , 
				stageInfo.mineGenerals[ generalIdx ].skillCD
			);
			#endregion
		}
	}

	// generate enemy, when necessary, or enemy's turn comes
	IEnumerator _enemyAttack()
	{
		// The first call only counts; from the second on, the turn waits for PlayerControl with
		// fever off, or for Pause, which cancels it.
		totalround++;
		if( totalround > 1 )
		{
			while( ( currentState != LogicState.PlayerControl || feverNow ) && currentState != LogicState.Pause )
			{
				yield return null;
			}
			if( currentState != LogicState.Pause )
			{
				currentState = LogicState.EnemyAttack;

				// The label shows the countdown one lower before EnemyAttack runs.
				ui.EnemyRoundNum.text = ( system.EnemyEntities[ 0 ].attackCoolDown - 1 ).ToString();
				RoundLabelTweenControl();

				yield return new WaitForSeconds(0.01f);

				if (IsNewPlayer()) 
				{
					while( ui.teaching.WaitForEnemyAttack )
					{
						yield return null;
					}
				}

				EnemyAttack();
			}
		}
	}
	/// <summary>
	/// Healing may run during the player attack or a cast, but not during the enemy turn or Pause.
	/// It uses only this combo, not data merged by _attack.
	/// </summary>
	IEnumerator _heal( AttackData comboInfo )
	{
		while( currentState != LogicState.PlayerControl && 
			currentState != LogicState.MyAttack && 
			currentState != LogicState.MyCastSkill )
		{
			yield return null;
		}
		Heal( comboInfo );
	}

	/// <summary>
	/// The daze animation waits until the board is idle.
	/// </summary>
	IEnumerator _enemyDaze()
	{
		while( currentState != LogicState.PlayerControl )
		{
			yield return null;
		}
		director.PlayDazeAnimation();
	}

	#endregion

	/// <summary>
	/// Enabling also destroys an object named UIRelaySceneObject, if one is found, before the
	/// cameras switch on.
	/// </summary>
	void EnableCamera( bool enable )
	{
		print( "camera enable:" + enable );
		if( enable )
		{
			GameObject go = GameObject.Find( "UIRelaySceneObject" );
			if( go )
			{
				DestroyImmediate( go );
			}
		}
		foreach( Camera cam in workingCamera )
		{
			cam.enabled = enable;
		}
	}

	/// <summary>
	/// Holds back the enemy turn and dazes the enemy once the board is idle.
	/// </summary>
	public void OnEnterFever()
	{
		feverNow = true;
		StartCoroutine( _enemyDaze() );
	}

	/// <summary>
	/// Clearing the flag lets a held enemy turn go ahead.
	/// </summary>
	public void OnLeaveFever()
	{
		director.PlayWaitAnimation();
		feverNow = false;
	}

	public void OnJewelMoveFinished()
	{
		StartCoroutine( _enemyAttack() );
	}

	/// <summary>
	/// Input returns after 2 s only if the player still has health; otherwise it stays blocked.
	/// </summary>
	public void OnEnemyDealDamage( int id )
	{
		if( system.CurrentRound.currentHealth > 0 )
		{
			GameLogic.ReleaseInput(2.0f);
		}
	}

	/// <summary>
	/// The HP bar is set from the round's health and the negated value is shown, e.g. damage 50
	/// shows -50.
	/// </summary>
	void ShowMyHPChange( int damage )
	{
		Main.Inst().GetPlayerHpPresent().CURHP = system.CurrentRound.currentHealth;
		GameLogic.ShowHealNumber( -damage );
	}

	/// <summary>
	/// Forwards to the teaching logic only when it exists.
	/// </summary>
	public void OnJewelMoveStart()
	{
		if (ui.teaching != null) 
		{
			ui.teaching.OnJewelMoveFinished();
		}
	}

	public void OnNewPlayerRedo( int caseID )
	{
		ui.teaching.OnRedoCase( caseID );
	}

	public void OnNewPlayerFinishMove()
	{
		ui.teaching.EnableMask( false );
	}

	/// <summary>
	/// Shows the buff icon on the monster panel for target 22 or on the player panel for target 0;
	/// icon name "0" and other targets show nothing. OnSkillpassed hides the same icon.
	/// </summary>
	public void OnSkillSetup( SkillInfo info )
	{
		if( info.EffectIconName != "0" && ui != null && ui.MonsterBuff != null )
		{
			if( info.target == 22 )
			{
				ui.MonsterBuff.ActiveEffectUI( info.EffectIconName , true );
			}
			else if( info.target == 0 )
			{
				ui.PlayerBuff.ActiveEffectUI( info.EffectIconName , true );
			}
		}
	}

	public void OnSkillpassed( SkillEntity ske )
	{
		if( ske.Info.EffectIconName != "0" && ui != null && ui.MonsterBuff != null )
		{
			if( ske.Info.target == 22 )
			{
				ui.MonsterBuff.ActiveEffectUI( ske.Info.EffectIconName , false );
			}
			else if( ske.Info.target == 0 )
			{
				ui.PlayerBuff.ActiveEffectUI( ske.Info.EffectIconName , false );
			}
		}
	}

	public void OnEnemyHit()
	{
		StartCoroutine( GameLogic.ShowHitWarning( 1.0f ) );
	}

	/// <summary>
	/// Reopens the board after the delay unless a round end was flagged meanwhile or the player is
	/// new.
	/// </summary>
	private IEnumerator ReleaseInput( float sec )
	{
		yield return new WaitForSeconds( sec );
		if( !tmpRoundEnd && !IsNewPlayer())
		{
			ui.BlockBattle( false );
			GameLogic.ReleaseInput();
		}
	}

	/// <summary>
	/// IDs above 105 index the list from 106, e.g. 107 gives "ab"; lower IDs fall in groups of
	/// four: 1–4 "fs", 5–8 "ab", up to 33–36 "toy". IDs 37 to 105 log an error and return an empty
	/// string.
	/// </summary>
	private string GetAttackWeaponName( int animationID )
	{
		string[] weapons = new string[] 
		{ 
			"fs", "ab", "mh", "mb", "sw", "fist", "sh", "nj", "toy"
		};
		int anime = animationID;
		if( anime > 105 )
		{
			anime -= 106;
			return weapons[ anime ];
		}
		for( int i = 0; i < 9; ++i )
		{
			if( anime < ( i + 1 ) * 4 + 1 )
			{
				return weapons[ i ];
			}
		}
		Debug.LogError( "Unknown weapon id: " + animationID );
		return string.Empty;
	}

	/// <summary>
	/// Elements other than the five listed give an empty name.
	/// </summary>
	private string GetElementName( Element ele )
	{
		string element = string.Empty;
		switch( ele )
		{
		case Element.Fire:
			element = "fire";
			break;
		case Element.Water:
			element = "water";
			break;
		case Element.Wood:
			element = "wind";
			break;
		case Element.Lightness:
			element = "earth";
			break;
		case Element.Dark:
			element = "black";
			break;
		}
		return element;
	}

	/// <summary>
	/// Loads the asset only when the model lacks it and records it if loaded, so unloading later
	/// touches only assets this scene brought in.
	/// </summary>
	private void _PreloadAsset( string name )
	{
		if( !AssetModel.Instance.IsAssetExisted( name ) )
		{
			Object obj = AssetModel.Instance.GetAsset( name );
			if( obj != null )
			{
				m_UnloadList.Add( name );
			}
		}
	}
	/// <summary>
	/// Collects the names in the SP1 to SP4 slots of every frame of the named entry's data of the
	/// given type; an unknown entry adds nothing. _PreloadPrefabs walks the same data and loads
	/// instead of collecting, so the two must change together.
	/// </summary>
	private void _GetPreloadPrefabsAssetName( string bscName , BscDataType dataType , List< string > tagList )
	{
		if( !AnimationData.mBSCData.mFullDataList.ContainsKey( bscName ) )
		{
			return;
		}
		foreach( BscData bsc in AnimationData.mBSCData.mFullDataList[ bscName ].mDataList )
		{
			if( bsc.mDataType != dataType )
			{
				continue;
			}
			foreach ( BscFrameData bfd in bsc.mFrameDataList )
			{
				if( bfd.SP1 != null && bfd.SP1.Length > 0 )
				{
					tagList.Add( bfd.SP1 );
				}
				if( bfd.SP2 != null && bfd.SP2.Length > 0 )
				{
					tagList.Add( bfd.SP2 );
				}
				if( bfd.SP3 != null && bfd.SP3.Length > 0 )
				{
					tagList.Add( bfd.SP3 );
				}
				if( bfd.SP4 != null && bfd.SP4.Length > 0 )
				{
					tagList.Add( bfd.SP4 );
				}
			}
		}
	}
	private void _PreloadPrefabs( string bscName , BscDataType dataType )
	{
		if( !AnimationData.mBSCData.mFullDataList.ContainsKey( bscName ) )
		{
			return;
		}
		foreach( BscData bsc in AnimationData.mBSCData.mFullDataList[ bscName ].mDataList )
		{
			if( bsc.mDataType != dataType )
			{
				continue;
			}
			foreach ( BscFrameData bfd in bsc.mFrameDataList )
			{
				if( bfd.SP1 != null && bfd.SP1.Length > 0 )
				{
					_PreloadAsset( bfd.SP1 );
				}
				if( bfd.SP2 != null && bfd.SP2.Length > 0 )
				{
					_PreloadAsset( bfd.SP2 );
				}
				if( bfd.SP3 != null && bfd.SP3.Length > 0 )
				{
					_PreloadAsset( bfd.SP3 );
				}
				if( bfd.SP4 != null && bfd.SP4.Length > 0 )
				{
					_PreloadAsset( bfd.SP4 );
				}
			}
		}
	}

	/// <summary>
	/// Generals with animationID 37 or more are skipped. Names follow weapon and element, e.g.
	/// animationID 6 with Fire gives "sp_ab_bwait_000", "sp_ab_fire_attack01" to "03" and
	/// "sp_ab_fire_skill01" to "sp_ab_fire_skill11".
	/// </summary>
	private void _GetPreloadGeneralAssetName( General general , List< string > tagList )
	{
		if( general.animationID >= 37 )
		{
			return;
		}
		string weapon = "sp_" + GetAttackWeaponName( general.animationID );
		_GetPreloadPrefabsAssetName( weapon + "_bwait_000" , BscDataType.Take , tagList );
		_GetPreloadPrefabsAssetName( weapon + "_bwait_002" , BscDataType.Take , tagList );
		_GetPreloadPrefabsAssetName( weapon + "_bwait_003" , BscDataType.Take , tagList );
		_GetPreloadPrefabsAssetName( weapon + "_dead_000" , BscDataType.Take , tagList );
		_GetPreloadPrefabsAssetName( weapon + "_hit_000" , BscDataType.Take , tagList );
		_GetPreloadPrefabsAssetName( weapon + "_move_001" , BscDataType.Take , tagList );

		string element = weapon + "_" + GetElementName( general.main );
		string atkPrefix = element + "_attack0";

		for( int i = 1; i <= 3; ++i )
		{
			_GetPreloadPrefabsAssetName( atkPrefix + i , BscDataType.Take , tagList );
			_GetPreloadPrefabsAssetName( atkPrefix + i , BscDataType.Hit , tagList );
			_GetPreloadPrefabsAssetName( atkPrefix + i , BscDataType.SFX , tagList );
			_GetPreloadPrefabsAssetName( atkPrefix + i , BscDataType.Sound , tagList );
		}

		string skillPrefix = element + "_skill";

		for( int i = 1; i <= 11; ++i )
		{
			string tag = skillPrefix;
			// Pads single digits, so 9 gives "skill09" and 10 gives "skill10".
			if( i < 10 )
			{
				tag += "0" + i;
			}
			else
			{
				tag += i;
			}
			_GetPreloadPrefabsAssetName( tag , BscDataType.Take , tagList );
			_GetPreloadPrefabsAssetName( tag , BscDataType.Hit , tagList );
			_GetPreloadPrefabsAssetName( tag , BscDataType.SFX , tagList );
			_GetPreloadPrefabsAssetName( tag , BscDataType.Sound , tagList );
		}
	}
	/// <summary>
	/// Loads, name for name, what _GetPreloadGeneralAssetName lists.
	/// </summary>
	private void _PreloadGeneral( General general )
	{
		if( general.animationID >= 37 )
		{
			return;
		}
		string weapon = "sp_" + GetAttackWeaponName( general.animationID );
		_PreloadPrefabs( weapon + "_bwait_000" , BscDataType.Take );
		_PreloadPrefabs( weapon + "_bwait_002" , BscDataType.Take );
		_PreloadPrefabs( weapon + "_bwait_003" , BscDataType.Take );
		_PreloadPrefabs( weapon + "_dead_000" , BscDataType.Take );
		_PreloadPrefabs( weapon + "_hit_000" , BscDataType.Take );
		_PreloadPrefabs( weapon + "_move_001" , BscDataType.Take );

		string element = weapon + "_" + GetElementName( general.main );
		string atkPrefix = element + "_attack0";

		for( int i = 1; i <= 3; ++i )
		{
			_PreloadPrefabs( atkPrefix + i , BscDataType.Take );
			_PreloadPrefabs( atkPrefix + i , BscDataType.Hit );
			_PreloadPrefabs( atkPrefix + i , BscDataType.SFX );
			_PreloadPrefabs( atkPrefix + i , BscDataType.Sound );
		}

		string skillPrefix = element + "_skill";

		for( int i = 1; i <= 11; ++i )
		{
			string tag = skillPrefix;
			if( i < 10 )
			{
				tag += "0" + i;
			}
			else
			{
				tag += i;
			}
			_PreloadPrefabs( tag , BscDataType.Take );
			_PreloadPrefabs( tag , BscDataType.Hit );
			_PreloadPrefabs( tag , BscDataType.SFX );
			_PreloadPrefabs( tag , BscDataType.Sound );
		}
	}
	
	/// <summary>
	/// List for the asset task: fixed sounds and effects, each player and enemy general's animation
	/// assets, each enemy's weapon ID, and two more fixed names.
	/// </summary>
	private void _GetPreloadResourceAssetName( List< string > tagList )
	{
		tagList.Add( "SP_GetItem" );
		tagList.Add( "SP_Combo1" );
		tagList.Add( "SP_Combo2" );
		tagList.Add( "SP_Combo3" );
		tagList.Add( "SP_Combo4" );
		tagList.Add( "SP_Combo5" );
		tagList.Add( "SP_Combo6" );
		tagList.Add( "SP_Combo7" );
		tagList.Add( "SP_Combo8" );
		tagList.Add( "SP_Combo9" );
		tagList.Add( "SP_Combo10" );
		tagList.Add( "SP_Combo11" );
		tagList.Add( "SP_EnergyCharge" );
		tagList.Add( "SP_JewelMoveSound" );
		tagList.Add( "SP_JewelMoveSound_2" );
		tagList.Add( "SP_LightingSound" );
		tagList.Add( "SP_LightingSound2" );
		tagList.Add( "SP_LightingSound3" );
		tagList.Add( "SP_BossArise" );
		tagList.Add( "SP_Boss_rhythm" );
		tagList.Add( "Cat_angry" );
		tagList.Add( "ui_skill_006" );

		for( int i = 0; i < stageInfo.mineGenerals.Length; ++i )
		{
			_GetPreloadGeneralAssetName( stageInfo.mineGenerals[ i ] , tagList );
		}

		for( int i = 0; i < stageInfo.enemyGenerals.Length; ++i )
		{
			for( int j = 0; j < stageInfo.enemyGenerals[ i ].Length; ++j )
			{
				_GetPreloadGeneralAssetName( stageInfo.enemyGenerals[ i ][ j ] , tagList );
				tagList.Add( stageInfo.enemyGenerals[ i ][ j ].weaponID );
			}
		}

		tagList.Add( "catHead" );
		tagList.Add( "msjhbd" );
	}
	/// <summary>
	/// Unloads the fixed sound list on destroy, including music tracks this scene plays, whether or
	/// not this scene loaded them.
	/// </summary>
	private void _UnloadResourceAssets()
	{
		var assets = new List< string >{
			"SP_GetItem",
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
			"SP_Combo11",
			"SP_EnergyCharge",
			"SP_JewelMoveSound",
			"SP_JewelMoveSound_2",
			"SP_LightingSound",
			"SP_LightingSound2",
			"SP_LightingSound3",
			"SP_LevelBonus",
			"SP_LevelFail",
			"SP_BossArise",
			"SP_Battle_rhythm",
			"SP_Boss_rhythm",
			"SP_Battle_ing_old",
			"SP_Battle_ing",
			"Cat_angry",
			"ui_skill_006",
		};
		AssetModel.Instance.UnloadAsset( assets.ToArray() );
	}

	/// <summary>
	/// Runs once the asset task completes: loads the fixed names, then general and weapon assets,
	/// and sets up fonts last.
	/// </summary>
	private void _PreloadResource()
	{
		_PreloadAsset( "SP_GetItem" );
		_PreloadAsset( "SP_Combo1" );
		_PreloadAsset( "SP_Combo2" );
		_PreloadAsset( "SP_Combo3" );
		_PreloadAsset( "SP_Combo4" );
		_PreloadAsset( "SP_Combo5" );
		_PreloadAsset( "SP_Combo6" );
		_PreloadAsset( "SP_Combo7" );
		_PreloadAsset( "SP_Combo8" );
		_PreloadAsset( "SP_Combo9" );
		_PreloadAsset( "SP_Combo10" );
		_PreloadAsset( "SP_Combo11" );
		_PreloadAsset( "SP_EnergyCharge" );
		_PreloadAsset( "SP_JewelMoveSound" );
		_PreloadAsset( "SP_JewelMoveSound_2" );
		_PreloadAsset( "SP_LightingSound" );
		_PreloadAsset( "SP_LightingSound2" );
		_PreloadAsset( "SP_LightingSound3" );
		_PreloadAsset( "SP_BossArise" );
		_PreloadAsset( "SP_Boss_rhythm" );
		_PreloadAsset( "Cat_angry" );
		_PreloadAsset( "ui_skill_006" );

		for( int i = 0; i < stageInfo.mineGenerals.Length; ++i )
		{
			_PreloadGeneral( stageInfo.mineGenerals[ i ] );
		}

		for( int i = 0; i < stageInfo.enemyGenerals.Length; ++i )
		{
			for( int j = 0; j < stageInfo.enemyGenerals[ i ].Length; ++j )
			{
				_PreloadGeneral( stageInfo.enemyGenerals[ i ][ j ] );
				_PreloadAsset( stageInfo.enemyGenerals[ i ][ j ].weaponID );
			}
		}

		_InitFontData();
	}

	/// <summary>
	/// Points the battle font at the menu font's material, gives both the dynamic font from the
	/// asset model, and puts the cat head texture on its material and atlas.
	/// </summary>
	private void _InitFontData()
	{
		GameObject font36 = Resources.Load( "Localization/MainFont36" ) as GameObject;
		GameObject font24 = Resources.Load( "Localization/simpleChinese/Font/cnFont" , typeof( GameObject ) ) as GameObject;
		
		UIFont battleFont = font36.GetComponent< UIFont >();
		UIFont menuFont = font24.GetComponent< UIFont >();
		
		battleFont.material = font24.GetComponent< UIFont >().material;
		battleFont.dynamicFont = AssetModel.Instance.GetAsset( CommonData.GameFontAssetName ) as UnityEngine.Font;
		menuFont.dynamicFont = AssetModel.Instance.GetAsset( CommonData.GameFontAssetName ) as UnityEngine.Font;
		
		Material catheadMat = Resources.Load( "CatHead/catHead" , typeof( Material ) ) as Material;
		GameObject catHeadGO = Resources.Load( "CatHead/catHead" , typeof( GameObject ) ) as GameObject;
		catheadMat.mainTexture = AssetModel.Instance.GetAsset(CommonData.GameCatHeadAssetName) as Texture;
		
		UIAtlas header = catHeadGO.GetComponent< UIAtlas >();
		header.spriteMaterial = catheadMat;
	}

	/// <summary>
	/// Releases each asset this scene loaded itself, one call per name.
	/// </summary>
	private void _UnloadResource()
	{
		for( int i = 0; i < m_UnloadList.Count; ++i )
		{
			AssetModel.Instance.UnloadAsset( new string[]{ m_UnloadList[ i ] } );
		}
	}

	/// <summary>
	/// Per-account setting, 1 by default; 0 turns the pause handling off. Pausing schedules the
	/// four notification types and resuming cancels them.
	/// </summary>
	private void OnApplicationPause( bool bPause )
	{
		int bNotification = PlayerPrefs.GetInt( UIPlayerManager.Instance.AccountStr
			+ "PushNotification" , 1 );
		if( bNotification == 0 )
		{
			return;
		}
		if( bPause )
		{
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.Stamina );
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.Activity );
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.DailyGift );
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.NoLogin );
		}
		else
		{
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.Stamina );
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.Activity );
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.DailyGift );
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.NoLogin );
		}
	}

	/// <summary>
	/// On quit the four notifications are scheduled when enabled and cancelled otherwise.
	/// </summary>
	private void OnApplicationQuit()
	{
		int bNotification = PlayerPrefs.GetInt( UIPlayerManager.Instance.AccountStr
			+ "PushNotification" , 1 );
		if( bNotification > 0 )
		{
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.Stamina );
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.Activity );
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.DailyGift );
			LocalNotificationManager.PushNotificationByType( LocalNotificationManager.NotificationType.NoLogin );
		}
		else
		{
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.Stamina );
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.Activity );
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.DailyGift );
			LocalNotificationManager.CancelNotificationByType( LocalNotificationManager.NotificationType.NoLogin );
		}
	}

	/// <summary>
	/// States of the action gate: coroutines wait for PlayerControl, each action sets its own state
	/// while it runs, and Pause ends the waiting.
	/// </summary>
	enum LogicState : int
	{
		PlayerControl = 0 ,
		MyAttack ,
		MyCastSkill ,
		EnemyAttack ,
		EnemyCastSkill ,
		EnemyCastSkill2 ,
		Pause ,
		Count
	}
}
