/// <summary>
/// Base for card skills: every modifier hook has a neutral default, so subclasses override only
/// what they change.
/// </summary>
public abstract class NormalSkillAdapter : SkillEntity
{
    protected int round;
    protected SkillInfo info;
    protected SkillInfo.Function coreFunction;
    protected GeneralEntity general;

    public abstract SkillInfo.Function.Type SkillType { get; }
    public abstract SkillEntity Clone();

    protected NormalSkillAdapter()
    {
    }

    public virtual SkillInfo Info
    {
        get
        {
            return info;
        }
        set
        {
            info = value;
            // Passive skills search with the 0x1000 bit cleared; type 0x1003 searches for 0x0003.
            int searchType = info.Passive ? (int)SkillType & ~0x1000 : (int)SkillType;
            // If several functions match, the last wins; if none match, coreFunction keeps its
            // previous value, null on a fresh instance.
            foreach (SkillInfo.Function f in info.functions)
            {
                if (f.id == searchType)
                {
                    coreFunction = f;
                }
            }

            // round is reset from effectRound each time Info is assigned.
            round = info.effectRound;
        }
    }

    public virtual SkillInfo.Function Function
    {
        get
        {
            return coreFunction;
        }
    }

    public virtual GeneralEntity General
    {
        set
        {
            general = value;
        }
    }

    // This function will affect how much damage done by attacker.
    // It will normally returns a value between 0 and 1.
    // Only 0 is not prefered for it is an absolute dominance.
    public virtual float DamageFactor(GeneralEntity attacker, EnemyEntity defender, Damage damage)
    {
        return 1;
    }
    
    // This function returns the bonus value of damage skill.
    // It will normally returns a positive integer.
    // Note that the bonus is based on the calculated value of DamageFactor.
    public virtual int DamageBonus(GeneralEntity attacker, EnemyEntity defender, Damage damage)
    {
        return 0;
    }
    
    // This function will affect how much damage done by attacker.
    // It will normally returns a value between 0 and 1.
    // Only 0 is not prefered for it is an absolute dominance.
    public virtual float DamageFactor(EnemyEntity attacker, RoundInfo defender, Damage damage)
    {
        return 1;
    }
    
    // This function returns the bonus value of damage skill.
    // It will normally returns a positive integer.
    // Note that the bonus is based on the calculated value of DamageFactor.
    public virtual int DamageBonus(EnemyEntity attacker, RoundInfo defender, Damage damage)
    {
        return 0;
    }

    // This function affects how much recover will a heal skill give.
    // It will normally returns a positive float.
    // Note that the factor is based on the increase ratio of the attacker.
    public virtual float HealFactor(GeneralEntity healer, Damage damage)
    {
        return 1;
    }

    // This function returns the bonus value of heal skill. (HP)
    // It will normally returns a positive float.
    // Note that the bonus is based on the calculated value of HealFactor.
    public virtual int HealBonus(GeneralEntity healer, Damage damage)
    {
        return 0;
    }

    // This function returns the bonus HP.
    // It will normally returns a positive float.
    // Note that the high value of HPBonus equals to the high HP.
    public virtual float HPFactor(General generalAffected)
    {
        return 1;
    }

    /// <summary>
    /// Null by default; targeting subclasses return the given array itself.
    /// </summary>
    public virtual GeneralEntity[] Affects(GeneralEntity[] generals)
    {
        return null;
    }

    /// <summary>
    /// A negative effectRound never reaches zero through RoundPassed, so such a skill stays
    /// available.
    /// </summary>
    public virtual bool Avaliable()
    {
        return round != 0;
    }

    public virtual void Cast(RoundInfo info, SkillCallback scb)
    {
    }

    /// <summary>
    /// Counts down by one; reaching zero makes the base Avaliable return false.
    /// </summary>
    public virtual void RoundPassed()
    {
        --round;
    }
}
