/*
 * Holds static formulas for battle numbers: base, five-link and combo damage from plain integers,
 * plus multiplicative factors and additive bonuses drawn from the passive skills of the units
 * involved. Each factor starts at 1 and multiplies in each skill's DamageFactor or HealFactor;
 * each bonus starts at 0 and adds each skill's DamageBonus or HealBonus. Integer results are cast
 * from float, which drops the fraction.
 */
using UnityEngine;

public class BattleCalculator
{
    public BattleCalculator ()
    {

    }

    //反四舍五入
    static public int Damage(int atkBase, int sets, int bonusJewel, int combo)
    {
        // Each jewel above 3 adds 25% and each one below takes 25% away; for example, atkBase 100
        // with 5 jewels gives 100 * 1.5 = 150, and with 3 jewels gives 100.
        float temp = atkBase * (1 + (bonusJewel - 3) * 0.25f);

        return (int)temp;
    }

    //第二版的五连规则
    static public int FiveLinkDamage(int BasicDamage, int FiveLink)
    {
        // Each link adds 5% of the basic damage; for example, 200 with 4 links gives 40.
        float temp = BasicDamage * FiveLink * 0.05f;

        return (int)temp;
    }
    
    static public int ComboDamage(int BasicDamage, int combo)
    {
        // Each combo step past the first adds 25%; for example, 100 at combo 3 gives 50, and combo
        // 1 gives 0.
        float temp = BasicDamage * (combo - 1) * 0.25f;

        return (int)temp;
    }

    static public float AtkFactor(GeneralEntity attacker, EnemyEntity defender, Damage baseDamage)
    {
        float ratio = 1;

        foreach (SkillEntity skill in attacker.passiveSkills)
        {
            ratio *= skill.DamageFactor(attacker, defender, baseDamage);
        }
        
        // Defender skills are used only when the attacker has none, so a single attacker skill is
        // enough to leave all defender skills out.
        if (attacker.passiveSkills.Count == 0)
        {
            foreach (SkillEntity skill in defender.passiveSkills)
            {
                ratio *= skill.DamageFactor(attacker, defender, baseDamage);
            }
        }

        return ratio;
    }

    static public int BonusDamage(GeneralEntity attacker, EnemyEntity defender, Damage baseDamage)
    {
        int bonus = 0;

        // A null attacker list returns 0 before the defender's skills are read; a null defender
        // list only skips the second sum.
        if (attacker.passiveSkills == null)
            return 0;

        foreach (SkillEntity skill in attacker.passiveSkills)
        {
            bonus += skill.DamageBonus(attacker, defender, baseDamage);
        }
        
        if (defender.passiveSkills != null)
        {
            foreach(SkillEntity skill in defender.passiveSkills)
            {
                bonus += skill.DamageBonus(attacker, defender, baseDamage);
            }
        }

        return bonus;
    }
	
    static public float HealFactor(GeneralEntity attacker, Damage baseDamage)
    {
        // There is no defender side here; the product covers the attacker's skills only, for
        // example 1.1 and 1.2 give 1.32.
        float ratio = 1;

        foreach (SkillEntity skill in attacker.passiveSkills)
        {
            ratio *= skill.HealFactor(attacker, baseDamage);
        }

        return ratio;
    }

    static public int BonusHeal(GeneralEntity attacker, Damage baseDamage)
    {
        int bonus = 0;

        foreach (SkillEntity skill in attacker.passiveSkills)
        {
            bonus += skill.HealBonus(attacker, baseDamage);
        }

        return bonus;
    }

    //敌人减伤
    //attacker 攻击者
    //defender 防守者
    static public float DefFactor(GeneralEntity attacker, EnemyEntity defender, Damage baseDamage)
    {
        float ratio = 1;

        if (defender.passiveSkills != null)
        {
            foreach(SkillEntity skill in defender.passiveSkills)
            {
                ratio *= skill.DamageFactor(attacker, defender, baseDamage);
            }
        }

        return ratio;
    }

    //攻击者增伤
    static public float AtkTakenFactor(EnemyEntity attacker, RoundInfo defender, Damage baseDamage)
    {
        float ratio = 1;

        if (attacker.passiveSkills != null)
        {
            foreach(SkillEntity skill in attacker.passiveSkills)
            {
                ratio *= skill.DamageFactor(attacker, defender, baseDamage);
            }
        }

        return ratio;
    }

    //攻击者增伤
    static public int BonusTakenDamage(EnemyEntity attacker, RoundInfo defender, Damage baseDamage)
    {
        int bonus = 0;

        if (attacker.passiveSkills != null)
        {
            foreach (SkillEntity skill in attacker.passiveSkills)
            {
                bonus += skill.DamageBonus(attacker, defender, baseDamage);
            }
        }

        //存在主将的时候，再考虑主将属性减益
        if (defender.myGeneralEntities[defender.mainGeneral].passiveSkills != null)
        {
            foreach (SkillEntity skill in defender.myGeneralEntities[defender.mainGeneral].passiveSkills)
            {
                bonus += skill.DamageBonus(attacker, defender, baseDamage);
            }
        }

        return bonus;
    }

    //防守者减伤
    static public float DefTakenFactor(EnemyEntity attacker, RoundInfo defender, Damage baseDamage)
    {
        float ratio = 1;

        bool getCover = false;
        //存在主将的时候，再考虑主将属性减益
        foreach(SkillEntity skill in defender.myGeneralEntities[defender.mainGeneral].passiveSkills)
        {
            // The check runs before the next skill is applied, so the cover skill's own factor is
            // kept and every later skill is skipped; for example, a 0.8 cover skill followed by a
            // 0.5 skill yields 0.8.
            if (getCover == true && ratio != 1)
            {
                return ratio;
            }

            ratio *= skill.DamageFactor(attacker, defender, baseDamage);

            // A skill counts as cover only when the ratio is no longer 1 after it and its
            // Info.cover is 1.
            if (ratio != 1 && skill.Info.cover == 1)
            {
                getCover = true;
            }
        }
        
        return ratio;
    }

}
