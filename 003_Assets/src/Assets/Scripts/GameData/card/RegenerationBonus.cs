/// <summary>
/// A heal modifier that applies only to its own caster: HealFactor returns parameter[0] as a
/// fraction (120 gives 1.2) when the healer is this skill's general, and 0 for any other healer.
/// </summary>
public class RegenerationBonus : NormalSkillAdapter
{
    public RegenerationBonus()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.RegenerationBonus;
        }
    }

    // Returns a new instance of myself.
    public override SkillEntity Clone()
    {
        return new RegenerationBonus();
    }

    public override float HealFactor(GeneralEntity attacker, Damage damage)
    {
        if (general == attacker) return coreFunction.parameter[0] / 100.0f;
        return 0;
    }
}
