/*
 * Activity kinds: None is 0, seven kinds take 1 to 7, and Num is 8.
 */
namespace Game
{
    public enum eActivityType
    {
        None,
        StaminaCost,
        GeneralDrop,
        MaterialDrop,
        SilverChestDrop,
        LevelGroup,
        EnemyGroup,
        Gacha,
        Num
    }
}
