/*
 * Represents an enemy during battle. Health is mutable and never goes below zero, and the cooldown
 * counters are seeded from the general's data when the enemy is built. BattleSystem then
 * decrements and resets those counters.
 */
using UnityEngine;

public class EnemyEntity : GeneralEntity
{
	private int _health;
	public EnemyEntity(int id, General g) : base(id, g)
	{  
        health = general.health;
		attackCoolDown = general.attackCoolDown;
        skill1CoolDown = general.MonsterskillCD1;
        skill2CoolDown = general.MonsterskillCD2;
	}

	public int health {
		get {
			return _health;
		}
		set {
			if (value < 0) {
				_health = 0;
			}
			else {
				_health = value;
			}
		}
	}

	public int attackCoolDown;
    public int skill1CoolDown;
    public int skill2CoolDown;

    public int BossSkill;
    
}
