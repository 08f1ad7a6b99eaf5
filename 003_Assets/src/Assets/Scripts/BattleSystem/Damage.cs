/// <summary>
/// ダメージ構造体
/// </summary>
public class Damage
{
	/// <summary>
	/// Attacker index in its side's array; target indexes EnemyEntities.
	/// </summary>
	public int source;
	public int target;
	public bool all;
	/// <summary>
	/// ダメージ属性
	/// </summary>
	public Element element; 
	public float elementBoost;
	/// <summary>
	/// ダメージ量
	/// </summary>
	public int damage; 
	/// <summary>
	/// ダメージにより死亡する流
	/// </summary>
	public bool causeDeath;

	/// <summary>
	/// ダメージ原因は技能(nullの場合戦闘)
	/// </summary>
	public SkillEntity skill;
}
