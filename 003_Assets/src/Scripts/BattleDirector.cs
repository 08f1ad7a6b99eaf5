/*
 * Drives a turn-based battle scene: it spawns ally and enemy characters for each round, turns
 * damage results into Opera scripts for the Director component to play, and moves a small state
 * machine on each time the Director reports that an opera has finished. InitialLevel builds the
 * shared SceneData and registers PlayEnds as the Director's completion callback.
 * GenerateGenerals(true) must run for the allies before EnterRound spawns the enemies, because the
 * enemy pass fills the target-map rows and damage slots that the ally pass created. Attack and
 * skill methods set a PlayState and play an opera; PlayEnds then picks the next step from that
 * state: queued attack packets, the death-wait opera, treasure drops, then the idle waiting opera.
 * Progress is reported through cbDelegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Game;

/// <summary>
/// Expects a Director and a BattleSceneUI component on the same GameObject.
/// </summary>
public class BattleDirector : MonoBehaviour {
	
	/// <summary>
	/// States of the play sequence. PlayEnds switches on the current value to choose what follows a
	/// finished opera, and Avaliable marks that nothing is playing, so the round coroutines may
	/// proceed.
	/// </summary>
	private enum PlayState{
		Avaliable,		//avaliable to play next
		Waiting,
		MyAttack,
		EnemyAttack,
		EnemyCastSkill,
		EnemyCastSkill2,
		MySkill,
		TurnTreasure,
		BossEnter,
		WaitDeath,
		Count
	}
	/// <summary>
	/// Kinds of generated action scripts; GetActionSet maps each one to a resource path under
	/// Opera/.
	/// </summary>
	public enum ScriptType{
		EnemyWaiting,
		CameraWaiting,
		AllyAttack1,
		AllyAttack2,
		AllyAttack3,
		EnemyAttack,
		AllySkill,
		Count
	}

	/// <summary>
	/// One queued step of a multi-step player attack: the opera, plus the ally and enemy indices
	/// that PlayEnds copies into sceneData just before handing the opera to the Director.
	/// </summary>
	public class OperaPacket
	{
		public Opera opera;
		public int allyTarget;
		public int enemyTarget;
	}

	/// <summary>
	/// Hooks for the battle's controller. RoundReady is raised once the scene is idle at the start
	/// of a round or after the boss entrance; PlayEnds is raised when a waiting opera finishes.
	/// </summary>
	public interface CallbackDelegate
	{
		void RoundReady();
		void PlayEnds();
	}

	public StageInfo stageInfo;
	
	/// <summary>
	/// Index into stageInfo.enemyGenerals; the last index is treated as the boss round.
	/// </summary>
	int currentRound;
	
	GameObject[] generals;
	GameObject[] enemies;
	public Camera controlCamera;
	GameObject lightGameObject;
	public PositionTeam teamPosition;
	public PositionTeam enemyPosition;
	public PositionTeam cameraPosition;
	public Transform path;
	public GameObject MonsterUIAnchorPref;
	public GameObject Blob;
	public GameMenu gameMenu;

	/// <summary>
	/// Number of damage entries in the most recent PlayerAttacks call.
	/// </summary>
	int AttackerThisRound;
	
	SceneData sceneData;

	/// <summary>
	/// Drop info keyed first by round, then by enemy index within that round.
	/// </summary>
	Dictionary<int, Dictionary<int, GameEnemyDropInfo>> enemyDropMap;
	
	Director director;

	/// <summary>
	/// Remaining packets of the current player attack; PlayEnds dequeues one for each finished
	/// opera.
	/// </summary>
	Queue<OperaPacket> playQueue = new Queue<OperaPacket>();
	PlayState playState = PlayState.Avaliable;

	public CallbackDelegate cbDelegate;

	/// <summary>
	/// Cache of parsed action scripts keyed by script path; GetActionSet hands out copies of the
	/// lists.
	/// </summary>
	Dictionary<string, ActionSet> actionSetMap = new Dictionary<string, ActionSet>();

    public int CurrentRound
    {
        get
        {
            return currentRound;
        }
        set
        {
            currentRound = value;
        }
    }

	/// <summary>
	/// Creates a disabled point light that is reused to highlight an ally using a skill, builds the
	/// drop machinery, and creates the asset list that CreateCharacter appends to, so Start must
	/// run before any character is spawned.
	/// </summary>
	void Start()
	{
		lightGameObject = new GameObject("The Skill Light");
		lightGameObject.AddComponent<Light>();
		lightGameObject.light.color = Color.white;
		lightGameObject.light.type = LightType.Point;
		lightGameObject.light.intensity = 0.6f;
		lightGameObject.SetActive(false);
        SetupBattleDrop();
		assetLoadedList = new List<UnityEngine.Object>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Prefab assets instantiated by CreateCharacter, unloaded together in OnDestroy.
	/// </summary>
	public List<UnityEngine.Object> assetLoadedList;
	/// <summary>
	/// Releases what the scene loaded: the character assets, animation pack 200 loaded by
	/// GenerateGenerals, and object references registered against this component.
	/// </summary>
	void OnDestroy()
	{
		AssetModel.Instance.UnloadAsset(assetLoadedList.ToArray());
		assetLoadedList.Clear();
		AssetModel.Instance.ReleaseAnimationPack(200);
		MRelease.ClearAllObjectPoint(this);
	}

	void OnGUI()
	{
	}

	/// <summary>
	/// One flag per enemy of the round, set once PlayTreasureSFX has handled that enemy's drop so
	/// the drop is not spawned again on later passes; each GenerateGenerals call reallocates it.
	/// </summary>
	bool[] treasureTurned;
	/// <summary>
	/// Must be called before any characters are generated: it builds the SceneData shared with the
	/// Director and registers PlayEnds as the Director's completion callback, which is what drives
	/// the state machine.
	/// </summary>
	public void InitialLevel(StageInfo info, PoseTable poseTable, Dictionary<int, Dictionary<int, GameEnemyDropInfo>> enemyDrop)
	{
		stageInfo = info;

		sceneData = new SceneData();
		sceneData.allyPosition = teamPosition;
		sceneData.enemyPosition = enemyPosition;
		sceneData.cameraPosition = cameraPosition;
		sceneData.camera = controlCamera.GetComponent<CharacterMotor>();
		sceneData.poseTable = poseTable;

		enemyDropMap = enemyDrop;

		Director.PlayEnds callback = new Director.PlayEnds(PlayEnds);
		director = GetComponent<Director>();
		director.sceneData = sceneData;
		director.playEnds = callback;
	}

	/// <summary>
	/// Expects enemies to have been generated; returns null only when the round has no enemies.
	/// </summary>
	public GameObject GetCurrentEnemy()
	{
		if (enemies.Length > 0)
			return enemies[0];
		return null;
	}
	/// <summary>
	/// Spawns the enemies of the given round, then waits until the scene is idle. The last round
	/// plays the boss entrance first; other rounds raise RoundReady directly. Example: with 3 enemy
	/// rounds, round 2 is the boss round.
	/// </summary>
	public void EnterRound(int round)
	{
		currentRound = round;
		GenerateGenerals();
		if (round == stageInfo.enemyGenerals.Length - 1)
			StartCoroutine(PlayBossEnterOpera());
		else
			StartCoroutine(WaitForRound());
	}
	/// <summary>
	/// Spawns one side: true builds the allies from mineGenerals, false builds the enemies of
	/// currentRound. Allies must be built first, because the enemy pass sizes each targetMap row
	/// and each ally's damages array to the enemy count.
	/// </summary>
	public void GenerateGenerals(bool mySide = false)
	{
		General[] characters = mySide? stageInfo.mineGenerals : stageInfo.enemyGenerals[currentRound];
        PositionTeam team = mySide ? teamPosition : enemyPosition;
		if (mySide)
			generals = new GameObject[characters.Length];
		else
			enemies = new GameObject[characters.Length];

        GameObject[] ga = mySide ? generals : enemies;
        int num = ga.Length;

        List<int> animationIDList = new List<int>();
        for (int i = 0; i < num; i++)
        {
            animationIDList.Add(characters[i].animationID);
        }

        // Preloads every animation this side uses into pack 200 before any character is
        // instantiated.
        AssetModel.Instance.LoadAnimationPack(200, animationIDList);

        CharacterMotor[] motors = new CharacterMotor[num];

		for (int i = 0; i < num; i++)
        {
		    ga[i] = CreateCharacter(characters[i]);

		    // Slot i of the team layout, formation 0.
		    ga[i].transform.localPosition = team.GetPosition(0, i);
		    ga[i].transform.localEulerAngles = team.GetRotation(0, i);
		    motors[i] = ga[i].GetComponent<CharacterMotor>();
		    ga[i].GetComponent<CharacterLogic>().idx = i;

		    // Enemies also get their drop info, a shadow blob and an HP UI.
		    if (!mySide) SetupEnemy(i);
		}

		treasureTurned = new bool[num];

		if (mySide)
		{
			sceneData.allies = motors;
			// One row per ally; the rows stay null until the enemy pass fills them.
			sceneData.targetMap = new int[sceneData.allies.Length][];
		}
		else
		{
			// Each row holds one flag per enemy, set to 1 when that ally strikes that enemy.
			for (int i=0; i < sceneData.targetMap.Length; i++)
				sceneData.targetMap[i] = new int[num];
			
			sceneData.enemies = motors;
			
			foreach (CharacterMotor character in sceneData.allies)
				character.GetComponent<CharacterLogic>().damages = new Damage[sceneData.enemies.Length];
			
			// Starts the idle opera as soon as the enemies exist.
			PlayDefaultOpera();
		}
	}
    /// <summary>
    /// Number of spawned drops not yet collected. PlayTreasureSFX increments it, DroppingCollected
    /// decrements it, and the sequence continues when it reaches zero.
    /// </summary>
    int bdRemains;
	/// <summary>
	/// Queues the assembled attack packets, sets MyAttack and calls PlayEnds directly, so its
	/// default branch dequeues and plays the first packet. Each later packet starts when the
	/// Director reports the previous one finished. The loop only counts and logs each hit, using
	/// names when the index is in range.
	/// </summary>
	public void PlayerAttacks(Damage[] damages)
	{
		SetupAllyTarget(damages);

		OperaPacket[] operas = new AssemblePlayerAttackOpera(this).Assemble(damages);
		foreach (OperaPacket pac in operas)
		{
			playQueue.Enqueue(pac);
		}
		playState = PlayState.MyAttack;
		PlayEnds();
		AttackerThisRound = 0;

		for (int i = 0; i < damages.Length; i++)
		{
			AttackerThisRound++;
			Damage d = damages[i];
			string source = generals != null && d.source < generals.Length? generals[d.source].name :  d.source.ToString();
			string target = enemies != null && d.target < enemies.Length? enemies[d.target].name : d.target.ToString();
			Debug.Log(source + " attacked " + target + " and caused "+ d.damage + " " + d.element + " damage.");
			if (d.causeDeath)
				Debug.Log(target + " is dead.");
		}
	}
	
	public int AttackerThisRoundCount()
	{
		return AttackerThisRound;
	}
	
	/// <summary>
	/// Plays a skill whose actor is the source of damages[0]. All entries feed the target map and
	/// the log. Empty script lists are inserted for the allies before that source, so the skill's
	/// scripts land at the source's index. When the skill's actionSet is "0", nothing plays and
	/// playState is left unchanged.
	/// </summary>
	public void PlayerDirectDamageSkill(Damage[] damages)
	{
		SetupAllyTarget(damages);
		for (int i = 0; i < damages.Length; i++)
		{
			Damage d = damages[i];
			string source = generals != null && d.source < generals.Length ? generals[d.source].name : d.source.ToString();
			string target = enemies != null && d.target < enemies.Length ? enemies[d.target].name : d.target.ToString();
			Debug.Log(source + " used skill striking " + target + " and caused " + d.damage + " " + d.element + " damage.");
			if (d.causeDeath)
				Debug.Log(target + " is dead.");

		}
		Opera o = new Opera();
		Damage specialAlly = damages[0];
		// Example: a source of 2 gives two empty lists for allies 0 and 1, followed by the skill
		// scripts at index 2.
		for (int i = 0; i < specialAlly.source; i++)
		{
			o.characterASs.Add(new List<ActionScript>());
			o.characterAssNames.Add(string.Empty);
		}
		if(specialAlly.skill.Info.actionSet != "0")
		{
			ActionSet actionSet = GetActionSet("skill/"+specialAlly.skill.Info.actionSet);
			o.characterASs.Add(actionSet.scripts);
			o.characterAssNames.Add(actionSet.name);
			
			actionSet = GetActionSet("skill/" + specialAlly.skill.Info.camera_ActionSet);
			o.cameraAS = actionSet.scripts;
			o.cameraAssName = actionSet.name;
			// MySkill falls into the default branch of PlayEnds, which runs the death-wait opera
			// when no packets are queued.
			playState = PlayState.MySkill;
			director.PlayOpera(o);
		}
	}
	/// <summary>
	/// Plays a heal cast by heal.source: that ally runs the skill's action set, every other ally
	/// runs the team-buff script, and the camera follows the skill's camera set. The caster is
	/// recorded as sceneData.targetAlly.
	/// </summary>
	public void PlayDirectHealSkill(Damage heal)
	{
		sceneData.targetAlly = heal.source;
		
		ActionSet actionSet;
		string donothingScript = "skill/" + "sp_skill_team_buff_all.ass";
		Opera o = new Opera();
		for (int i=0; i<generals.Length; i++)
		{
			if (i == heal.source) {
				actionSet = GetActionSet("skill/" + heal.skill.Info.actionSet);
				o.characterASs.Add(actionSet.scripts);
				o.characterAssNames.Add(actionSet.name);
			}
			else {
				o.characterASs.Add(GetActionSet(donothingScript).scripts);
				o.characterAssNames.Add(donothingScript);
			}
		}

		actionSet = GetActionSet("skill/" + heal.skill.Info.camera_ActionSet);
		o.cameraAS = actionSet.scripts;
		o.cameraAssName = actionSet.name;
		playState = PlayState.MySkill;
		director.PlayOpera(o);
	}
	
	/// <summary>
	/// Builds an opera with one script list per enemy, left empty for enemies that do not act. Each
	/// enemy that appears as a damage source gets one randomly chosen attack script, however many
	/// damages it deals. When the opera ends, PlayEnds returns to the idle opera.
	/// </summary>
	public void EnemyAttacks(Damage[] damages)
	{
		SetupEnemyTarget(damages);
		Opera o = new Opera();
		o.enemyASs = new List<List<ActionScript>>();
		for (int i=0; i < enemies.Length; i++)
			o.enemyASs.Add(new List<ActionScript>());
		
		for (int i=0; i < damages.Length; i++)
			if (o.enemyASs[damages[i].source].Count == 0)
				o.enemyASs[damages[i].source] = GetActionSet(ScriptType.EnemyAttack, stageInfo.enemyGenerals[currentRound]).scripts;

		playState = PlayState.EnemyAttack;
		director.PlayOpera(o);
	}
	
	/// <summary>
	/// Builds the same opera as EnemyAttacks; only the state differs, and this state also leads
	/// PlayEnds back to the idle opera.
	/// </summary>
	public void EnemyCastSkill(Damage[] damages)
	{
		SetupEnemyTarget(damages);
		Opera o = new Opera();
		o.enemyASs = new List<List<ActionScript>>();
		for (int i=0; i < enemies.Length; i++)
			o.enemyASs.Add(new List<ActionScript>());
		
		for (int i=0; i < damages.Length; i++)
			if (o.enemyASs[damages[i].source].Count == 0)
				o.enemyASs[damages[i].source] = GetActionSet(ScriptType.EnemyAttack, stageInfo.enemyGenerals[currentRound]).scripts;
		
		playState = PlayState.EnemyCastSkill;
		director.PlayOpera(o);
	}

	/// <summary>
	/// Identical to EnemyCastSkill apart from the EnemyCastSkill2 state.
	/// </summary>
	public void EnemyCastSkill2(Damage[] damages)
	{
		SetupEnemyTarget(damages);
		Opera o = new Opera();
		o.enemyASs = new List<List<ActionScript>>();
		for (int i = 0; i < enemies.Length; i++)
			o.enemyASs.Add(new List<ActionScript>());
		
		for (int i = 0; i < damages.Length; i++)
			if (o.enemyASs[damages[i].source].Count == 0)
				o.enemyASs[damages[i].source] = GetActionSet(ScriptType.EnemyAttack, stageInfo.enemyGenerals[currentRound]).scripts;
		
		playState = PlayState.EnemyCastSkill2;
		director.PlayOpera(o);
	}

	/// <summary>
	/// Loops the daze (Wait_State) pose on the first enemy only; IsDazing tests for that same clip.
	/// </summary>
	public void PlayDazeAnimation()
	{
		GameObject go = enemies[0];
		string clip = sceneData.poseTable.table[PoseTable.Type.Wait_State][go.GetComponent<CharacterLogic>().General.animationID].clipName;
		go.animation[clip].wrapMode = WrapMode.Loop;
		go.animation.Play(clip);
	}

	/// <summary>
	/// Loops the battle idle pose on the first enemy unless it is dead.
	/// </summary>
	public void PlayWaitAnimation()
	{
		GameObject go = enemies[0];
		if (!go.GetComponent<CharacterLogic>().IsDead)
		{
			string clip = sceneData.poseTable.table[PoseTable.Type.Wait_Battle][go.GetComponent<CharacterLogic>().General.animationID].clipName;
			go.animation[clip].wrapMode = WrapMode.Loop;
			go.animation.Play(clip);
		}
	}

	/// <summary>
	/// True while the first enemy plays its Wait_State clip. PlayDefaultOpera uses this to keep
	/// that enemy out of the idle opera.
	/// </summary>
	public bool IsDazing()
	{
		GameObject go = enemies[0];
		string clip = sceneData.poseTable.table[PoseTable.Type.Wait_State][go.GetComponent<CharacterLogic>().General.animationID].clipName;
		return go.animation.IsPlaying(clip);
	}
	
	/// <summary>
	/// Destroys the round's enemies and drops the cached idle opera, so the next round rebuilds it
	/// for the new lineup. The Waiting state means the next finished opera makes the scene
	/// Avaliable.
	/// </summary>
	public void CleanRound()
	{
		playState = PlayState.Waiting;
		if (enemies != null)
		{
			foreach (GameObject g in enemies)
				GameObject.Destroy(g);
			enemies = null;
		}
		defaultWaiting = null;
	}

	public void CancelSkillLighting()
	{
		lightGameObject.SetActive(false);
	}
	/// <summary>
	/// Parents the skill light to the given ally, slightly above and in front of its origin. The
	/// default branch of PlayEnds hides it again.
	/// </summary>
	public void OpenSkillLighting(int Allyidx)
	{
		lightGameObject.SetActive(true);
		lightGameObject.transform.parent = generals[Allyidx].transform;
		lightGameObject.transform.localPosition = new Vector3(0.0f, 0.5f, 0.2f);
	}

	/// <summary>
	/// Called by the Director after each opera and directly by this class; the current playState
	/// decides the next step. After a player attack the usual chain is MyAttack with its queued
	/// packets, then WaitDeath, TurnTreasure and Waiting, whose end makes the scene Avaliable and
	/// notifies cbDelegate.
	/// </summary>
	public void PlayEnds()
	{
		switch(playState)
		{
			case PlayState.Waiting :
				playState = PlayState.Avaliable;
				cbDelegate.PlayEnds();
				break;
			case PlayState.TurnTreasure :
				PlayDefaultOpera();
				break;
			case PlayState.BossEnter :
				// PlayDefaultOpera sets Waiting; that value is overwritten just below, so the
				// round starts Avaliable right after RoundReady.
				PlayDefaultOpera();
			    cbDelegate.RoundReady();
				playState = PlayState.Avaliable;
				break;
			case PlayState.WaitDeath :
				PlayTreasureSFX();
				break;
			case PlayState.EnemyCastSkill :
				PlayDefaultOpera();
				break;
			case PlayState.EnemyCastSkill2:
				PlayDefaultOpera();
				break;
			case PlayState.EnemyAttack :
				PlayDefaultOpera();
				break;
			// Covers MyAttack, MySkill and any other unlisted state. It plays the next queued
			// packet with its targets; once the queue is empty, it clears the target map and moves
			// on to the death-wait opera.
			default :
				CancelSkillLighting();
				if (playQueue.Count == 0)
				{
					CleanAllyTarget();
					WaitDeathOpera();
				}
				else
				{
					OperaPacket pac = playQueue.Dequeue();
					sceneData.targetAlly = pac.allyTarget;
					sceneData.targetEnemy = pac.enemyTarget;
					director.PlayOpera(pac.opera);
				}
				break;
		}
	}

    /// <summary>
    /// Callback from the drop manager for each collected drop. When the last pending drop is
    /// gathered, it refreshes the title info and calls PlayEnds, which in the TurnTreasure state
    /// restarts the idle opera.
    /// </summary>
    public void DroppingCollected(CBattleDroppingManager Sender)
    {
        bdRemains--;
        if (bdRemains == 0)
        {
            gameMenu.UpdateTitleInfoNextRound();
            PlayEnds();
        }

    }

    /// <summary>
    /// Instantiates the prefab named by weaponID, optionally replaces its parts with modelID, and
    /// loads one stake per pose type for the general's animation ID. It then adds the motor, logic
    /// and animation components, removes MeshRenderers, and fades the model in over 0.7 seconds.
    /// When SFXname is set and not "0", the effect is attached once the fade completes.
    /// </summary>
    GameObject CreateCharacter(General general)
    {
        print("creating character:" + general.weaponID);
        UnityEngine.Object original = AssetModel.Instance.GetAsset(general.weaponID);
        GameObject root = (GameObject)UnityEngine.Object.Instantiate(original);

        CharacterLoader characterLoader = root.GetComponent<CharacterLoader>();
        if (general.modelID != "0")
        {
            characterLoader.partNames = new string[1];
            characterLoader.partNames[0] = general.modelID;
        }

        //add Animation
        List<string> stakeName = new List<string>();
        foreach (var pair in sceneData.poseTable.table)
        {
            stakeName.Add(pair.Value[general.animationID].bscName);
        }
        characterLoader.STakeNames = stakeName.ToArray();
        characterLoader.LoadCharacter();
        
        GameUtility.SetLayerRecursively(characterLoader.mCharacter, LayerMask.NameToLayer("CHR"));
        
        root.AddComponent<CharacterMotor>();
        root.AddComponent<CharacterLogic>().General = general;
        AnimationHandler ah = root.AddComponent<AnimationHandler>();
        ah.poseTable = sceneData.poseTable; 
        
        // Removes every MeshRenderer under the root; other renderer types stay in place.
        UnityEngine.Object[] meshRenders = root.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in meshRenders)
        {
            UnityEngine.Object.Destroy(renderer);
        }

        FadeInOut f = root.AddComponent<FadeInOut>();

        f.fadeIn = true;
        f.time = 0.7f;
        if (general.SFXname != null && general.SFXname != "0")
            f.OnFadeComplete = AddSFX;

        Game.ShaderReplace.ReplaceForDevice(root);

        // Recorded so OnDestroy can unload it.
        assetLoadedList.Add(original);

        return root;
    }


    /// <summary>
    /// Fade-complete handler: instantiates the general's effect prefab and binds its root, plus
    /// every descendant carrying AttachBonePosition, to the character. The descendants are stored
    /// in General.SFXlist.
    /// </summary>
    void AddSFX(FadeInOut obj)
    {
        GameObject g = obj.gameObject;
        List<GameObject> SFXparentlist = new List<GameObject>();

        General data = g.GetComponent<CharacterLogic>().General;
        if (data.SFXname != null && data.SFXname != string.Empty && data.SFXname != "0")
        {
            GameObject SFXobj = (GameObject)(Instantiate(AssetModel.Instance.GetAsset(data.SFXname)));
            if (SFXobj.GetComponent<AttachBonePosition>())
            {
                SFXobj.GetComponent<AttachBonePosition>().target = g;
                SFXobj.GetComponent<AttachBonePosition>().SetAttach();
            }

            SetSFXAlBones(SFXobj.transform, g, SFXparentlist);
            for (int j = 0; j < SFXparentlist.Count; j++)
            {
                SFXparentlist[j].GetComponent<AttachBonePosition>().target = g;
                SFXparentlist[j].GetComponent<AttachBonePosition>().SetAttach();
            }

            data.SFXlist = SFXparentlist;
        }
    }

    /// <summary>
    /// Depth-first walk that collects descendants carrying AttachBonePosition. A child's own
    /// descendants are added before the child, and the starting transform itself is never added.
    /// </summary>
    void SetSFXAlBones(Transform current, GameObject character, List<GameObject> SFXlist)
    {
        for (int i = 0; i < current.GetChildCount(); i++)
        {
            GameObject child = current.GetChild(i).gameObject;
            if (child.transform.GetChildCount() != 0)
            {
                SetSFXAlBones(child.transform, character, SFXlist);
            }
            if (child.GetComponent<AttachBonePosition>())
            {
                SFXlist.Add(child);
            }

        }
    }

    /// <summary>
    /// Gives enemy i its drop for this round, or a Nothing drop when the map has no entry. It adds
    /// a shadow blob and an HP/timeline UI anchored to the enemy, and points the BattleSceneUI
    /// fields at that UI. With several enemies, those fields end up referring to the last enemy set
    /// up.
    /// </summary>
    void SetupEnemy(int i)
    {
        GameObject[] m_Enemies = enemies;
        if (enemyDropMap.ContainsKey(currentRound) && enemyDropMap[currentRound].ContainsKey(i))
        {
            m_Enemies[i].GetComponent<CharacterLogic>().drop = enemyDropMap[currentRound][i];
        }
        else
        {
            GameEnemyDropInfo dropInfo = new GameEnemyDropInfo();
            dropInfo.type = EnemyDrop.Nothing;
            m_Enemies[i].GetComponent<CharacterLogic>().drop = dropInfo;
        }

        GameObject Anchor = Instantiate(MonsterUIAnchorPref) as GameObject;
        GameObject MonsterUI = Anchor.GetComponent<WorldtoScreenAnchor>().Instance();

        GameObject Blob_obj = Instantiate(Blob) as GameObject;
        Blob_obj.transform.parent = m_Enemies[i].transform;
        Blob_obj.transform.localPosition = new Vector3(0, 0.0001f, 0);

        Anchor.transform.parent = m_Enemies[i].transform;
        base.gameObject.GetComponent<BattleSceneUI>().EnemyTimeCountBar = MonsterUI.GetComponent<TimeLinePresent>().gameTimeLine.gameObject;
        base.gameObject.GetComponent<BattleSceneUI>().EnemyRoundNum = MonsterUI.GetComponent<RoundNum>().roundNum;
        base.gameObject.GetComponent<BattleSceneUI>().EnemyRoundLabel = MonsterUI.GetComponent<RoundNum>().roundLabel;
        base.gameObject.GetComponent<BattleSceneUI>().EnemySkill1Num = MonsterUI.GetComponent<RoundNum>().Skill1CDNum;
        base.gameObject.GetComponent<BattleSceneUI>().EnemySkill2Num = MonsterUI.GetComponent<RoundNum>().Skill2CDNum;
        HPBarPresent HPBar = MonsterUI.GetComponent<HPBarPresent>();
        TimeLinePresent TimeLineBar = MonsterUI.GetComponent<TimeLinePresent>();
        HPBar.hpbar.CURHP = HPBar.hpbar.MAXHP = stageInfo.enemyGenerals[currentRound][i].health;
        CharacterLogic characterLogic = m_Enemies[i].GetComponent<CharacterLogic>();
        HPBar.element = characterLogic.General.Main_Elements;
        // Without an HpInfo entry the method stops here, so the anchor layout, the bar sizes and
        // the MonsterUI/MonsterBuff assignments below are skipped for this enemy.
        if (!StaticData.Instance.HpInfoTable.ContainsKey(characterLogic.General.Equip_ID))
        {
            Debug.LogError("can't find Equip_ID in HPInfo table : " + characterLogic.General.Equip_ID);
            return;
        }
        HpInfo info = StaticData.Instance.HpInfoTable[characterLogic.General.Equip_ID];
        Anchor.transform.localPosition = info.anocherPos;
        HPBar.HPSize = new Vector2(info.hpbarWidth, info.hpbarHeight);
        // The timeline bar is half the height of the HP bar.
        TimeLineBar.Size = new Vector2(info.hpbarWidth, info.hpbarHeight * 0.5f);
        TimeLineBar.AdjustPosition(info.hpbarHeight);
        Anchor.GetComponent<WorldtoScreenAnchor>().offset = info.offset + new Vector3(0, 0, 110);
        MonsterUI.transform.localPosition = new Vector3(-info.hpbarWidth * 0.5f, 420.0f, 100);

        base.gameObject.GetComponent<BattleSceneUI>().MonsterUI = MonsterUI;
        base.gameObject.GetComponent<BattleSceneUI>().MonsterBuff = MonsterUI.GetComponentInChildren<buffPresent>();
        base.gameObject.GetComponent<BattleSceneUI>().MonsterBuff.Initial();
    }

	/// <summary>
	/// Chooses a script path for the action kind. Waiting scripts are picked by how many generals
	/// have each modelSize, which must be 0, 1 or 2. Example: one size-2 and two size-0 generals
	/// give the selector "_1b2s.ass", so the enemy waiting script is
	/// "waiting/sp_waiting_enemy_1b2s.ass".
	/// </summary>
	public ActionSet GetActionSet(ScriptType type, General[] generals)
	{
		int [] sizes = new int[3];
		foreach (General g in generals)
			sizes[g.modelSize]++;
		string selector = "_" +(sizes[2] > 0? sizes[2].ToString() + 'b' : string.Empty)+ (sizes[1] > 0?sizes[1].ToString() + 'm' : string.Empty)+ (sizes[0] > 0?sizes[0].ToString() + 's' : string.Empty) +".ass";
		string script = string.Empty;
		switch (type)
		{
		case ScriptType.CameraWaiting :
			script = "waiting/sp_waiting_camera" + selector;
			break;
		case ScriptType.EnemyWaiting :
			script = "waiting/sp_waiting_enemy" + selector;
			break;
		case ScriptType.EnemyAttack :
            {
                // Random.Range with int arguments excludes 11, so values come from 0..10. Six of
                // those are even, giving attack 1 a 6-in-11 chance and attack 2 a 5-in-11 chance.
                int r = UnityEngine.Random.Range(0, 11) % 2;
                if (r == 0)
                    script = "fight/sp_attack_1.ass";
                else
                    script = "fight/sp_attack_2.ass";
            }
			break;
		case ScriptType.AllyAttack1 :
			script = "fight/sp_attack_1.ass";
			break;
		case ScriptType.AllyAttack2 :
			script = "fight/sp_attack_2.ass";
			break;
		case ScriptType.AllyAttack3 :
			script = "fight/sp_attack_3.ass";
			break;
		}
		// Any type not listed, such as Count, leaves the name empty.
		return GetActionSet(script);
	}

	/// <summary>
	/// Loads and parses Opera/ plus scriptName the first time it is requested and caches the
	/// result. It then returns a new ActionSet holding a new list of the cached scripts, so callers
	/// may add or remove entries without touching the cache; the ActionScript objects themselves
	/// are shared.
	/// </summary>
	public ActionSet GetActionSet(string scriptName)
	{
		if (!actionSetMap.ContainsKey(scriptName))
		{
			ActionSet set = new ActionSet();
			TextAsset actionText = Resources.Load("Opera/" + scriptName) as TextAsset;
			if (actionText == null)
			{
				Debug.LogError("The action script cannot be loaded: Opera/" + scriptName);

			}
			set.Deserialize(actionText.text);
			Resources.UnloadAsset(actionText);
			actionSetMap.Add(scriptName, set);
		}
		ActionSet s = new ActionSet();
		s.name = actionSetMap[scriptName].name;
		s.scripts = new List<ActionScript>();
        s.scripts.AddRange(actionSetMap[scriptName].scripts);
        return s;
	}

	/// <summary>
	/// True when any entry of the row is nonzero.
	/// </summary>
	bool HasTarget(int[] targetMap)
	{
		for (int i=0; i < targetMap.Length; i++)
		{
			if (targetMap[i] != 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the target map and each ally's per-enemy damage slots, then records every hit:
	/// targetMap[source][target] becomes 1, and the damage goes into the source ally's slot for
	/// that target. The hit with the largest damage sets targetAlly and targetEnemy; on ties the
	/// earlier hit wins. Example: damages 30, 50, 50 select the second entry.
	/// </summary>
	void SetupAllyTarget(Damage[] damages)
	{
		for (int i = 0; i < sceneData.targetMap.Length; i++)
			for (int j = 0; j < sceneData.targetMap[i].Length; j++)
				sceneData.targetMap[i][j] = 0;
		
		foreach (CharacterMotor m in sceneData.allies)
		{
			CharacterLogic l = m.GetComponent<CharacterLogic>();
			for (int i = 0; i < l.damages.Length; i++)
				l.damages[i] = null;
		}
		
		// Starts at -1 so that a hit of 0 damage still selects a target.
		int max = -1;
		foreach (Damage d in damages)
		{
			if (d.damage > max)
			{
				max = d.damage;
				sceneData.targetAlly = d.source;
				sceneData.targetEnemy = d.target;
			}
			sceneData.targetMap[d.source][d.target] = 1;
			sceneData.allies[d.source].GetComponent<CharacterLogic>().damages[d.target] = d;
		}
	}

	/// <summary>
	/// Gives every enemy a fresh damages array as long as the list (at least 1) and stores damage k
	/// at index k of its source enemy only. Example: sources 0, 1, 0 give enemy 0 [d0, null, d2]
	/// and enemy 1 [null, d1, null].
	/// </summary>
	void SetupEnemyTarget(Damage[] damages)
	{
		int actionDuration = 0;
		foreach (Damage d in damages)
			actionDuration++;

		if (actionDuration == 0) actionDuration = 1;

		foreach (CharacterMotor m in sceneData.enemies)
		{
			CharacterLogic l = m.GetComponent<CharacterLogic>();
			l.damages = null;
			l.damages = new Damage[actionDuration];
		}

		int index = 0;
		foreach (Damage d in damages)
		{
			sceneData.enemies[d.source].GetComponent<CharacterLogic>().damages[index] = d;
			index++;
		}
	}

	/// <summary>
	/// Zeros the target map and leaves the allies' damage slots unchanged.
	/// </summary>
	void CleanAllyTarget()
	{
		for (int i = 0; i < sceneData.targetMap.Length; i++)
			for (int j = 0; j < sceneData.targetMap[i].Length; j++)
				sceneData.targetMap[i][j] = 0;
	}
	
	/// <summary>
	/// Cached idle opera for the current enemy lineup; rebuilt after CleanRound clears it.
	/// </summary>
	Opera defaultWaiting;
	/// <summary>
	/// Script count of one enemy's idle list at build time. Every enemy gets the same script, so a
	/// list of this length has not been trimmed yet.
	/// </summary>
	int defaultWaitingActionCount;
	/// <summary>
	/// Plays the idle opera. While the first enemy is dazed, it plays a fresh opera with only
	/// camera and ally scripts, leaving the daze pose running, and returns at the second IsDazing
	/// check. Otherwise it builds and caches the idle opera on the first call, or on later calls
	/// trims each dead enemy's list once, and then plays the cached opera.
	/// </summary>
	void PlayDefaultOpera()
	{
		if (IsDazing())
		{
			Opera o = new Opera();
			ActionSet a;
			
			
			a = GetActionSet(ScriptType.CameraWaiting, stageInfo.enemyGenerals[currentRound]);
			o.cameraAS = a.scripts;
			o.cameraAssName = a.name;
			
			o.characterASs = new List<List<ActionScript>>();
			for (int i=0; i < generals.Length; i++)
			{
				a = GetActionSet("waiting/sp_waiting_team_default.ass");
				o.characterASs.Add(a.scripts);
				o.characterAssNames.Add(a.name);
			}
			
			playState = PlayState.Waiting;
			director.PlayOpera(o);
		}
		else if (defaultWaiting == null)
		{
			defaultWaiting = new Opera();
			ActionSet a;
			defaultWaiting.enemyASs= new List<List<ActionScript>>();
			for (int i=0; i < enemies.Length; i++)
			{
				a = GetActionSet(ScriptType.EnemyWaiting, stageInfo.enemyGenerals[currentRound]);
				defaultWaiting.enemyASs.Add(a.scripts);
				defaultWaiting.enemyAssNames.Add(a.name);
				defaultWaitingActionCount = defaultWaiting.enemyASs[i].Count;
			}
				
			a = GetActionSet(ScriptType.CameraWaiting, stageInfo.enemyGenerals[currentRound]);
			defaultWaiting.cameraAS = a.scripts;
			defaultWaiting.cameraAssName = a.name;

			defaultWaiting.characterASs = new List<List<ActionScript>>();
			for (int i=0; i < generals.Length; i++)
			{
				a = GetActionSet("waiting/sp_waiting_team_default.ass");
				defaultWaiting.characterASs.Add(a.scripts);
				defaultWaiting.characterAssNames.Add(a.name);
			}
		}
		else
		{
			for (int i=0; i<sceneData.enemies.Length; i++)
			{
				if (sceneData.enemies[i].GetComponent<CharacterLogic>().IsDead 
				    && defaultWaiting.enemyASs[i].Count == defaultWaitingActionCount)
				{
					// The length test means a dead enemy's list is trimmed only once, even though
					// the cached opera is replayed many times.
					defaultWaiting.enemyASs[i].RemoveAt(defaultWaitingActionCount - 1);
				}
			}
		}
		if (IsDazing())
			return;
		playState = PlayState.Waiting;
		director.PlayOpera(defaultWaiting);
	}

	/// <summary>
	/// Builds an opera in code. The camera gets a default ParentScript and each ally a ParentScript
	/// of type NotAvaliable. Each enemy whose shadowEntity health is 0 or less waits for its Die
	/// pose and then fades out; living enemies get empty lists. When it ends, PlayEnds moves on to
	/// PlayTreasureSFX.
	/// </summary>
	public void WaitDeathOpera()
	{
		Opera o = new Opera();
		
		ParentScript ps = new ParentScript();
		o.cameraAS.Add(ps);
		o.cameraAssName = "[Code]WaitDeathOpera";

		for (int i = 0; i < generals.Length; i++)
		{
			o.characterASs.Add(new List<ActionScript>());
			ParentScript pi = new ParentScript();
			pi.type = ConstrainParentType.NotAvaliable;
			o.characterASs[i].Add(pi);
			o.characterAssNames.Add("[Code]WaitDeathOpera");
		}


		for (int i = 0; i < enemies.Length; i++)
		{
			CharacterLogic cl = enemies[i].GetComponent<CharacterLogic>();
			List<ActionScript> list = new List<ActionScript>();
			if (cl.shadowEntity.health <= 0)
			{
				WaitScript ws;
				ws = new WaitScript();
				ws.constrainWaitType = ConstrainWaitType.AnimationPose;
				ws.waitPose = PoseTable.Type.Die;
				list.Add(ws);
				
				GameObjectActionScript goas = new GameObjectActionScript();
				goas.function = GameObjectAction.Function.FadeOut;
				list.Add(goas);
				
			}
			o.enemyASs.Add(list);
			o.enemyAssNames.Add("[Code]WaitDeathOpera");
		}
		playState = PlayState.WaitDeath;
		director.PlayOpera(o);
	}

    CBattleDroppingManager bdManager;
    CBattleDroppingMethod[] bdMethods; 
	/// <summary>
	/// Spawns a drop at each newly dead enemy. A typed drop uses the method for its drop type, and
	/// a coin box also gets its coin count. When the type is Nothing but coinNum is nonzero, a
	/// plain coin is spawned through the last method. If nothing is pending, PlayEnds runs at once;
	/// otherwise DroppingCollected calls it when the last drop is collected.
	/// </summary>
	private void PlayTreasureSFX()
	{
		for (int i=0; i<enemies.Length; i++)
		{
			CharacterLogic cl = enemies[i].GetComponent<CharacterLogic>();
			if (cl.IsDead && treasureTurned[i] == false)
			{
                if (cl.drop.type != EnemyDrop.Nothing)
                {
                    if (cl.drop.type == EnemyDrop.CoinBox)
                    {
                        CBDMethod_CoinBox box = bdMethods[(int)cl.drop.type] as CBDMethod_CoinBox;
                        if (box != null)
                            box.coinValue = cl.drop.coinNum;
                    }
                    bdManager.CreateDropping(bdMethods[(int)cl.drop.type], cl.transform.position);
                    bdRemains++;
                }
                else if(cl.drop.coinNum != 0)
                {
                    bdManager.CreateDropping(bdMethods[bdMethods.Length - 1], cl.transform.position);
                    bdRemains++;
                }
                treasureTurned[i] = true;
			}
		}
		playState = PlayState.TurnTreasure;
        if (bdRemains == 0)
            PlayEnds();
	}
	
	/// <summary>
	/// Polls each frame until the scene is idle, then plays the boss entrance opera. When it ends,
	/// PlayEnds restarts the idle opera and raises RoundReady.
	/// </summary>
	private IEnumerator PlayBossEnterOpera()
	{
		while (playState != PlayState.Avaliable) yield return null;

		Opera o = Opera.Load("Opera/BossEnterUsual.opera");
		playState = PlayState.BossEnter;
		director.PlayOpera(o);
	}
	/// <summary>
	/// Polls each frame until the scene is idle, then raises RoundReady.
	/// </summary>
	private IEnumerator WaitForRound()
	{
		while (playState != PlayState.Avaliable) yield return null;
		
		cbDelegate.RoundReady();
	}
	
	/// <summary>
	/// Adds the drop manager and routes its collection callback to DroppingCollected. It then fills
	/// the method table, which is indexed by EnemyDrop value, with the last slot kept for plain
	/// coins.
	/// </summary>
	private void SetupBattleDrop()
	{
		bdManager = gameObject.AddComponent<CBattleDroppingManager>();
		bdManager.OnDroppingCollected = DroppingCollected;

		bdManager.WorldCamera = controlCamera;
		bdManager.SFXParent = GameObject.Find("GamePanel");

		bdMethods = new CBattleDroppingMethod[4];
		bdMethods[(int)EnemyDrop.Bell] = (Instantiate(AssetModel.Instance.GetAsset("bdMethod_Bell")) as GameObject).GetComponent<CBDMethod_Bell>();
		bdMethods[(int)EnemyDrop.Cage] = (Instantiate(AssetModel.Instance.GetAsset("bdMethod_Box")) as GameObject).GetComponent<CBDMethod_Bell>();
		bdMethods[(int)EnemyDrop.CoinBox] = (Instantiate(AssetModel.Instance.GetAsset("bdMethod_CoinBox")) as GameObject).GetComponent<CBDMethod_CoinBox>();
		bdMethods[bdMethods.Length - 1] = (Instantiate(AssetModel.Instance.GetAsset("bdMethod_Coin")) as GameObject).GetComponent<CBattleDroppingMethod>();
	}
}
