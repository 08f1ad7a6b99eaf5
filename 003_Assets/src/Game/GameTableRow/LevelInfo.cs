/*
 * Holds a level's table row: costs, revive rules, scene file, rank goals and rewards, plus its
 * rounds. Level IDs pack a group and a 1-based sequence number as group * 1000 + n, and the static
 * helpers convert between the two forms.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public sealed class LevelInfo : GameTableRow
    {
        public Int32 m_ID;
        public Int32 m_NameStringID;
        public Int32 m_TitleID;
        public Int32 m_TipID;
        public Int32 m_CustomType;
        public Int32 m_StaminaCost;
        public Int32 m_LimitType;
        public eGemRule m_GemRule;
        public bool m_ReviveEnabled;
        public Int32 m_RevivalGoldCost;
        public List<RoundInfo> m_Rounds;
        public Int32 m_RewardLowerBound;
        public Int32 m_RankRequired;
        public eReward m_RankRewardType;
        public UInt32 m_RankRewardAmount;
        public Int32 m_RankCombo;
        public Int32 m_RankGemCount;
        public Int32 m_RankExcellent;
        public Int32 m_RankRound;
        public Int32 m_ComboType;
        public string m_SceneFile = String.Empty;

        public static Int32 MAX_ID = 1000;

        public Int32 LevelGroupID { get { return ToLevelGroupID(m_ID); } }

        public static Int32 ToLevelGroupID(Int32 levelID)
        {
            // For example, 2005 / 1000 = 2. A sequence number of 1000 or more would spill into the
            // group part.
            return levelID / MAX_ID;
        }

        public static Int32 ToSquenceNO(Int32 levelID)
        {
            // For example, 2005 % 1000 = 5.
            return levelID % MAX_ID;
        }

        public static Int32 ToIndex(Int32 levelID)
        {
            // Turns the 1-based sequence into a 0-based list index, so 2005 gives 4.
            return ToSquenceNO(levelID) - 1;
        }

        public static Int32 MakeID(Int32 levelGroupID, Int32 n)
        {
            // MakeID(2, 5) = 2005, the inverse of the two helpers above.
            return levelGroupID * MAX_ID + n;
        }

        public RoundInfo FindRoundInfo(Int32 infoID)
        {
            // Returns null when no round has that ID.
            return m_Rounds.Find((RoundInfo i) => { return i.m_ID == infoID; });
        }

        public void Serialize(string[] row)
        {
            // Reads twenty columns. Columns 0-9 hold the IDs, type, costs, gem rule, revive flag
            // and revive cost. Column 10 holds the scene file as raw text. Columns 11-19 hold the
            // reward bound, rank requirement, rank reward type and amount, rank goals and combo
            // type.
            int i = -1;
            m_ID = ToInt32(row, ++i, 0);
            m_NameStringID = ToInt32(row, ++i, 0);
            m_TitleID = ToInt32(row, ++i, 0);
            m_TipID = ToInt32(row, ++i, 0);
            m_CustomType = ToInt32(row, ++i, 0);
            m_StaminaCost = ToInt32(row, ++i, 0);
            m_LimitType = ToInt32(row, ++i, 0);
            m_GemRule = (eGemRule)ToInt32(row, ++i, 0);
            // Any nonzero cell enables revive; 0 disables it.
            m_ReviveEnabled = 0 == ToInt32(row, ++i, 0) ? false : true; ;
            m_RevivalGoldCost = ToInt32(row, ++i, 0);
            m_SceneFile = row[++i];
            m_RewardLowerBound = ToInt32(row, ++i, 0);
            m_RankRequired = ToInt32(row, ++i, 0);
            m_RankRewardType = (eReward)ToInt32(row, ++i, 0);
            m_RankRewardAmount = ToUInt32(row, ++i, (UInt32)0);
            m_RankCombo = ToInt32(row, ++i, 0);
            m_RankGemCount = ToInt32(row, ++i, 0);
            m_RankExcellent = ToInt32(row, ++i, 0);
            m_RankRound = ToInt32(row, ++i, 0);
            m_ComboType = ToInt32(row, ++i, 0);
        }


        public LevelInfo()
        {
            // m_Rounds starts empty because Serialize does not fill it.
            m_Rounds = new List<RoundInfo>();
        }
    }
}
