/*
 * Pairs a general's data with its team slot and its per-battle skill lists.
 */
using System.Collections.Generic;

public class GeneralEntity 
{
	public int idInTeam;
	public General general;
	public List<SkillEntity> activeSkills;
	public List<SkillEntity> passiveSkills;
	public GeneralEntity(int id, General g)
	{
		idInTeam = id;
		general = g;
	}
}
