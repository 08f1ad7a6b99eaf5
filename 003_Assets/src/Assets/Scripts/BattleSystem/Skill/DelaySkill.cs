using UnityEngine;

public class Delay : NormalSkillAdapter
{
	
	public override SkillInfo.Function.Type SkillType
	{
		get
		{
			return SkillInfo.Function.Type.Delay;
		}
	}
	
	public override SkillEntity Clone ()
	{
		return new Delay ();
	}
	
	/// <summary>
	/// Always available, so as a first active function it never blocks CastActiveSkill.
	/// </summary>
	public override bool Avaliable ()
	{
		return true;
	}
	
	public override GeneralEntity [] Affects(GeneralEntity [] generals)
	{
		return generals;
	}
	
	public override void Cast(RoundInfo info, SkillCallback scb)
	{
		//Call do nothing method in CalbackDelegate to do animation
		scb.SkillDelay(Function.parameter[0]);
		//Hack here to make use of Boss skill dataflow
		Damage[] damages = new Damage[1];
		// Carries only caster index and this skill; the amount stays 0.
		damages[0] = new Damage();
        damages[0].source = general.idInTeam;
		damages[0].skill = this;
		scb.SkillDirectDamage(damages);
	}
}
