/*
 * Skill that scales damage around its owner. On player attacks it applies when its owner is the
 * enemy being hit; on enemy attacks it applies whenever the attacking enemy is not its owner.
 * Parameter 0 selects the element, parameter 1 is a percentage factor (150 makes 100 into 150),
 * and parameter 2 is a flat bonus.
 */
using System;

/// <summary>
/// ダメージを受けるの時増加.
/// </summary>
public class DamageTakenIncrease : NormalSkillAdapter
{
	public override SkillInfo.Function.Type SkillType {
		get {
			return SkillInfo.Function.Type.DamageTakenIncrease;
		}
	}

	public override float DamageFactor (GeneralEntity attacker, EnemyEntity defender, Damage damage)
	{
		if (general == defender) {
			// The factor accepts AllElement, NonElement or a matching element, while the bonus
			// below accepts only NonElement or a match.
			if (coreFunction.parameter[0] == (int)Element.AllElement) {
				return coreFunction.parameter[1] / 100.0f;
			}
			if (coreFunction.parameter[0] == (int)Element.NonElement || 
			    coreFunction.parameter[0] == (int)damage.element) {
				return coreFunction.parameter[1] / 100.0f;
			}
		}
		return 1;
	}
	
	public override int DamageBonus (GeneralEntity attacker, EnemyEntity defender, Damage damage)
	{
		if (general == defender) {
			if (coreFunction.parameter[0] == (int)Element.NonElement || 
			    coreFunction.parameter[0] == (int)damage.element) {
				return coreFunction.parameter[2];
			}
		}
		return 0;
	}

	public override float DamageFactor (EnemyEntity attacker, RoundInfo defender, Damage damage)
	{
		// Against the team the test is on the attacker, and AllElement or a match applies, but
		// NonElement does not.
		if (general != attacker) {
			if (coreFunction.parameter[0] == (int)Element.AllElement || 
			    coreFunction.parameter[0] == (int)damage.element) {
				return coreFunction.parameter[1] / 100.0f;
			}
		}
		return 1;
	}
	
	public override int DamageBonus (EnemyEntity attacker, RoundInfo defender, Damage damage)
	{
		if (general != attacker) {
			if (coreFunction.parameter[0] == (int)Element.AllElement || 
			    coreFunction.parameter[0] == (int)damage.element) {
				return coreFunction.parameter[2];
			}
		}
		return 0;
	}

	public override SkillEntity Clone ()
	{
		return new DamageTakenIncrease();
	}
}
