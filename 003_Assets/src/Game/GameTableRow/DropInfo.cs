/*
 * Holds one row that links a round and an enemy to a drop type, as three plain integers with no
 * parsing or lookup.
 */
namespace Game
{
    public class DropInfo
    {
        public int RundID;
        public int EnemyID;
        public int DropType;
    }
}
