public class RoundInfo
{
	public int round;
	public int bout;
	/// <summary>
	/// 現在HP
	/// </summary>
	public int currentHealth;
	/// <summary>
	/// 一時的なHPの増加減値
	/// </summary>
	public int currentMaxHealth;
	/// <summary>
	/// 隊長
	/// </summary>
	public int mainGeneral;
	/// <summary>
	/// 援軍
	/// </summary>
	public int friendGeneral; // stageInfo.friendGeneral
	/// <summary>
	/// 支援
	/// </summary>
	public GeneralEntity [] myGeneralEntities;
	/// <summary>
	/// 先釣り敵
	/// </summary>
	public int focusedEnemy;

	public EnemyEntity [] enemyEntities;
	/// <summary>
	/// MAXHP 計算
	/// </summary>
	public int MaxHealth
	{
		get
		{
			int maxHealth = 0;
			float healthFactor = 1.0f;
			SkillEntity activeSkill = null;
			if(myGeneralEntities[mainGeneral].passiveSkills.Count > 0)
			{
				 activeSkill = myGeneralEntities[mainGeneral].passiveSkills[0];
			}

			// Each member's HP is scaled by the product of its own passive HPFactors, truncated,
			// then summed; recomputed on every read.
			foreach (GeneralEntity entity in myGeneralEntities) {
				foreach(var ske in entity.passiveSkills)
				{
					healthFactor = ske.HPFactor(entity.general) * healthFactor;
				}
				maxHealth += (int)(entity.general.health * healthFactor);
				// Reset so one member's factors do not carry into the next.
				healthFactor = 1;
			}

			return maxHealth;
		}
	}
}
