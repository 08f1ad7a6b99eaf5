/*
 * Battle skill contract: a skill is bound to a general and reports damage, heal and HP modifiers.
 * When the battle module calls Cast with a RoundInfo, the skill reports its effects through the
 * SkillCallback methods. PassiveComplete only signals completion.
 */
using System;
using UnityEngine;

public interface SkillEntity
{
    SkillInfo Info { get; set; }

    SkillInfo.Function Function { get; }

    GeneralEntity General { set; }

    SkillInfo.Function.Type SkillType { get; }

    float DamageFactor(GeneralEntity attacker, EnemyEntity defender, Damage damage);

    int DamageBonus(GeneralEntity attacker, EnemyEntity defender, Damage damage);

    /// <summary>
    /// Overload for an enemy attacking, where the defending side is given as the RoundInfo rather
    /// than as an entity.
    /// </summary>
    float DamageFactor(EnemyEntity attacker, RoundInfo defender, Damage damage);

    int DamageBonus(EnemyEntity attacker, RoundInfo defender, Damage damage);


    float HealFactor(GeneralEntity healer, Damage damage);

    int HealBonus(GeneralEntity healer, Damage damage);


    float HPFactor(General generalAffected);

    GeneralEntity[] Affects(GeneralEntity[] generals);   // 可返回空值

    // 可否設爲Auto
    bool Avaliable();

    // Battle執行module呼叫，不可中斷，須callback
    void Cast(RoundInfo info, SkillCallback scb);

    void RoundPassed();

    //返回內容完全複製過的技能entity
    SkillEntity Clone();
}

public interface SkillCallback
{
    void SkillDirectDamage(Damage[] damage);

    void SkillDamageOverTime(Damage damage, bool isEnemy);

    void SkillEnableFreeMove();

    void SkillRefreshBoard();

    void SkillRecover(Damage damage);

    void SkillDelay(int round);

    void SkillNotAvaliable();

    void SkillTransformJewel(int fromcolor, int tocolor);
}

public interface PassiveComplete
{
    void OnComplete();
}
