/// <summary>
/// A skill that asks the callback to transform jewels using parameter[0] and parameter[1], then
/// sends one damage record holding only the caster's team index and this skill, so the cast is
/// reported through the direct damage path.
/// </summary>
public class TransformJewel : NormalSkillAdapter
{
    public TransformJewel()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.TransformJewel;
        }
    }

    public override SkillEntity Clone()
    {
        return new TransformJewel();
    }

    public override bool Avaliable()
    {
        return true;
    }

    public override GeneralEntity[] Affects(GeneralEntity[] generals)
    {
        return generals;
    }

    public override void Cast(RoundInfo info, SkillCallback scb)
    {
        scb.SkillTransformJewel(Function.parameter[0], Function.parameter[1]);
        Damage[] damageData = new []{new Damage()};
        damageData[0].source = general.idInTeam;
        damageData[0].skill = this;
        scb.SkillDirectDamage(damageData);
    }
}
