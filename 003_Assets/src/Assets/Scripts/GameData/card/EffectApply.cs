/// <summary>
/// A skill that, for target codes 21 and 22, asks the battle system to set up the linked skill
/// (found in skillTable by contactSkillID) on the first enemy entity. It then always reports one
/// empty damage record carrying the caster's team index. The battle system and both tables are the
/// same references in every clone.
/// </summary>
public class EffectApply : NormalSkillAdapter
{
    private BattleSystem battleSystem;
    private System.Collections.Generic.Dictionary<int, SkillInfo> skillTable;
    private System.Collections.Generic.Dictionary<SkillInfo.Function.Type, SkillEntity> skillPrototype;
    
    public EffectApply(BattleSystem bs, System.Collections.Generic.Dictionary<int, SkillInfo> sTable, System.Collections.Generic.Dictionary<SkillInfo.Function.Type, SkillEntity> sPrototype)
    {
        this.battleSystem = bs;
        this.skillTable = sTable;
        this.skillPrototype = sPrototype;
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.EffectApply;
        }
    }

    public override SkillEntity Clone()
    {
        return new EffectApply(this.battleSystem, this.skillTable, this.skillPrototype);
    }

    public override bool Avaliable()
    {
        return true;
    }

    public override void Cast(RoundInfo info, SkillCallback scb)
    {
        // this.info is the skill's own SkillInfo, while the parameter info is the round state.
        if (this.info.target == 21 || this.info.target == 22)
        {
            // The linked skill id must be a key in skillTable, or the dictionary lookup throws.
            this.battleSystem.SetupSkill(info.enemyEntities[0], this.skillTable[this.info.contactSkillID], false);
        }

        Damage[] damageData = new []{new Damage()};
        damageData[0].source = general.idInTeam;
        scb.SkillDirectDamage(damageData);
    }
}
