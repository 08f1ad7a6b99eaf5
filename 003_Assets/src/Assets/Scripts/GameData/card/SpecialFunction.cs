/// <summary>
/// A skill that passes a linked skill, found in skillTable by contactSkillID, to entities chosen by
/// the skill's target code, then reports one damage record holding only the caster and this skill
/// so the cast is registered. When contactSkillID is 0, nothing is set up and the callback is not
/// called. The battle system and both tables are shared references in every clone.
/// </summary>
public class SpecialFunction : NormalSkillAdapter
{
    private BattleSystem battleSystem;
    private System.Collections.Generic.Dictionary<int, SkillInfo> skillTable;
    private System.Collections.Generic.Dictionary<SkillInfo.Function.Type, SkillEntity> skillPrototype;
    
    public SpecialFunction(BattleSystem bs, System.Collections.Generic.Dictionary<int, SkillInfo> sTable, System.Collections.Generic.Dictionary<SkillInfo.Function.Type, SkillEntity> sPrototype)
    {
        this.battleSystem = bs;
        this.skillTable = sTable;
        this.skillPrototype = sPrototype;
    }

    public override SkillInfo.Function.Type SkillType
    {
        get
        {
            return SkillInfo.Function.Type.SpecialFunction;
        }
    }

    public override SkillEntity Clone()
    {
        return new SpecialFunction(this.battleSystem, this.skillTable, this.skillPrototype);
    }

    public override bool Avaliable()
    {
        return true;
    }

    public override void Cast(RoundInfo info, SkillCallback scb)
    {
        // this.info is the skill's SkillInfo; the parameter info is the round state that supplies
        // the entity arrays.
        if (this.info.contactSkillID != 0)
        {
            // Codes 21 and 22 set the linked skill up on the first enemy entity only.
            if (this.info.target == 21 || this.info.target == 22)
            {
                // The id must be a key in skillTable, or the dictionary lookup throws.
                this.battleSystem.SetupSkill(info.enemyEntities[0], this.skillTable[this.info.contactSkillID], false);
            }
            else
            {
                // Code 0 gives the linked skill to each of the player's generals.
                if (this.info.target == 0)
                {
                    for (int i = 0; i < info.myGeneralEntities.Length; ++i)
                    {
                        this.battleSystem.SetupSkill(info.myGeneralEntities[i], this.skillTable[this.info.contactSkillID], false);
                    }
                }
                else if (1 <= this.info.target && this.info.target <= 5)
                {
                    for (int i = 0; i < info.myGeneralEntities.Length; ++i)
                    {
                        if ((int) info.myGeneralEntities[i].general.Main_Elements == this.info.target)
                        {
                            this.battleSystem.SetupSkill(info.myGeneralEntities[i], this.skillTable[this.info.contactSkillID], false);
                        }
                    }
                }
            }

            Damage[] damageData = new []{new Damage()};
            damageData[0].source = general.idInTeam;
            damageData[0].skill = this;
            scb.SkillDirectDamage(damageData);
        }
    }
}
