/*
 * Runs a turn-based battle between the player's team of generals and the enemies of the current
 * round. InitialLevel builds a prototype map of skill objects and the player entities, and
 * EnterRound builds each round's enemies. After that, Attack, Heal, Attacked and the skill casts
 * all change one shared RoundInfo: team health, enemy health, focus and bout count. Results go out
 * through CallbackDelegate and SkillCallback. Attack assigns targets by trying every assignment
 * and keeping the one with the most kills, then the most damage. Boss skill damage is collected in
 * BossSkillDamages and sent out in Attacked's report.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleSystem {

	/// <summary>
	/// Receiver for battle events; cbDelegate must be set before Attack, Attacked or
	/// CastActiveSkill run, because those call it without a null check.
	/// </summary>
	public interface CallbackDelegate {
		void DamageDealt(Damage [] damage);
		void DamageTaken(Damage [] damage);
		void BattleEnds(bool win);
		void PlayEnds();
		void ActiveSkillLight(int Allyidx);
		void OnEnemyDealDamage(int id);
		void OnSkillSetup(SkillInfo info);
		void OnSkillpassed(SkillEntity ske);
	}

	protected StageInfo stageInfo;
	protected Dictionary<int, SkillInfo> skillTable;
	protected Dictionary<SkillInfo.Function.Type, SkillEntity> skillPrototype;
	public CallbackDelegate cbDelegate;
	public SkillCallback cbSKDelegate;
	protected float [,] elementRelation;
	protected RoundInfo currentRound;
	public RoundInfo CurrentRound {
		get { return currentRound; }
	}

	// Expose entity list to outsiders
	public GeneralEntity [] GeneralEntities {
		get { return currentRound.myGeneralEntities; }
	}
	public EnemyEntity [] EnemyEntities {
		get { return currentRound.enemyEntities; }
	}

    /// <summary>
    /// Damage from boss skills built by MakeDamageBossSkill; Attacked puts it at the front of its
    /// report, and it stays until ControlBossSkillDages(true) clears it.
    /// </summary>
    public List<Damage> BossSkillDamages;
    
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

    public void ControlBossSkillDages(bool clean)
    {
        if (clean)
        {
            BossSkillDamages.Clear();
        }
    }

	void Start () {
	}

	/// <summary>
	/// Initializes the level.
	/// </summary>
	/// <param name="info">Info.</param>
	public void InitialLevel(StageInfo info, Dictionary<int, SkillInfo> table, float [,] elementRelation) 
	{
		// Order matters here: SetupSkill(table) must fill the prototype map before CreateMyGeneral
		// clones skills from it. Health is set only afterwards, because MaxHealth reads the
		// passive skills of the team entities.
		currentRound = new RoundInfo ();
		stageInfo = info;

		// Set up skills.
		SetupSkill (table);
		this.elementRelation = elementRelation;

		// Create my entities.
		CreateMyGeneral ();

		currentRound.currentHealth = currentRound.MaxHealth;

        BossSkillDamages = new List<Damage>();
        
	}

	public void EnterRound(int round) 
	{
		// Create enemy entities.
		currentRound.round = round;
		currentRound.bout = 0;
		// -1 means no enemy is focused, so GetTargetEnemyIndex falls back to element matching.
		currentRound.focusedEnemy = -1;
		// The enemy array is rebuilt each round from stageInfo.enemyGenerals[round], so round must
		// be a valid index there.
		currentRound.enemyEntities 
			= new EnemyEntity[stageInfo.enemyGenerals[round].Length];
		for (int i=0; i<currentRound.enemyEntities.Length; i++) {
			currentRound.enemyEntities[i] = new EnemyEntity(i, stageInfo.enemyGenerals[round][i]);
			SetupSkill(currentRound.enemyEntities[i]);
		}
	}

	public void Revive()
	{
		currentRound.currentHealth = currentRound.MaxHealth;
	}

	/// <summary>
	/// Attack with my entities.
	/// </summary>
	/// <param name="atkData">Atk data.</param>
	public void Attack(AttackData atkData)
	{
		// Get best damage.
		List<Damage> result = GenerateBestDamage(atkData);

		// Calculate damages.
		foreach (var damage in result) {
			// damage.target is an enemy index chosen by GenerateBestDamage; the health setter
			// clamps negative values to zero, so checking for zero catches overkill as well.
			var entity = EnemyEntities[damage.target];
			entity.health -= damage.damage;
			if (entity.health == 0) {
				damage.causeDeath = true;
			}
		}

		// Send damages.
		cbDelegate.DamageDealt(result.ToArray());

		// Check for battle ended.
		CheckForBattleEnds();

		// Pass a round.
		RoundPassed(currentRound.myGeneralEntities);
	}

	/// <summary>
	/// Adds the summed team heal to current health, capped at currentMaxHealth only when that value
	/// is nonzero, so a zero maximum leaves healing uncapped.
	/// </summary>
	public Damage Heal(AttackData atkData)
	{
		Damage damages = MakeHeal (atkData);
		currentRound.currentHealth += damages.damage;
		if (currentRound.currentHealth > currentRound.currentMaxHealth && currentRound.currentMaxHealth != 0)
		{
			currentRound.currentHealth = currentRound.currentMaxHealth;
		}
		return damages;
	}

	/// <summary>
	/// I am attacked.
	/// </summary>
	public void Attacked(int useskill = 0)
	{
		// Calculate damages.
		var damages = new List<Damage> ();
        // Boss skill damage is reported first, ahead of the normal enemy attacks in the same
        // array.
        damages.AddRange(BossSkillDamages);
		for (int i=0; i<EnemyEntities.Length; i++) {

			if (EnemyEntities [i].health > 0) {
				// Each living enemy's counter drops by one per call; on reaching zero it attacks
				// and the counter is reset from its general, so a Count_Down of 3 attacks on every
				// third call.
				if (--EnemyEntities[i].attackCoolDown == 0) 
				{
					Damage d = new Damage();
					d.source = i;
					MakeDamageTaken(d, EnemyEntities[i]);
					damages.Add(d);
					EnemyEntities[i].attackCoolDown = EnemyEntities[i].general.attackCoolDown;
					cbDelegate.OnEnemyDealDamage(i);
				}
				else
				{
					// useskill 1, 2 or 3 resets skill 1, skill 2 or both cooldowns of each living
					// enemy that is not attacking this call.
					if ( useskill != 0 ) //after take damage not attack my entities
					{
						// A blank Damage is added when nothing else is queued, so DamageTaken
						// still gets a non-empty array.
						if( damages.Count == 0 )
						{
							Damage d = new Damage();
							damages.Add(d);
						}
						if(useskill == 1 )
						{
							EnemyEntities[i].skill1CoolDown = EnemyEntities[i].general.skill1CoolDown;
						}
						else if( useskill == 2 )
						{
							EnemyEntities[i].skill2CoolDown = EnemyEntities[i].general.skill2CoolDown;
						}
						else if( useskill == 3 )
						{
							EnemyEntities[i].skill1CoolDown = EnemyEntities[i].general.skill1CoolDown;
							EnemyEntities[i].skill2CoolDown = EnemyEntities[i].general.skill2CoolDown;
						}
						cbDelegate.OnEnemyDealDamage(i);
					}
				}
			}
		}

		cbDelegate.DamageTaken (damages.ToArray ());

		// Check for battle ended.
		if (currentRound.currentHealth == 0) {
			cbDelegate.BattleEnds(false);
		}

		// Pass a round.
		RoundPassed(currentRound.enemyEntities);
	}

    public void CastActiveSkill(int generalIdx)
	{
		GeneralEntity g = currentRound.myGeneralEntities[generalIdx];
		// Only the first active skill decides availability, and then every active skill of the
		// general is cast.
		if (!g.activeSkills[0].Avaliable()) {
			cbSKDelegate.SkillNotAvaliable();
			return;
		}
        foreach (var ske in g.activeSkills)
        {
            ske.Cast(currentRound, cbSKDelegate);
        }

        // Check for battle ended.
        CheckForBattleEnds();
	}

	public  void EnemyEffectOverTime()
	{
		foreach (EnemyEntity e in EnemyEntities) {
			foreach (var ske in e.passiveSkills) {
				ske.Cast(currentRound, cbSKDelegate);
			}
		}
	}

	public void EffectOverTime()
	{
        List<SkillEntity> skeList = new List<SkillEntity>();
		// mainGeneral indexes both mineGenerals and GeneralEntities, which line up because
		// CreateMyGeneral builds one entity per mineGeneral in order.
		if (!stageInfo.mineGenerals [stageInfo.mainGeneral].SkillLocked) {
            foreach (var ske in GeneralEntities[stageInfo.mainGeneral].passiveSkills)
            {
                // The flag is set on the shared SkillInfo, not on the skill entity, so it also
                // stays set for any other entity using the same info.
                ske.Info.CastFromLeader = true;
                skeList.Add(ske);
            }
            foreach (var ske in skeList)
            {
                ske.Cast(currentRound, cbSKDelegate);
            }
		}
		// Skill from assist
		if (stageInfo.friendGeneral > 0 && GeneralEntities.Length > stageInfo.friendGeneral
			&& !stageInfo.mineGenerals [stageInfo.friendGeneral].SkillLocked) {
            List<SkillEntity> skeList2 = new List<SkillEntity>();
            foreach (var ske in GeneralEntities[stageInfo.friendGeneral].passiveSkills)
            {
                ske.Info.CastFromFriend = true;
                skeList2.Add(ske);
            }
            foreach (var ske in skeList2)
            {
                ske.Cast(currentRound, cbSKDelegate);
            }
		}
	}

	protected void SetupSkill(Dictionary<int, SkillInfo> table)
	{
		skillTable = table;
		skillPrototype = new Dictionary<SkillInfo.Function.Type, SkillEntity>();

		// Main Skills.
		for (int t=(int)SkillInfo.Function.Type.DirectDamage; 
		     t<=(int)SkillInfo.Function.Type.SpecialFunction; t++) {
			skillPrototype[(SkillInfo.Function.Type)t] = new EmptySkill();
		}

		// Passive Skills.
		for (int t=(int)SkillInfo.Function.Type.PassiveBit | (int)SkillInfo.Function.Type.AttackBonusElement; 
		     t<=((int)SkillInfo.Function.Type.PassiveBit | (int)SkillInfo.Function.Type.JewelBoard); t++) {
			skillPrototype[(SkillInfo.Function.Type)t] = new EmptySkill();
		}
        
		// Concrete skills then replace the placeholders. AttackBonusElement, DamageTakenIncrease,
		// RegenerationBonus, HPBonus and HpOverTime are passive-range keys, and the rest are
		// main-range keys.
		skillPrototype[SkillInfo.Function.Type.AttackBonusElement] = new AttackBonusElement();
		skillPrototype[SkillInfo.Function.Type.DirectDamage] = new DirectDamage();
		skillPrototype[SkillInfo.Function.Type.DamageTakenIncrease] = new DamageTakenIncrease();
		skillPrototype[SkillInfo.Function.Type.Recover] = new Recover();
		skillPrototype[SkillInfo.Function.Type.Delay] = new Delay();
		skillPrototype[SkillInfo.Function.Type.HpOverTime] = new HpOverTime();
		// EffectApply and SpecialFunction get this system, the skill table and the prototype map,
		// so they can look up and build further skills.
		skillPrototype[SkillInfo.Function.Type.EffectApply] = new EffectApply(this, skillTable, skillPrototype);
		skillPrototype[SkillInfo.Function.Type.SpecialFunction] = new SpecialFunction(this, skillTable, skillPrototype);
		skillPrototype[SkillInfo.Function.Type.TransformJewel] = new TransformJewel();
		skillPrototype[SkillInfo.Function.Type.RegenerationBonus] = new RegenerationBonus();
		skillPrototype[SkillInfo.Function.Type.HPBonus] = new HPBonus();
	}

	protected void SetupSkill(GeneralEntity entity)
	{
		General g = entity.general;
		entity.activeSkills = new List<SkillEntity> ();
		entity.passiveSkills = new List<SkillEntity> ();
        SkillInfo info; 
		// A monster with a nonzero Skill_ID_1 gets no skills at all; otherwise Skill_ID_2 is set
		// up as an active skill.
		if (g.Monster) { // is monster
            if (g.Skill_ID_1 != 0)
            {
                return;
            }
            if (g.Skill_ID_2 != 0)
			{
				info = skillTable[g.Skill_ID_2];
				SetupSkill(entity, info, true);
			}
		}
		else
		{
            if (g.ActiveSkill_ID  != 0)
			{
				// Active ids use the dictionary indexer, which throws KeyNotFoundException when
				// the id is missing; passive ids below use TryGetValue and only log.
				info = skillTable[g.ActiveSkill_ID];
				SetupSkill(entity, info, true);
			}
            if (g.Passive_skills_ID != 0)
			{
                if (skillTable.TryGetValue(g.Passive_skills_ID, out info))
                {
                    SetupSkill(entity, info, false);
                }
                else
                {
                    Debug.LogError("Skill cannot be found, id: " + g.Passive_skills_ID);
                }
			}
		}
	}

    public void SetupSkill(GeneralEntity entity, SkillInfo info, bool active)
	{
		List<SkillEntity> skillList = active ? entity.activeSkills : entity.passiveSkills;
		// Passive function ids are ORed with PassiveBit, so for example passive function id 3 maps
		// to key 0x1003, DamageTakenIncrease.
		int prefix = active ? 0 : (int)SkillInfo.Function.Type.PassiveBit;
		
		foreach (var function in info.functions) {
			// A function id of 0 ends the list, and the functions after it are ignored.
			if (function.id == 0) 
			{
				break;
			}
			// Each skill is a fresh clone of its prototype, so state such as cooldowns is kept per
			// entity.
			SkillEntity s = skillPrototype[(SkillInfo.Function.Type)(function.id | prefix)].Clone();
			s.Info = info;
			s.General = entity;
			skillList.Add(s);
		}

		// A skill with no usable functions still gets a SpecialFunction entity, so every
		// configured skill produces at least one entry.
		if (skillList.Count == 0) {
			SkillEntity s = skillPrototype[SkillInfo.Function.Type.SpecialFunction].Clone();
			s.Info = info;
			s.General = entity;
			skillList.Add(s);
		}
		if (cbDelegate != null) {
			cbDelegate.OnSkillSetup(info);
		}
	}

	protected void CreateMyGeneral()
	{
		currentRound.myGeneralEntities = new GeneralEntity [stageInfo.mineGenerals.Length];
		for (int i=0; i<currentRound.myGeneralEntities.Length; i++) {
			currentRound.myGeneralEntities[i] = new GeneralEntity (i, stageInfo.mineGenerals[i]);
			SetupSkill(currentRound.myGeneralEntities[i]);
		}
	}

	/// <summary>
	/// Damage is built in steps. First the base comes from the general's attack, the element's
	/// sets, extra jewels and combo. The five-link and combo bonuses are then added on top of that
	/// base. Next comes the attacker-side skill factor and flat bonus, then the defender-side
	/// factor and the element multiplier. Finally the enemy's defence is subtracted and the result
	/// is floored at 1. position picks the general's own fiveCounts entry.
	/// </summary>
	public void MakeDamage(Damage damage, AttackData atkData, int element, 
	                     GeneralEntity myGeneral, EnemyEntity enemy, int position)
	{
		damage.element = (Element)element;
		damage.damage = BattleCalculator.Damage (myGeneral.general.attack,
		                                         atkData.sets[element], atkData.additionalJewels[element], atkData.combo);
		damage.damage += BattleCalculator.FiveLinkDamage (damage.damage, 
		                                                  atkData.fiveCounts[position]);
		damage.damage += BattleCalculator.ComboDamage (damage.damage, atkData.combo);

		float atkFactor = BattleCalculator.AtkFactor (myGeneral, enemy, damage);
		int atkBonusDmg = BattleCalculator.BonusDamage (myGeneral, enemy, damage);
		damage.damage = (int)(damage.damage * atkFactor + atkBonusDmg);

		float defFactor = BattleCalculator.DefFactor (myGeneral, enemy, damage);
		// elementRelation is indexed by attacking element first and the enemy's main element
		// second.
		damage.elementBoost = elementRelation [(int)damage.element, (int)enemy.general.main];
		damage.damage = (int)(damage.damage * defFactor * damage.elementBoost);
		damage.damage -= enemy.general.defence;
		if (damage.damage <= 0) {
			damage.damage = 1;
		}
	}

	private Damage MakeHeal(AttackData atkData)
	{
		var damage = new Damage ();
		damage.element = Element.Heal;
		// should not happen
		if(atkData.additionalJewels[0] == 0)
		{
			return damage;
		}
		// Each general's recover value is run through the same base and combo formulas and skill
		// factors, and the per-general results are summed into one Heal damage.
		var damages = new Damage [GeneralEntities.Length];
        for (int i = 0; i < GeneralEntities.Length; i++)
        {
            damages[i] = new Damage();
            damages[i].damage = BattleCalculator.Damage(GeneralEntities[i].general.recover, atkData.sets[0], atkData.additionalJewels[0], atkData.combo);
            damages[i].damage += BattleCalculator.ComboDamage(damages[i].damage, atkData.combo);

            float healFactor = BattleCalculator.HealFactor(GeneralEntities[i], damages[i]);
            int healBonusDmg = BattleCalculator.BonusHeal(GeneralEntities[i], damages[i]);
            damages[i].damage = (int)(damages[i].damage * healFactor + healBonusDmg);

            damage.damage += damages[i].damage;
        }
		return damage;
	}
	
	public void MakeDamageBossSkill(int type, int dealvalue)
	{
		Damage f = new Damage ();
		EnemyEntity boss = EnemyEntities [0];
		
		// type 0 is a percentage of the boss's attack (200 attack with dealvalue 150 gives 300),
		// type 1 is a flat value, and type 2 is a percentage of the team's current health with the
		// Heal element. The integer division truncates.
		if(type != 2 )
		{
			f.element = boss.general.main;
		}
		else
		{
			f.element = Element.Heal;
		}
		
		if( type == 0)
		{
			f.damage = boss.general.attack * dealvalue / 100;
		}
		else if( type == 1)
		{
			f.damage = dealvalue;
		}
		else if( type == 2)
		{
			f.damage = currentRound.currentHealth * dealvalue / 100;
		}
		
		float atkFactor = BattleCalculator.AtkTakenFactor (boss, currentRound, f);
		int atkBonusDmg = BattleCalculator.BonusTakenDamage (boss, currentRound, f);
		f.damage = (int)(f.damage * atkFactor + atkBonusDmg);
		
		float defFactor = BattleCalculator.DefTakenFactor (boss, currentRound, f);
		f.damage = (int)(f.damage * defFactor);
		if (f.damage < 0) {
			f.damage = 0;
		}
		// Health is reduced here at once, while the callback sees this damage only when Attacked
		// next reports BossSkillDamages.
		currentRound.currentHealth -= f.damage;
		if (currentRound.currentHealth <= 0) {
			currentRound.currentHealth = 0;
			f.causeDeath = true;
		}
		
        BossSkillDamages.Add(f);
	}

	public int MakeHealBossSkill(int healPercent, int healValue)
	{
        EnemyEntity boss = EnemyEntities != null && EnemyEntities.Length > 0 ? EnemyEntities[0] : null;
        General bg = boss != null ? boss.general : null;
        if (bg != null)
        {
            // The heal is maxHP times the percentage plus the flat value, capped at missing
            // health. For example, max 1000, 10 percent and 50 flat give 150; with boss health 900
            // only 100 is missing, so 100 is healed.
            healValue = Mathf.Min((int)(bg.health * healPercent / 100.0f + healValue), bg.health - boss.health);
            if (healValue < 0)
            {
                healValue = 0;
            }
            boss.health += healValue;

            return healValue;
        }
        else
        {
            // Builds a message naming the first missing link in the chain from EnemyEntities to
            // the boss's general.
            string error = "BattleSystem.MakeHealBossSkill failed\n";
            if (EnemyEntities == null) {
                error += "BattleSystem.EnemyEntities is null";
            } else if (EnemyEntities.Length <= 0) {
                error += "BattleSystem.EnemyEntities.Length is " + EnemyEntities.Length;
            } else if (boss == null) {
                error += "BattleSystem.EnemyEntities[0] is null";
            } else if (bg == null) {
                error += "BattleSystem.EnemyEntities[0].general is null";
            }
            Debug.LogError(error);
        }
        return 0;
	}

	private void MakeDamageTaken(Damage damage, EnemyEntity enemy)
	{
		damage.element = enemy.general.main;
		// Enemy attacks use only the raw attack value, adjusted by skills on both sides, with no
		// defence subtraction and a floor of 0 instead of 1.
		damage.damage = enemy.general.attack;

		float atkFactor = BattleCalculator.AtkTakenFactor (enemy, currentRound, damage);
		int atkBonusDmg = BattleCalculator.BonusTakenDamage (enemy, currentRound, damage);
		damage.damage = (int)(damage.damage * atkFactor + atkBonusDmg);
		
		float defFactor = BattleCalculator.DefTakenFactor (enemy, currentRound, damage);
		damage.damage = (int)(damage.damage * defFactor);
		if (damage.damage < 0) {
			damage.damage = 0;
		}
		currentRound.currentHealth -= damage.damage;
		if (currentRound.currentHealth <= 0) {
			currentRound.currentHealth = 0;
			damage.causeDeath = true;
		}
	}

	/// <summary>
	/// A focused enemy that is still alive is always chosen. Otherwise the first living enemy with
	/// the highest element multiplier above 0 is picked, and -1 is returned when none is above 0.
	/// </summary>
	private int GetTargetEnemyIndex(int element)
	{
		if (currentRound.focusedEnemy != -1) {
			if (EnemyEntities[currentRound.focusedEnemy].health == 0) {
				currentRound.focusedEnemy = -1;
			}
			else {
				return currentRound.focusedEnemy;
			}
		}
		
		int best = -1;
		float val = 0;
		for (int i = 0; i < EnemyEntities.Length; i++) {
			EnemyEntity e = EnemyEntities[i];
			if (e.health > 0 && elementRelation[element, (int)e.general.main] > val) {
				best = i;
				val = elementRelation[element, (int)e.general.main];
			}
		}
		return best;
	}

	private void RoundPassed(GeneralEntity [] generals)
	{
		foreach (GeneralEntity g in generals) {
			foreach (var ske in g.activeSkills) {
				ske.RoundPassed();
			}
			// Skills are ticked on the original list while removals go to a copy, so the list is
			// not changed during its own enumeration; expired passive skills are dropped and
			// reported.
			var savedPassiveSkills = new List<SkillEntity>();
			foreach (var ske in g.passiveSkills) {
				savedPassiveSkills.Add(ske);
			}
			foreach (var ske in g.passiveSkills) {
				ske.RoundPassed();
				if (!ske.Avaliable()) {
					savedPassiveSkills.Remove(ske);
					if (cbDelegate != null) 
					{
						cbDelegate.OnSkillpassed(ske);
					}
				}
			}
			g.passiveSkills = savedPassiveSkills;
		}
		currentRound.bout++;
	}

	/// <summary>
	/// Computes possible damages between all of our generals and all of their enemies.
	/// Finds the best damage set with highest kill count and highest damage.
	/// Returns the result, which is an array of assinged damage, 
	/// so that the i-th element is the damage 
	/// caused by myEntities[i] from enemyEntities[result[i]].
	/// Some trivial results maybe -1, which means no damage.
	/// </summary>
	/// <returns>The best damage.</returns>
	/// <param name="atkData">Atk data.</param>
	private List<Damage> GenerateBestDamage(AttackData atkData) 
	{
		ComputeData cd = new ComputeData ();
		cd.stackTarget = new int [GeneralEntities.Length];
		cd.bestTargetPermutaion = new int [GeneralEntities.Length];
		cd.bestDamage = -1;
		cd.bestKill = 0;
		
		// Compute damages.
		cd.damageMap = new Damage [GeneralEntities.Length, EnemyEntities.Length];
		// damageMap holds each general's damage against each enemy; a general whose element has no
		// sets gets zero damage against all enemies.
		for (int i=0; i<GeneralEntities.Length; i++)
        {
            int element = (int)GeneralEntities[i].general.Main_Elements;
			for (int j=0; j<EnemyEntities.Length; j++) {
				Damage damage = new Damage();
				damage.source = i;
				damage.target = j;
				if (atkData.sets[element] == 0)
				{
					damage.damage = 0;
				} 
				else
				{
					MakeDamage (damage, atkData, element, GeneralEntities[i], EnemyEntities[j], i);
				}

				cd.damageMap[i,j] = damage;
			}
		}
		
		// Permutate & Evaluate.
		PermuteAttackTargetEvaluation(0, cd);
		
		// Re-construct result damage list with target permutation.
		List<Damage> result = new List<Damage> ();
		// -1 entries mark generals that deal no damage in the chosen assignment and are left out
		// of the result.
		for (int i=0; i<cd.bestTargetPermutaion.Length; i++) {
			if (cd.bestTargetPermutaion[i] != -1) {
				result.Add(cd.damageMap[i, cd.bestTargetPermutaion[i]]);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Depth-first enumeration of one living target per general, which gives livingEnemies to the
	/// power of generals assignments. For example, 5 generals and 3 enemies give 243.
	/// </summary>
	private void PermuteAttackTargetEvaluation(int generalIdx, ComputeData d) 
	{
		// All selected.
		if (generalIdx == d.stackTarget.Length) {
			// One of result.evaluation
			CompareBestPermutation(d);
		}
		else {
			// Test for each target.
			for (int i = 0; i < EnemyEntities.Length; i++) {
				if (EnemyEntities[i].health <= 0) {
					continue;
				}
				d.stackTarget[generalIdx] = i;
				PermuteAttackTargetEvaluation(generalIdx + 1, d);
			}
		}
	}
	
	private void CompareBestPermutation(ComputeData d) 
	{
		int damage = 0;
		int kill = 0;
		
		int[] healthCopy = new int [EnemyEntities.Length];
		for (int i = 0; i < EnemyEntities.Length; i++) {
			healthCopy[i] = EnemyEntities[i].health;
		}
		
		int[] attackTarget = new int [d.stackTarget.Length];
		for (int i = 0; i < attackTarget.Length; i++) {
			attackTarget[i] = d.stackTarget[i];
		}
		
		for (int atkIdx = 0; atkIdx < attackTarget.Length; atkIdx++) {
			int target = attackTarget[atkIdx];
			// Attacks on an enemy already killed earlier in this assignment, or attacks with zero
			// damage, are marked -1 and score nothing.
			if (healthCopy[target] <= 0 || d.damageMap[atkIdx, target].damage == 0) {
				attackTarget[atkIdx] = -1;
				continue;
			}
			
			damage += d.damageMap[atkIdx, target].damage;
			healthCopy[target] -= d.damageMap[atkIdx, target].damage;
			
			if (healthCopy[target] <= 0) {
				kill += 1;
				// Adding the negative remainder removes overkill. For example, 150 damage on 100
				// health leaves -50, so only 100 counts.
				damage += healthCopy[target];
			}
		}
		
		// More kills win first and then more damage; because the comparison is strict, the
		// earliest assignment wins a tie. bestDamage starts at -1, so the first assignment is
		// always recorded.
		if (kill > d.bestKill || (kill == d.bestKill && damage > d.bestDamage)) {
			d.bestKill = kill;
			d.bestDamage = damage;
			for (int i = 0; i < attackTarget.Length; i++) {
				d.bestTargetPermutaion[i] = attackTarget[i];
			}
		}
	}

	private void CheckForBattleEnds()
	{
		// A win needs every enemy at zero health; otherwise nothing is reported.
		bool win = true;
		foreach (EnemyEntity e in EnemyEntities){
			if (e.health != 0) {
				win = false;
				break;
			}
		}
		if (win) {
			cbDelegate.BattleEnds(win);
		}
	}

	/// <summary>
	/// Scratch state for one target search: the assignment being built, the best assignment so far
	/// with its kill and damage scores, and the precomputed damage grid.
	/// </summary>
	class ComputeData 
	{
		public int[] stackTarget;
		public int [] bestTargetPermutaion;
		public int bestDamage;
		public int bestKill;
		public Damage [,] damageMap;
	}

}
