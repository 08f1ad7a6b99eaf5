using System;

public class SkillInfo
{

	/// <summary>
	/// 技能效果.
	/// </summary>
	public class Function
	{
		/// <summary>
		/// 效果種類. 
		/// </summary>
		public enum Type
		{
			//標準
			DirectDamage = 1, 
			/// <summary>
			/// Active ids run 1 to 8 and boss ids 9 to 12.
			/// </summary>
			TransformJewel, RefreshJewelBoard, Recover,
			Delay, EffectApply, SpecialFunction, the8th,

			//boss
			BossTransformJewel = 9,BossDamage,BossRecover,BossBlockSkill,

			//被動屬性
			PassiveBit = 0x001000,
			/// <summary>
			/// Passive ids are PassiveBit plus n, e.g. HPBonus is 0x1004. Data stores n only;
			/// SetupSkill adds the bit, so passive id 1 maps to AttackBonusElement.
			/// </summary>
			AttackBonusElement = PassiveBit + 1, 
			AttackBonusType, DamageTakenIncrease, 
			HPBonus, RegenerationBonus, 
			FreeMove, HpOverTime, JewelBoard,
		}

		/// <summary>
		/// 效果ID. 
		/// </summary>
		public int id;
		/// <summary>
		/// 效果參數.
		/// </summary>
		public int[] parameter;
	}

	/// <summary>
	/// 技能ID. 
	/// </summary>
	public int id;
	/// <summary>
	/// 技能名稱ID.
	/// </summary>
	public int nameID;
	/// <summary>
	/// 技能說明ID. 
	/// </summary>
	public int tipID;
	/// <summary>
	/// 延遲時間. 
	/// </summary>
	public int CDRound;
	/// <summary>
	/// 最小延遲時間. 
	/// </summary>
	public int minCD;
	/// <summary>
	/// 對象. 
	/// </summary>
	public int target;
	/// <summary>
	/// 分類. 
	/// </summary>
	public int skillType; // 2 for Passive
	/// <summary>
	/// 發動條件. 
	/// </summary>
	public int contactCondition;
	/// <summary>
	/// 發動機率. 
	/// </summary>
	public int contactProbability;
	/// <summary>
	/// 持續回合數. 
	/// </summary>
	public int effectRound;
	/// <summary>
	/// 被遮蔭效果(怒を抑える). 
	/// </summary>
	public int cover;
	/// <summary>
	/// 被動技能ID(聚斂之力). 
	/// </summary>
	public int contactSkillID;
	/// <summary>
	/// 被動技能對象. 
	/// </summary>
	public int contactSkillTarget;
	/// <summary>
	/// 效果列表. 
	/// </summary>
	public Function[] functions;

    /// <summary>
    /// EffectOverTime sets these on leader and assist passive skills before casting them.
    /// </summary>
    public bool CastFromLeader;
    public bool CastFromFriend;

	/// <summary>
	/// Only skillType 2 counts as passive.
	/// </summary>
	public bool Passive {
		get {
			return skillType == 2;
		}
	}

	public string actionSet; // 2D mode

	public string camera_ActionSet;//camera action
	public string EffectIconName;

}
