/// <summary>
/// A skill that is always available; its cast only asks the callback to refresh the jewel board,
/// with no damage record and no health change.
/// </summary>
public class JewelBoardFunction : NormalSkillAdapter
{
    public JewelBoardFunction()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.JewelBoard;
        }
    }

    // Returns a new instance of myself.
    public override SkillEntity Clone()
    {
        return new JewelBoardFunction();
    }

    public override bool Avaliable()
    {
        return true;
    }

    public override void Cast(RoundInfo info, SkillCallback scb)
    {
        scb.SkillRefreshBoard();
    }
}
