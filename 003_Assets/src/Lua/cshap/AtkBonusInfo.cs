/*
 * Parses one attack bonus entry from a string row into an integer amount, a float multiplier and
 * an integer type.
 */
using System;

public class AtkBonusInfo
{
    public int amount;
    //-- 攻击力倍率
    public float atkMagnification;
    //-- 攻击属性类型
    public int atkType;

	public AtkBonusInfo()
	{

	}

	public void Serialize(string [] row)
	{
		// Pre-increments give columns zero, one and two; a shorter row throws.
		int nIndex = -1;
		amount = System.Convert.ToInt32(row[++nIndex]);
		// Invariant culture reads "1.5" as 1.5 on any locale.
		atkMagnification = (float)System.Convert.ToDouble(row[++nIndex], System.Globalization.CultureInfo.InvariantCulture);
		atkType = System.Convert.ToInt32(row[++nIndex]);
	}

}
