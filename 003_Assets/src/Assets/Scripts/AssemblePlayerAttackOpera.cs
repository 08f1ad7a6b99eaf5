/*
 * Turns a batch of player Damage records into one BattleDirector.OperaPacket per targeted enemy.
 * SetupReverseMap first groups the damages by target index. GeneratePacket then gives each
 * damage's source character a script list: a wait on the enemy-prepare tag, a team-run start set
 * chosen by attacker count, and then either teleport, attack and return or a single attack,
 * depending on rangeAttack. Start times are staggered by attack order. The reverse map and packet
 * list are fields that persist between calls and are only appended to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssemblePlayerAttackOpera {
	BattleDirector battleDirector;
	
	List<BattleDirector.OperaPacket> operaList = new List<BattleDirector.OperaPacket>();
	/// <summary>
	/// Indexed by enemy target, each inner list holds that enemy's damages in input order; after
	/// SetupReverseMap it is the same list object as targetReverseNearMap.
	/// </summary>
	List<List<Damage>> targetReverseMap;
	List<List<Damage>> targetReverseNearMap = new List<List<Damage>>();
	/// <summary>
	/// Extra start delay in seconds, reset to zero per packet; once an "sh" near attacker or an
	/// "ab" far attacker sets it, it also applies to every later attacker on the same enemy.
	/// </summary>
	float delaytime;
	
	public AssemblePlayerAttackOpera(BattleDirector battleDirector) {
		this.battleDirector = battleDirector;
	}
	/// <summary>
	/// Walks the map in ascending enemy index and skips indices with no damage, so packets are
	/// ordered by enemy but need not cover every index.
	/// </summary>
	public BattleDirector.OperaPacket[] Assemble(Damage[] damages) {
		
		SetupReverseMap(damages);
		for(int i = 0;i<targetReverseMap.Count;++i) {
			if(targetReverseMap[i].Count == 0)
				continue;
			operaList.Add(GeneratePacket(i));
		}
		
		return operaList.ToArray();
	}
	
	void SetupReverseMap(Damage[] damages) {
		
		foreach(Damage d in damages) {
			
			// Grows the outer list until d.target is a valid index: with an empty map and a first
			// target of 2, lists 0, 1 and 2 are added.
			for(int i=targetReverseNearMap.Count; i <= d.target;++i) {
				targetReverseNearMap.Add(new List<Damage>());
			}
			targetReverseNearMap[d.target].Add(d);
			
		}
		
		targetReverseMap = targetReverseNearMap;
		
		
	}
	
	char GetEnemyStandPrior () {
		General[] enemyGenerals = battleDirector.stageInfo.enemyGenerals[battleDirector.CurrentRound];
		for(int i = 0;i<enemyGenerals.Length;++i) {
			if(enemyGenerals[i].modelSize != 0) { // bigger MODEL
				return 'b';
			}
		}
		return 's'; // small MODEL
	}
	
	char[] GetTargetSize() {
		General[] enemyGenerals = battleDirector.stageInfo.enemyGenerals[battleDirector.CurrentRound];
		char[] size = new char[enemyGenerals.Length];
		for(int i = 0;i<enemyGenerals.Length;++i) {
			size[i] = enemyGenerals[i].modelSize == 0 ? 's' : enemyGenerals[i].modelSize == 1 ? 'm' : 'b';
		}
		return size;
	}
	
	string GetAttackerCount(int enemyIdx) {
		return targetReverseMap[enemyIdx].Count.ToString();
	}
	
	string GetStartAssName(int enemyIdx) {
		// Three damages on the enemy give "attack/sp_attack_team_run_3_position.ass".
		return ("attack/sp_attack_team_run_" + GetAttackerCount(enemyIdx) + "_position.ass");
	}
	
	string GetRunAssName() {
		return "teleport3.ass";
	}
	
	string GetRunBackAssName() {
		return "teleportback.ass";
	}
	
	string GetAttackAssName(int myGeneralIdx) {
		int idx = 2;
		if(myGeneralIdx < 2) {
			idx = 1;
		} else if(myGeneralIdx > 2) {
			idx = 3;
		}
		// Uses the general's index plus one after "_0", so general 0 with weapon "sw" gives
		// "attack/sp_sw_attack_01.ass".
		return "attack/sp_" + GetAttackWeaponName(myGeneralIdx) + "_attack_0" + (myGeneralIdx + 1) + ".ass";
	}
	
	string GetAttackWeaponName(int myGeneralIdx) {
		string[] weaponName = new string[] {"fs", "ab", "mh", "mb", "sw", "fist", "sh", "nj", "toy"};
		
		General general = battleDirector.stageInfo.mineGenerals[myGeneralIdx];
		int id = general.animationID;
		// IDs from 106 up index the table directly: 106 is "fs" and 114 is "toy".
		if(id > 105) {
			id -= 106;
			return weaponName[id];
		}
		
		// Other IDs fall into bands of four: up to 4 is "fs", 5 to 8 is "ab", and so on up to 33
		// to 36 for "toy".
		for (int i = 0; i < 9; ++i) {
			if (id < ((i + 1) * 4) + 1)
				return weaponName[i];
		}
		
		// IDs 37 to 105 reach here, and the empty name then ends up inside the attack file name.
		Debug.LogError("Unknown weapon id: " + general.animationID);
		return string.Empty;
	}
	
	BattleDirector.OperaPacket GeneratePacket(int enemyIdx) {
		int atkCount = 0;
		int idx = 0;
		
		delaytime = 0f;
		
		BattleDirector.OperaPacket packet = new BattleDirector.OperaPacket();
		
		Opera opera = new Opera();
		opera.characterASs = new List<List<ActionScript>>();
		// idx stays 0, so allyTarget ends as the source of the last damage with a positive amount,
		// or keeps what new OperaPacket() gave it if none is positive.
		foreach(Damage damage in targetReverseMap[enemyIdx]) {
			if(damage.damage > idx) {
				packet.allyTarget = damage.source;
			}
			// Pads the per-character lists so that index damage.source exists before that slot is
			// filled.
			for(int i = opera.characterASs.Count; i < damage.source; ++i) {
				opera.characterASs.Add(new List<ActionScript>());
			}
			opera.characterASs.Add(new List<ActionScript>());

			opera.characterASs[damage.source].Add(GenerateWaitScript(ConstrainWaitType.EnemyTags, "__STEP_ENEMY_PREPARE"));
			opera.characterASs[damage.source].AddRange(battleDirector.GetActionSet(GetStartAssName(enemyIdx)).scripts);

			// Melee and ranged differ only in the scripts appended and the names recorded;
			// characterAssNames gets one entry per damage, in loop order.
			if(battleDirector.stageInfo.mineGenerals[damage.source].rangeAttack == false) { // near
				AddNearAttackAS(opera.characterASs[damage.source], damage.source, atkCount);

				opera.characterAssNames.Add(GetStartAssName(enemyIdx) + " " + GetRunAssName() + " " + GetAttackAssName(damage.source) + " " + GetRunBackAssName());
				atkCount++;
			} else {	// far
				AddFarAttackAS(opera.characterASs[damage.source], damage.source, atkCount);
				
				opera.characterAssNames.Add(GetStartAssName(enemyIdx) + " " + GetAttackAssName(damage.source));
				atkCount++;
			}
			
		}
		
		string cameraAssNames = string.Empty;
		
		// The camera waits on the same enemy-prepare tag as the attackers, inserted ahead of
		// whatever cameraAS already holds.
		opera.cameraAS.Insert(0, GenerateWaitScript(ConstrainWaitType.EnemyTags, "__STEP_ENEMY_PREPARE"));
		opera.cameraAssName = cameraAssNames;
		
		packet.opera = opera;
		packet.enemyTarget = enemyIdx;
		
		return packet;
	}

	WaitScript GenerateWaitScript(ConstrainWaitType type, string waitTag = "", string thisTag = "") {
		return new WaitScript() { constrainWaitType = type, waitTag = waitTag, thisTag = thisTag };
	}

	WaitScript GenerateWaitScript(int selfActionIdx, string thisTag = "") {
		return new WaitScript() { constrainWaitType = ConstrainWaitType.OtherActions, selfActionIndex = selfActionIdx, thisTag = thisTag };
	}

	WaitScript GenerateWaitScript(float time, string thisTag = "") {
		return new WaitScript() { constrainWaitType = ConstrainWaitType.Absolute, second = time, thisTag = thisTag };
	}

	int LastIdx<T>(List<T> list) {
		return list.Count - 1;
	}

	void AddNearAttackAS(List<ActionScript> actionList, int generalIdx, int atkOrder) {

	

		if(GetAttackWeaponName(generalIdx) == "sh") {

			 delaytime = 0.3f;
		}//delytime fix
		// Start delay is (order + 0.8) × 0.35 + delaytime: the first attacker waits 0.28 s and the
		// second 0.63 s, or 0.58 s and 0.93 s once an "sh" attacker has set 0.3.
		actionList.Add(GenerateWaitScript(((float)atkOrder+0.8f)*0.35f+delaytime));
		actionList.AddRange(battleDirector.GetActionSet(GetRunAssName()).scripts);
		actionList.AddRange(battleDirector.GetActionSet(GetAttackAssName(generalIdx)).scripts);
		actionList.AddRange(battleDirector.GetActionSet(GetRunBackAssName()).scripts);
	}

	void AddFarAttackAS(List<ActionScript> actionList, int generalIdx, int atkOrder) {

		// Same stagger as the near path, but an "ab" weapon raises delaytime to 0.4 and only the
		// attack set follows the wait.
		if(GetAttackWeaponName(generalIdx) == "ab") {
			
			delaytime = 0.4f;
		}
		actionList.Add(GenerateWaitScript(((float)atkOrder+0.8f)*0.35f+delaytime));
		actionList.AddRange(battleDirector.GetActionSet(GetAttackAssName(generalIdx)).scripts);
	}
}
