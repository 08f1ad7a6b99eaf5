/// <summary>
/// A skill that hits every enemy entity in the round. Cast builds one Damage per enemy from the
/// skill parameters and the caster's attack, scales it by a defence factor and the element relation
/// table, subtracts it from that enemy's health, and passes the whole list to the callback. It is
/// always available, and Affects returns the array it is given.
/// </summary>
public class DirectDamage : NormalSkillAdapter
{
    public DirectDamage()
    {
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.DirectDamage;
        }
    }

    // Returns a new instance of myself.
    public override SkillEntity Clone()
    {
        return new DirectDamage();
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
        System.Collections.Generic.List<Damage> l = new System.Collections.Generic.List<Damage>();
        // The cast needs info.enemyEntities to be an EnemyEntity array at runtime, because Affects
        // hands back that same array.
        EnemyEntity[] enemies = (EnemyEntity[]) Affects(info.enemyEntities);
        float[,] table = (float[,]) CrossSceneDataModel.Instance.objectTable["ElementRelationTable"];
        for (int i = 0; i < enemies.Length; ++i)
        {
            EnemyEntity e = enemies[i];
            Damage damage = new Damage();
            damage.source = general.idInTeam;
            damage.target = i;
            damage.element = (Element) Function.parameter[0];
            damage.skill = this;
            // Base damage is parameter[1] percent of attack plus parameter[2], in integer math:
            // attack 250, parameter[1] 120 and parameter[2] 30 give 250*120/100+30 = 330.
            damage.damage = Function.parameter[1] * general.general.attack / 100 + Function.parameter[2];
            float defFactor = BattleCalculator.DefFactor(general, e, damage);
            damage.damage =  (int) (damage.damage * defFactor);
            // The boost is read at the skill element's row and the enemy's main element column,
            // and it is applied after the defence factor.
            damage.elementBoost =  table[(int) damage.element, (int) e.general.main];
            damage.damage = (int) (damage.damage * damage.elementBoost);
            if (damage.damage < 0) damage.damage = 0;
            e.health -= damage.damage;
            if (e.health == 0) damage.causeDeath = true;
            l.Add(damage);
        }
        scb.SkillDirectDamage(l.ToArray());
    }
}
