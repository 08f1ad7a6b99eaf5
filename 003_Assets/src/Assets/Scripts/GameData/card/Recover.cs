// Summary: This skill is a simple heal.
// Always avaliable.
public class Recover : NormalSkillAdapter
{
    public Recover()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.Recover;
        }
    }

    // Returns a new instance of myself.
    public override SkillEntity Clone()
    {
        return new Recover();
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
        // The heal is parameter[0] plus parameter[1] percent of the caster's recover stat. For
        // example, 50 + 80*300/100 gives 290.
        int ac = Function.parameter[0] + Function.parameter[1] * general.general.recover / 100;
        int maxHealth = info.MaxHealth;
        // The heal is clipped at info.MaxHealth. With current 800, max 1000 and ac 290, ac becomes
        // 200 and health becomes 1000, so the reported value is what was really restored.
        if (info.currentHealth + ac > maxHealth)
        {
            ac = maxHealth - info.currentHealth;
            info.currentHealth = maxHealth;
        }
        else
        {
            info.currentHealth += ac;
        }

        Damage damage = new Damage();
        // Unlike HpOverTime, this amount is reported as positive, through SkillRecover.
        damage.damage = ac;
        damage.source = general.idInTeam;
        damage.skill = this;
        scb.SkillRecover(damage);
    }
}
