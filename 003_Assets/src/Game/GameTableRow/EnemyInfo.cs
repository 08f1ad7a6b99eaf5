/*
 * Holds one enemy-table row: group, enemy ID, appearance probability and first countdown, plus a
 * drop list built from later columns of the same row. Serialize reads ten columns and appends to
 * m_DropList without clearing it, so a second call duplicates the drops.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public sealed class EnemyInfo : GameTableRow
    {
        public Int32 m_GroupID;
        public Int32 m_EnemyID;
        public Int32 m_AppearingProbability;
        public Int32 m_FirstCountDown;
        public List<IDropSetting> m_DropList;
        public MonsterInfo m_MonsterInfo;

        public static Int32 MAX_ID = 100;

        public void Serialize(string[] row)
        {
            int i = -1;
            m_GroupID = ToInt32(row, ++i, 0);
            m_EnemyID = ToInt32(row, ++i, 0);
            m_AppearingProbability = ToInt32(row, ++i, 0);
            m_FirstCountDown = ToInt32(row, ++i, 0);
            // Columns 4-5 and 6-7 are two (drop group ID, chance) pairs. A pair is kept only when
            // its ID is positive, so IDs 0 and 12 give one CardGroupDropSetting with ID 12.
            for (int j = 0; j < 2; ++j)
            {
                Int32 dropID = ToInt32(row, ++i, 0);
                Int32 dropProbability = ToInt32(row, ++i, 0);
                if (0 < dropID)
                {
                    CardGroupDropSetting d = new CardGroupDropSetting();
                    d.m_ID = dropID;
                    d.m_DropChance = dropProbability;
                    m_DropList.Add(d);
                }
            }

            // Columns 8-9 are the coin amount and its chance. A positive amount adds one
            // SilverChestDropSetting, so the list holds at most three entries, with card groups
            // first.
            Int32 dropCoin = ToInt32(row, ++i, 0);
            Int32 dropCoinProbability = ToInt32(row, ++i, 0);
            if (0 < dropCoin)
            {
                SilverChestDropSetting s = new SilverChestDropSetting();
                s.m_Coin = dropCoin;
                s.m_DropChance = dropCoinProbability;
                m_DropList.Add(s);
            }
        }
        public EnemyInfo()
        {
            // m_DropList must exist before Serialize adds to it.
            m_DropList = new List<IDropSetting>();
            m_MonsterInfo = new MonsterInfo();
        }
    }
}
