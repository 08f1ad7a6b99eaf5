/// <summary>
/// A passive modifier: HPFactor turns parameter[0] from a percent into a multiplier, so 150 gives
/// 1.5, and it treats 0 as no change (1).
/// </summary>
public class HPBonus : NormalSkillAdapter
{
    public HPBonus()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.HPBonus;
        }
    }

    // Returns a new instance of myself.
    public override SkillEntity Clone()
    {
        return new HPBonus();
    }

    public override float HPFactor(General generalAffected)
    {
        if (coreFunction.parameter[0] != 0)
        {
            return coreFunction.parameter[0] / 100.0f;
        }
        return 1;
    }
}
