/*
 * Wraps an EnemyEntity for one character: setting General builds a new entity from the current
 * idx, ReceiveDamage subtracts from its health, and IsDead reports health at or below zero.
 */
using UnityEngine;

public class CharacterLogic : MonoBehaviour
{
    public EnemyEntity shadowEntity;
    public General General
    {
        get { return shadowEntity.general; }
        set { 
            shadowEntity = new EnemyEntity(idx, value); 
        }
    }

    public int idx;

    public Damage[] damages;
    public GameEnemyDropInfo drop;

    public bool IsDead
    {
        get
        {
            return shadowEntity.health <= 0;
        }
    }

    public void ReceiveDamage(Damage damage)
    {
        shadowEntity.health -= damage.damage;
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
