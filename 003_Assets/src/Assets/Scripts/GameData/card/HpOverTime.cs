/// <summary>
/// A heal-over-time skill for either side. Cast computes an amount from a stat picked by
/// parameter[0]. For an enemy entity it adds that amount straight to the entity's health; for the
/// player side it adds the amount to the round's shared current health, capped at currentMaxHealth.
/// Both branches report the amount negated through SkillDamageOverTime. The skill is always
/// available.
/// </summary>
public class HpOverTime : NormalSkillAdapter
{
    public int amount = 0;

    public HpOverTime()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.HpOverTime;
        }
    }

    public override SkillEntity Clone()
    {
        return new HpOverTime();
    }

    public override bool Avaliable()
    {
        return true;
    }

    public override void Cast(RoundInfo info, SkillCallback scb)
    {
        if (general is EnemyEntity)
        {
            int hp = 0;
            // parameter[0] picks the base: 1 attack, 2 health and 3 recover, each taken as
            // parameter[1] percent plus parameter[2], and 5 uses parameter[2] alone. Codes not
            // handled here leave hp at 0.
            switch (Function.parameter[0])
            {
                case 1:
                    // For example, attack 200, parameter[1] 50 and parameter[2] 10 give
                    // 200*50/100+10 = 110.
                    hp = general.general.attack * Function.parameter[1] / 100 + Function.parameter[2];
                    break;
                case 2:
                    hp = general.general.health * Function.parameter[1] / 100 + Function.parameter[2];
                    break;
                case 3:
                    hp = general.general.recover * Function.parameter[1] / 100 + Function.parameter[2];
                    break;
                case 4:
                    UnityEngine.Debug.LogError("This function haven't implemented yet");
                    break;
                case 5:
                    hp = Function.parameter[2]; 
                    break;
            }
        
            (general as EnemyEntity).health += hp;
        
            Damage damage = new Damage();
            // Healing is sent as negative damage, so the callback gets -hp; on this branch source
            // is -1 rather than a team index, and the flag is true.
            damage.damage = -hp;
            damage.source = -1;
            damage.skill = this;
            damage.elementBoost = 1;
            scb.SkillDamageOverTime(damage, true);
        }
        else
        {
            int hp = 0;
            switch (Function.parameter[0])
            {
                case 1:
                    hp = general.general.attack * Function.parameter[1] / 100 + Function.parameter[2];
                    break;
                case 2:
                    hp = general.general.health * Function.parameter[1] / 100 + Function.parameter[2];
                    break;
                case 3:
                    hp = general.general.recover * Function.parameter[1] / 100 + Function.parameter[2];
                    break;
                case 4:
                    UnityEngine.Debug.LogError("This function haven't implemented yet");
                    break;
                case 5:
                    hp = Function.parameter[2]; 
                    break;
            }
        
            int ac = hp;
            // This caps against currentMaxHealth, whereas Recover caps against MaxHealth.
            int maxHealth = info.currentMaxHealth;
            // Only the health actually restored is reported. With current 900, max 1000 and hp
            // 150, ac becomes 100 and health becomes 1000.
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
            damage.damage = -ac;
            // On the player branch, source is the caster's team index and the flag passed to the
            // callback is false.
            damage.source = general.idInTeam;
            damage.skill = this;
            damage.elementBoost = 1;
            scb.SkillDamageOverTime(damage, false);
        }
    }
}
