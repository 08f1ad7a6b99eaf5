using UnityEngine;

/// <summary>
/// Carries one enemy's drop result. Rank and coin count start at -1, and the type starts at
/// Nothing.
/// </summary>
public class GameEnemyDropInfo
{
    public EnemyDrop type = EnemyDrop.Nothing;

    public int rank = -1;

    public int coinNum = -1;
}
