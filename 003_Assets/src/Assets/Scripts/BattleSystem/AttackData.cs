/// <summary>
/// 戰鬥計算の参照元データ
/// 戦闘終了後消去
/// </summary>
public class AttackData
{
	/// <summary>
	/// 連鎖数
	/// </summary>
	public int combo;
	/// <summary>
	/// ドラゴンを含む全体攻撃
	/// </summary>
	public bool[] attackAll = new bool[6];

	/// <summary>
	/// 属性玉の個数
	/// </summary>
	public	int[] additionalJewels = new int[6]; 
	/// <summary>
	/// 5In1
	/// </summary>
	public	int[] sets = new int[6]; 

	/// <summary>
	/// Indexed by team position, not by element like the arrays above.
	/// </summary>
	public int[] fiveCounts = new int[6]; // 以after FiveLink設定
}
