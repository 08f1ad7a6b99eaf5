/*
 * Holds the table data for one character, player or monster. The accessor properties choose
 * between the monster fields and the player "_Mine" fields based on the Monster flag, giving
 * battle code one interface for both.
 */
using System.Collections.Generic;
using UnityEngine;

public class General
{
    /// <summary>
    /// No shown code reads this field.
    /// </summary>
    public int skillCD;

	public int ID;
	public string Character_Name;
	public Element Main_Elements;
	public Element Second_Elements;
	public int Rank;
	public int Quality;
	public int Character_type;
	public int Weapon_type;
	public int Body_type;
	public int Max_LV;
	public int Health_Point_min;
	public int Attack_Value_min;
	public int Heal_point_min;
	public int Health_Point_max;
	public int Attack_Value_max;
	public int Heal_point_max;
	public int Lead_Value;
	public int Attack_Range;
	public int HeadID;
	public string Model_ID;
	public int Motion_ID;
	public string Equip_ID;
	public int Passive_skills_ID;
	public int ActiveSkill_ID;
	public int Exp_Type;
	public int Feed_Type;
	public int Money;
    public List<GameObject> SFXlist;
    
	public bool Monster; 		 //is Monster
	public int Strong;           //強力
	public int Health_Point;     //血量 HP
	public int Attack_Value;     //攻擊力 Attack
	public int Defence_Value;    //防禦力 Defence
	public int Count_Down;       //回合數
	public int Skill_ID_1;       //技能1ID
	public int Skill_rate_1;     //技能1發動機率
	public int Skill_start_1;    //技能1開始
	public int Skill_ID_2;       //技能2ID
	public int Skill_rate_2;     //技能2發動機率
	public int Skill_start_2;    //技能2開始
	public int EXP;      //經驗值


    public string SFXname; // 發動特效

    public int level;
    /// <summary>
    /// Defaults used when the data leaves them unset. skill1CoolDown and skill2CoolDown return
    /// Skill1_Count_Down and Skill2_Count_Down, while EnemyEntity seeds its initial skill counters
    /// from MonsterskillCD1 and MonsterskillCD2.
    /// </summary>
    public int Skill1_Count_Down = 4;  //敵人的
    public int Skill2_Count_Down = 4;
    public int MonsterskillCD2 = 3;
    public int MonsterskillCD1 = 2;

    public int attack_Mine;  //我們的
    public bool SkillLocked; //for role
    public int SkillLockedRound;//for role
    public int recover_Mine;  //我們的
    public int health_Mine;   //目前的
    
		//interfance function
	public int attack
	{
		get 
		{
			// Monsters use the table attack value, and player generals use attack_Mine.
			if(Monster)
			{
				return Attack_Value;
			}
			else
			{
				return attack_Mine;
			}
		}
	}

	public int skill1CoolDown
	{
		get
		{
			return Skill1_Count_Down;
		}
	}

	public int skill2CoolDown
	{
		get
		{
			return Skill2_Count_Down;
		}
	}

	public int attackCoolDown
	{
		get
		{
			return Count_Down;
		}
	}

	public int defence
	{
		get
		{
			return Defence_Value;
		}
	}

	public int recover
	{
		get
		{
			// Returns recover_Mine for monsters as well, since no Monster branch exists here.
			return recover_Mine;
		}
	}

	public int health
	{
		get
		{
			if(Monster)
			{
				return Health_Point;
			}
			else
			{
				return health_Mine;
			}
		}
	}

	public string modelID
	{
		get
		{
			return Model_ID;
		}
	}

	public int animationID
	{
		get 
		{
			return Motion_ID;
		}
	}

	public string weaponID
	{
		get
		{
			return Equip_ID;
		}
	}

	public int modelSize
	{
		get
		{
			// Body type 100 maps to 0, 200 maps to 1, and any other value, including unset 0, maps
			// to 2.
			return (Body_type == 100 ? 0 : (Body_type == 200 ? 1 : 2));
		}
	}

	public Element main
	{
		get
		{
			return Main_Elements;
		}
	}

	public bool rangeAttack
	{
		get
		{
			// Weapon types 1 and 3 count as ranged; every other value is melee.
			return Weapon_type == 1 || Weapon_type == 3;
		}
	}
}
