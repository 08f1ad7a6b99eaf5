/*
 * Runs a scripted tutorial battle as a step machine keyed by the stage from
 * NewPlayerTeaching.Instance.CurrentStage and by StepIndex. Each OnNextStep call runs one step: it
 * shows label text, swaps the mask overlay, spawns or destroys pointer and hint objects and drives
 * JewelBoard, then increments StepIndex. Steps advance through the debounced NextStep, through
 * Invoke timers, or by recursive calls that skip or chain steps. Step 0 of each stage creates
 * BaseUI, and the other steps depend on it, so step 0 must run first. The public WaitFor flags are
 * raised by steps that pause for a battle event and lowered by a later step.
 */
using UnityEngine;
public class BattleTeachingLogic : MonoBehaviour {
	/// <summary>
	/// Prefab instantiated as BaseUI at step 0; it must carry a TeachingUIBase, because every step
	/// reads that component.
	/// </summary>
	public GameObject TeachingResource;
	/// <summary>
	/// Mask prefabs are picked by fixed index in the steps; indices up to 17 are used, so the array
	/// needs at least 18 entries.
	/// </summary>
	public GameObject[] AdditionalMasks;
	/// <summary>
	/// Parent for BaseUI, masks, pointers and hints.
	/// </summary>
	public GameObject Anchor;
	
	public JewelBoard GameLogic;
	public GameChar2DHead char2D;
	public GameObject pointerRef;
	public GameObject HintTeachingPref;
	#region hint constant reference
	/// <summary>
	/// Indexed from 0 to 7 by the steps.
	/// </summary>
	public GameObject[] hintPref;
	#endregion
	private GameObject pointer;
	private GameObject hint;
	private GameObject HintTeaching;
	
	/// <summary>
	/// Stays null until step 0 of a stage runs; only EnableMask checks it for null.
	/// </summary>
	private GameObject BaseUI;
	/// <summary>
	/// event listen
	/// </summary>
	public bool WaitForBattleEnd=false;
	/// <summary>
	/// This class only writes these flags, together with WaitForBattleEnd above; each one is set by
	/// one step and cleared by a later step of the same stage.
	/// </summary>
	public bool WaitForEnemyAttack = false;
	public bool WaitForMyAttack = false;
	public bool WaitForMyAttackAct=false;
	public bool WaitForWin=false;
	public bool WaitForTempRunEnd=false;
	public bool WaitForNewRound=false;
	#region proper jewels 
	/// <summary>
	/// Holds GameLogic.JewelTimeCount captured at stage 1, step 3.
	/// </summary>
	private float currentdragTime = 0f;
	#endregion
	
	#region determine teaching step
	/// <summary>
	/// Position within the current stage's script; OnNextStep raises it by one per step and nothing
	/// in this class resets it.
	/// </summary>
	private int StepIndex = 0;
	/// <summary>
	/// Fixed 30-value starting boards; SetUpBoard picks this one for stage 0, TeachingBoard2 for
	/// stage 1 and TeachingBoard3 for stage 2.
	/// </summary>
	private int[] TeachingBoard = new int[] {
		   0,2,1,4,4,
			 0,2,3,5,4,
		   5,4,2,3,5,
			 5,4,3,5,1,
		   4,0,2,4,5,
			 4,2,1,4,4 
	};
	private int[] TeachingBoard2 = new int[] {
		   5,2,5,3,0,
			 1,2,1,3,0,
		   3,5,2,1,3,
			 5,0,1,2,2,
		   5,5,1,0,5,
		    2,0,0,4,4
	};
	private int[] TeachingBoard3 = new int[] {
		   2,4,3,5,0,
			 2,4,3,1,0,
		   0,5,1,2,3,
			 2,4,3,1,2,
		   2,4,3,0,5,
			 1,5,0,4,4
	};

	#endregion
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);

	}
	/// <summary>
	/// Destroys the previous mask before adding the new one under Anchor, so only one mask exists
	/// at a time; retargets the new mask's buttons so their messages arrive at this component.
	/// </summary>
	private void SetMask(GameObject GO)
	{
		if (BaseUI.GetComponent<TeachingUIBase>().Mask!=null)
			GameObject.Destroy(BaseUI.GetComponent<TeachingUIBase>().Mask);
		BaseUI.GetComponent<TeachingUIBase>().Mask=NGUITools.AddChild(Anchor,GO);
		foreach (UIButtonMessage messager in BaseUI.GetComponent<TeachingUIBase>().Mask.GetComponentsInChildren<UIButtonMessage>())
		{
			messager.target=this.gameObject;
		}
	}
	/// <summary>
	/// Turns the current mask's button components on or off; the steps turn them off while an
	/// animation plays so that clicks cannot advance the script early.
	/// </summary>
	private void enableMaskPress(bool enable)
	{
		foreach (UIButtonMessage messager in BaseUI.GetComponent<TeachingUIBase>().Mask.GetComponentsInChildren<UIButtonMessage>())
		{
			messager.enabled=enable;
		}
	}
	private void DeleteHint()
	{
		GameObject.Destroy(hint);
	}
	/// <summary>
	/// Stages other than 0, 1 and 2 leave SpecifyBoard unchanged.
	/// </summary>
	public void SetUpBoard()
	{
		int stageID=NewPlayerTeaching.Instance.CurrentStage;
		switch (stageID)
		{
		case 0:GameLogic.SpecifyBoard=TeachingBoard;break;
		case 1:GameLogic.SpecifyBoard=TeachingBoard2;break;
		case 2:GameLogic.SpecifyBoard=TeachingBoard3;break;
		}
	}
	/// <summary>
	/// Guards only against a missing BaseUI; the mask itself is used without a null check.
	/// </summary>
	public void EnableMask(bool enable)
	{
		if (BaseUI!=null)
		BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(enable);
	}
	/// <summary>
	/// Debounce gate for NextStep, reopened by IsClickEnable half a second later.
	/// </summary>
	private bool ClickEnable=true;
	private void IsClickEnable()
	{
		ClickEnable=true;
	}
	/// <summary>
	/// Example: two clicks 0.2 s apart run one step, because the second finds ClickEnable false; a
	/// click after 0.5 s runs the next step. Steps started by Invoke call OnNextStep directly and
	/// bypass this gate.
	/// </summary>
	public void NextStep()
	{
		if (ClickEnable)
		{
		OnNextStep();
		ClickEnable=false;
		Invoke("IsClickEnable",0.5f);
		}
	}
	/// <summary>
	/// The outer switch picks the stage and the inner switch picks the step. A case that ends with
	/// break gets the shared StepIndex++ at the bottom. A skipping case raises StepIndex, recurses
	/// and then returns, so the increment is not applied twice.
	/// </summary>
	public void OnNextStep ()
	{
		int stageID=NewPlayerTeaching.Instance.CurrentStage;
		switch (stageID)
		{
		case 0://stage1,first START!
			
			switch (StepIndex)
			{
			case 0:
				// Creates the shared panel and moves it to z -260 in local space.
				BaseUI=NGUITools.AddChild(Anchor, TeachingResource);
				BaseUI.transform.localPosition=new Vector3(0,0,-260);
				// The first key number matches the stage plus one: stage 0 uses 1, stage 1 uses 2
				// and stage 2 uses 3.
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,4,1));
				SetMask(AdditionalMasks[0]);
				break;
			case 1://introduce
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,4,2));
				SetMask(AdditionalMasks[2]);
				break;
			case 2://introduce
				// Trace: at StepIndex 2 this raises it to 3; the recursive call does the same in
				// case 3 and then runs step 4, which ends with StepIndex 5. Both callers return,
				// so no extra increment is applied.
				StepIndex++;
				OnNextStep();
				return;
			case 3:
				StepIndex++;
				OnNextStep();
				return;
			case 4://introduce
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,4,5));
				SetMask(AdditionalMasks[3]);
				// This countdown is stopped at the start of step 5.
				GameLogic.StartCountDown();
				break;
			case 5://target introduce
				GameLogic.StopCountDown();
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,4,6));
				SetMask(AdditionalMasks[1]);
				break;
			case 6://first monster;
				// Hides the panel and disables the mask buttons while the pointer demo plays; the
				// step then advances on its own after 3 s.
				BaseUI.SetActiveRecursively(false);
				SetMask(AdditionalMasks[5]);
				enableMaskPress(false);
				pointer=NGUITools.AddChild(Anchor, pointerRef);
				GameLogic.TeachingMovingAnimation(pointer);
				HintTeaching=NGUITools.AddChild(Anchor, HintTeachingPref);

				Invoke("OnNextStep",3.0f);
				break;
			case 7://first monster signal;
				// Cleans up the pointer and HintTeaching objects created in step 6.
				GameObject.Destroy(pointer);
				GameObject.Destroy(HintTeaching);
				SetMask(AdditionalMasks[1]);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,5,1));
				BaseUI.SetActiveRecursively(true);
				GameLogic.RestoreTempJewels();
				break;
			case 8://first determind jewel introduce
				BaseUI.SetActiveRecursively(false);
                SetMask(AdditionalMasks[6]);
				GameLogic.TeachingMovingPlayerPhase();
				// Combo counting is switched on with case number 0 here; later steps use 1, 2, 5
				// and 6, and stage 1 uses 3 and 4.
				GameLogic.EnableCalculateComboCase = true;
				GameLogic.CalculateComboCaseNum = 0 ;
                hint = NGUITools.AddChild(Anchor, hintPref[0]);
				int[] comboboard = new int [] {2,2,1,3,1,2,
					2,4,5,3,3,4,
					4,3,5,5,4,3,
					5,1,4,0,1,4,
					5,4,2,1,4,4 };
				// Replaces the board with a fixed layout so that the player's move produces a
				// known combo.
				GameLogic.SpecifyBoard=comboboard;
				WaitForTempRunEnd=true;
				break;
			case 9:
                GameObject.Destroy(hint);
				WaitForTempRunEnd=false;
				BaseUI.SetActiveRecursively(false);
				SetMask(AdditionalMasks[1]);
				GameLogic.EnableCalculateComboCase=false;
				WaitForNewRound=true;
				break;
			// Clears the round wait and moves straight on to step 11 in the same call.
			case 10:
				WaitForNewRound=false;
				StepIndex++;
				OnNextStep();
				return;
			case 11: 
                BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,6,2));
				SetMask(AdditionalMasks[8]);
                break;
			case 12: 
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,6,3));
				break;
			case 13:
				BaseUI.SetActiveRecursively(false);
                SetMask(AdditionalMasks[9]);
				GameLogic.EnableCalculateComboCase=true;
				GameLogic.CalculateComboCaseNum = 1;
                WaitForBattleEnd=true;
				// Player phase 1 starts here and is closed by FinishRoundPlayerPhase1 at step 14;
				// phase 2 follows the same pattern between steps 14 and 15.
				GameLogic.TeachingRoundPlayerPhase1();
                hint = NGUITools.AddChild(Anchor, hintPref[1]);

				break;
			case 14:
				GameLogic.FinishRoundPlayerPhase1();
				
				GameLogic.CalculateComboCaseNum = 2;
				GameLogic.TeachingRoundPlayerPhase2();
                // The old hint is destroyed before the new one is assigned, so the earlier object
                // does not stay on screen.
                GameObject.Destroy(hint);
                hint = NGUITools.AddChild(Anchor, hintPref[2]);
                WaitForEnemyAttack=true;
				WaitForMyAttack=true;
				break;
			case 15:
				GameLogic.FinishRoundPlayerPhase2();
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,7,1));
				SetMask(AdditionalMasks[8]);
				GameLogic.EnableCalculateComboCase = false;
				WaitForMyAttack=false;
				break;
			case 16:
				BaseUI.SetActiveRecursively(false);
				// Hides the mask without replacing it; step 17 later replaces it through SetMask.
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				WaitForEnemyAttack = false;
				break;
			case 17:
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,8,1));
				SetMask(AdditionalMasks[1]);
				WaitForBattleEnd=false;
				break;
			case 18:
				BaseUI.SetActiveRecursively(false);
				SetMask(AdditionalMasks[6]);
				GameLogic.TeachingMovingPlayerPhase();
				hint = NGUITools.AddChild(Anchor, hintPref[0]);
                GameLogic.EnableCalculateComboCase = true;
				GameLogic.CalculateComboCaseNum = 5 ;
				int[] comboboard18 = new int [] {3,2,1,3,1,2,
					2,4,5,3,3,4,
					4,3,5,5,4,3,
					5,1,4,0,1,4,
					5,4,2,1,4,4 };
				// Same layout as the step 8 board, except that the first value is 3 instead of 2.
				GameLogic.SpecifyBoard=comboboard18;
				WaitForBattleEnd = true;
				break;
			case 19:
				WaitForBattleEnd = false;
				GameLogic.EnableCalculateComboCase=false;
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,12,1));
				GameObject.Destroy(hint);


				SetMask(AdditionalMasks[1]);
				int[] comboboard19 = new int [] {5,2,1,3,1,1,
					2,4,5,3,5,4,
					4,3,5,5,4,3,
					5,1,4,0,1,4,
					5,4,4,2,4,5 };
				GameLogic.SpecifyBoard=comboboard19;
				break;
			case 20:
				//new combo, 3rd comboboard
				BaseUI.SetActiveRecursively(false);
				// Uses mask index 17, the highest index read from AdditionalMasks.
				SetMask(AdditionalMasks[17]);
				GameLogic.EnableCalculateComboCase=true;
				GameLogic.CalculateComboCaseNum = 6 ;
				GameLogic.TeachingComboMoving3();
				WaitForNewRound=true;
				hint = NGUITools.AddChild(Anchor, hintPref[7]);
				break;
			case 21:
				GameLogic.EnableCalculateComboCase=false;
				WaitForNewRound=false;
				//new round;
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(1,9,1));
				GameObject.Destroy(hint);
				SetMask(AdditionalMasks[1]);
				break;
			case 22:
				BaseUI.SetActiveRecursively(false);
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				hint = NGUITools.AddChild(Anchor, hintPref[3]);
				int[] comboboardfinal = new int [] {6,6,6,6,6,6,
					6,6,6,6,6,6,
					6,6,6,6,6,6,
					6,6,6,6,6,6,
					6,6,6,6,6,6 };
				// Every one of the 30 entries is 6; step 23 assigns the same layout again.
				GameLogic.SpecifyBoard=comboboardfinal;
				WaitForMyAttack=true;
				break;
			case 23:
				WaitForMyAttack=false;
				int[] comboboardfinal1 = new int [] {6,6,6,6,6,6,
					6,6,6,6,6,6,
					6,6,6,6,6,6,
					6,6,6,6,6,6,
					6,6,6,6,6,6 };
				GameLogic.SpecifyBoard=comboboardfinal1;

				break;
			}
			
			
			break;
		case 1:// stage2
			switch (StepIndex)
			{
			case 0:
				// Stage 1 creates its panel and runs step 1 within the same call.
				BaseUI=NGUITools.AddChild(Anchor, TeachingResource);
				BaseUI.transform.localPosition=new Vector3(0,0,-260);
				StepIndex++;
				OnNextStep();
				return;
			case 1://new round
				SetMask(AdditionalMasks[1]);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,9,2));
				break;
			case 2://show me;
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,9,3));
				break;
			case 3:// swap jewel;
				BaseUI.SetActiveRecursively(false);
                SetMask(AdditionalMasks[10]);
				hint = NGUITools.AddChild(Anchor, hintPref[4]);
				pointer=NGUITools.AddChild(Anchor, pointerRef);
				currentdragTime=GameLogic.JewelTimeCount;
				// Combo sprites are kept on screen from here until step 7 sets this back to true.
				GameLogic.ClearComboSprite=false;
				StartCoroutine(GameLogic.TeachingMovingAnimation2(pointer));
				HintTeaching=NGUITools.AddChild(Anchor, HintTeachingPref);
				// The hint is removed after 2 s and step 4 runs after 2.5 s, so the hint is
				// already gone when step 4 destroys it again.
				Invoke("DeleteHint",2f);
				Invoke("OnNextStep",2.5f);
				enableMaskPress(false);
				break;
			case 4://great job;
				enableMaskPress(true);
				GameObject.Destroy(HintTeaching);
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,10,1));
				SetMask(AdditionalMasks[1]);
				GameObject.Destroy(hint);
				break;
			case 5://next round, jewel mask;hint;
				enableMaskPress(false);
				BaseUI.SetActiveRecursively(false);
                SetMask(AdditionalMasks[11]);
				hint = NGUITools.AddChild(Anchor, hintPref[4]);
				GameLogic.TeachingComboMoving();
				GameLogic.EnableCalculateComboCase = true;
				GameLogic.CalculateComboCaseNum = 3 ;
				// A long combo display during this move; step 6 restores it to 4.
				GameLogic.ComboDisplaytime = 100f;
				WaitForMyAttackAct=true;
				int[] comboboard21 = new int [] {3,0,4,5,5,1,
					1,3,1,1,0,4,
					3,4,3,2,2,0,
					2,2,3,5,5,0,
					5,2,0,0,4,4 };
				GameLogic.SpecifyBoard=comboboard21;
				break;
			case 6://again, show jewel hint;
				enableMaskPress(true);
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,11,1));
				SetMask(AdditionalMasks[12]);
				DeleteHint();
				GameLogic.ComboDisplaytime=4f;
				GameLogic.EnableCalculateComboCase = false;
				break;
			case 7://new round 3 jewel hint;
				GameLogic.ClearComboSprite=true;
				GameLogic.ClearHeadDamageBoard();
				BaseUI.SetActiveRecursively(false);
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				WaitForMyAttackAct=false;
				WaitForNewRound=true;
				break;
			case 8://count down;
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,12,1));
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(true);
				WaitForNewRound=false;
				SetMask(AdditionalMasks[1]);
				break;
			// Step 9 is skipped and step 10 runs in the same call.
			case 9:StepIndex++; OnNextStep(); return;
			case 10:
				
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,12,3));
				break;
			case 11:
				BaseUI.SetActiveRecursively(false);

				SetMask(AdditionalMasks[13]);
				hint = NGUITools.AddChild(Anchor, hintPref[5]);
				GameLogic.TeachingComboMoving2();
				GameLogic.EnableCalculateComboCase = true;
				GameLogic.CalculateComboCaseNum = 4 ;
				// Special jewel generation stays off for this scripted board and is switched back
				// on at step 12.
				GameLogic.EnableSpecialJewelGenerate = false;
				int[] comboboard23 = new int [] {3,0,4,5,5,1,
					1,3,1,1,0,4,
					3,4,3,9,4,4,
					2,2,3,5,5,0,
					5,2,0,0,4,4 };
				GameLogic.SpecifyBoard=comboboard23;
				WaitForNewRound=true;
				break;
			case 12:
				WaitForNewRound=false;
				GameLogic.EnableCalculateComboCase = false;
				GameLogic.EnableSpecialJewelGenerate = true;
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,13,1));
				SetMask(AdditionalMasks[14]);
                // Called after the scripted round ends, once SpecifyBoard has held the fixed
                // layout.
                GameLogic.NormalizeBoard();
				break;
			case 13:
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(2,13,2));
				SetMask(AdditionalMasks[1]);
				break;
			
			case 14:
				BaseUI.SetActiveRecursively(false);
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				break;
		
			}
			break;
		case 2: // stage3
			switch (StepIndex)
			{
			case 0:
				// Stage 2 creates its panel and runs step 1 within the same call.
				BaseUI=NGUITools.AddChild(Anchor, TeachingResource);
				BaseUI.transform.localPosition=new Vector3(0,0,-260);
				StepIndex++;
				OnNextStep();
				return;
			case 1:	//new round next
				SetMask(AdditionalMasks[1]);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,9,2));
				break;
				
			case 2://skill hint
				// The skill text depends on the main general's element: Water, Fire, or any other
				// element.
				if (GameLogic.stageInfo.MainGeneral.Main_Elements==Element.Water)
				{
					BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,9,3));
				}
				else if (GameLogic.stageInfo.MainGeneral.Main_Elements==Element.Fire)
				{
					BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,9,4));
				}
				else
				{
					BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,9,5));
				}
				break;
			case 3:
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,9,6));
				break;
			case 4:
				BaseUI.SetActiveRecursively(false);
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				WaitForNewRound=true;
				break;
			case 5:
				WaitForNewRound=false;
				BaseUI.SetActiveRecursively(true);
				// Shows the panel again and moves straight on to step 6.
				StepIndex++;
				OnNextStep();
				return;
			case 6:
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,10,2));
				break;
			case 7:
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,10,3));
				break;
			case 8:
				// activate skill; hint skill pointer;
				BaseUI.SetActiveRecursively(true);
				SetMask(AdditionalMasks[16]);
				enableMaskPress(false);

				char2D.controllers[0].ForceSkillReady();
				BaseUI.SetActiveRecursively(false);
				hint = NGUITools.AddChild(Anchor, hintPref[6]);
				break;
			case 9://new round
				// Removes the skill hint spawned at step 8.
				DeleteHint();
				BaseUI.SetActiveRecursively(false);
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				WaitForNewRound=true;
				break;
			case 10:
				WaitForNewRound=false;
				BaseUI.SetActiveRecursively(true);
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,11,1));
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(true);
				SetMask(AdditionalMasks[1]);
				break;
			case 11:
				BaseUI.GetComponent<TeachingUIBase>().teachingLabel.ShowTechingLabel(Game.StaticData.Instance.FindNoviceInfoString(3,11,2));
				break;
				
				
			case 12:
				BaseUI.SetActiveRecursively(false);
				BaseUI.GetComponent<TeachingUIBase>().Mask.SetActiveRecursively(false);
				break;
			}
			
			break;
		}
		
		StepIndex++;
	}
	/// <summary>
	/// CaseID is not read; this only shows the current hint again.
	/// </summary>
	public void OnRedoCase(int CaseID )
	{
		hint.SetActiveRecursively(true);
	}
	/// <summary>
	/// Hides the hint without destroying it, so OnRedoCase can show it again.
	/// </summary>
	public void OnJewelMoveFinished()
	{
		if (hint!=null)
		hint.SetActiveRecursively(false);
	}
}
