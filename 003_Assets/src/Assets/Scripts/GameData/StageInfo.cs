/// <summary>
/// Holds one stage's setup: enemyGenerals has one array per level, so TotalLevel is its length, and
/// MainGeneral indexes mineGenerals with mainGeneral.
/// </summary>
public class StageInfo
{
    public int stageID;
    public General[][] enemyGenerals;
    public General[] mineGenerals;
    public int mainGeneral;
    public int friendGeneral;
    public int comboType;

    public int TotalLevel
    {
        get
        {
            return enemyGenerals.Length;
        }
    }

    public General MainGeneral
    {
        get
        {
            return mineGenerals[mainGeneral];
        }
    }
}
