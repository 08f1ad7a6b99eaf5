/// <summary>
/// A placeholder skill whose Cast does nothing; it reports the AttackBonusElement type and keeps
/// every other base behaviour.
/// </summary>
public class EmptySkill : NormalSkillAdapter
{
    public EmptySkill()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.AttackBonusElement;
        }
    }

    // Returns a new instance of myself.
    public override SkillEntity Clone()
    {
        return new EmptySkill();
    }

    public override void Cast(RoundInfo info, SkillCallback scb)
    {
        // Do nothing.
    }
}
