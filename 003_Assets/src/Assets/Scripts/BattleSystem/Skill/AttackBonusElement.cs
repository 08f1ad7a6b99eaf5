/*
 * Passive skill that strengthens its owner's own attacks. It applies when the damage element
 * equals parameter 0 or parameter 0 is AllElement. Damage is then multiplied by parameter 1 as a
 * percentage and parameter 2 is added, so 300 and 50 turn 100 into 350.
 */
using System;

/// <summary>
/// 属性攻撃３倍.
/// </summary>
public class AttackBonusElement : NormalSkillAdapter
{
	public override SkillInfo.Function.Type SkillType {
		get {
			return SkillInfo.Function.Type.AttackBonusElement;
		}
	}

	public override float DamageFactor (GeneralEntity attacker, EnemyEntity defender, Damage damage)
	{
		if (general == attacker) {
			if (coreFunction.parameter[0] == (int)damage.element ||
			    coreFunction.parameter[0] == (int)Element.AllElement) {
				// p[0]=属性, p[1]=倍率(%), p[2]=固有ダメージ
				return coreFunction.parameter[1] / 100.0f;
			}
		}
		return 1;
	}

	public override int DamageBonus (GeneralEntity attacker, EnemyEntity defender, Damage damage)
	{
		if (general == attacker) {
			if (coreFunction.parameter[0] == (int)damage.element ||
			    coreFunction.parameter[0] == (int)Element.AllElement) {
				return coreFunction.parameter[2];
			}
		}
		return 0;
	}

	public override float DamageFactor (EnemyEntity attacker, RoundInfo defender, Damage damage)
	{
		// The enemy-side overloads reuse the player-side logic with the enemy as both attacker and
		// defender, which works because EnemyEntity derives from GeneralEntity; the owner still
		// has to be the attacker.
		return DamageFactor(attacker, attacker, damage);
	}
	
	public override int DamageBonus (EnemyEntity attacker, RoundInfo defender, Damage damage)
	{
		return DamageBonus(attacker, attacker, damage);
	}

	public override SkillEntity Clone ()
	{
		return new AttackBonusElement ();
	}
}
