/*
 * Holds a round's table row: its random and fixed enemy groups and its enemy count. The EnemyInfo
 * lists for those groups are filled by other code. Round IDs are levelID * 100 + n.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public sealed class RoundInfo : GameTableRow
    {
        public Int32 m_ID;
        public Int32 m_RandomEnemyGroupID;
        public Int32 m_FixedEnemyGroupID;
        public UInt32 m_EnemyNum;
        public List<EnemyInfo> m_RandomEnemyGroup;
        public List<EnemyInfo> m_FixedEnemyGroup;

        /// <summary>
        /// For example, round 200503 gives level 2005.
        /// </summary>
        public Int32 LevelID { get { return m_ID / MAX_ID; } }
        /// <summary>
        /// Divides by both factors: 200503 / 100 / 1000 = 2.
        /// </summary>
        public Int32 LevelGroupID { get { return m_ID / MAX_ID / LevelInfo.MAX_ID; } }

        public static Int32 MAX_ID = 100;

        public static Int32 MakeID(Int32 levelID, Int32 roundN)
        {
            // For example, MakeID(2005, 3) = 200503.
            return levelID * MAX_ID + roundN;
        }

        public void Serialize(string[] row)
        {
            // Columns 0-3 are ID, random group, fixed group and enemy count.
            int i = -1;
            m_ID = ToInt32(row, ++i, 0);
            m_RandomEnemyGroupID = ToInt32(row, ++i, 0);
            m_FixedEnemyGroupID = ToInt32(row, ++i, 0);
            m_EnemyNum = ToUInt32(row, ++i, (UInt32)0);
            return;
        }

        public RoundInfo()
        {
            m_RandomEnemyGroup = new List<EnemyInfo>();
            m_FixedEnemyGroup = new List<EnemyInfo>();
        }
    };
}
