/*
 * Holds a level group's table row (name, type, reward, limit, condition, reset) plus its list of
 * LevelInfo entries, and sorts by ID.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public sealed class LevelGroupInfo : GameTableRow, IComparable<LevelGroupInfo>
    {
        public Int32 m_ID;
        public Int32 m_NameStringID;
        public eLevelType m_CustomType;
        public eReward m_RewardType;
        public UInt32 m_RewardAmount;
        public eLevelGroupLimit m_LimitType;
        public Int32 m_ConditionValue;
        public Int32 m_ResetType;
        public List<LevelInfo> m_Levels;
        public static Int32 MAX_LEVEL_NUM = 20;

        public void Serialize(string[] row)
        {
            // Reads columns 0-7 in field order. Enum fields are cast straight from the integers,
            // so any value is accepted.
            int i = -1;
            m_ID = ToInt32(row, ++i, 0);
            m_NameStringID = ToInt32(row, ++i, 0);
            m_CustomType = (eLevelType)ToInt32(row, ++i, 0);
            m_RewardType = (eReward)ToInt32(row, ++i, 0);
            m_RewardAmount = ToUInt32(row, ++i, (UInt32)0);
            m_LimitType = (eLevelGroupLimit)ToInt32(row, ++i, 0);
            m_ConditionValue = ToInt32(row, ++i, 0);
            m_ResetType = ToInt32(row, ++i, 0);
            return;
        }

        public LevelGroupInfo()
        {
            // Serialize never fills m_Levels; it starts empty for other code to add to.
            m_Levels = new List<LevelInfo>();
        }

        public int CompareTo(LevelGroupInfo other)
        {
            // The subtraction sorts ascending by ID. Comparing 3 with 7 gives -4, so group 3 sorts
            // first.
            return this.m_ID - other.m_ID;
        }
    }
}
