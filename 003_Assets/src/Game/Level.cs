/*
 * Holds one played level. m_Settings lists each enemy in round order with its round, group and
 * drop, and m_InfoID selects the static LevelInfo. InitializeStaticData matches the settings
 * against the level's rounds to build m_EnemyInfoList. GetTotalEnemyReward sums experience, silver
 * and card drops over the settings, and Print logs them.
 */
using System;
using System.Collections.Generic;
using GLib;

using UnityEngine;

namespace Game
{
    public class Level
    {
        public Level()
        {
            m_InfoID = 0;
            m_Settings = new List<EnemySetting>();
            m_EnemyInfoList = new List<EnemyInfo>();
            m_Assistant = string.Empty;
            m_pCard = null;
        }

        public Boolean InitializeStaticData()
        {
            // An unknown m_InfoID returns false before anything is added.
            LevelInfo levelInfo = StaticData.Instance.FindLevelInfo(m_InfoID);
            if (levelInfo == null)
            {
                return false;
            }

            Int32 totalEnemyN = 0;
            foreach (RoundInfo roundInfo in levelInfo.m_Rounds)
            {
                // Each round takes the next m_EnemyNum settings: rounds of 3 and 2 enemies take
                // settings 0-2, then 3-4. GetRange throws if m_Settings holds fewer than the
                // rounds' total.
                List<EnemySetting> l = m_Settings.GetRange(totalEnemyN, (Int32)roundInfo.m_EnemyNum);
                totalEnemyN += (Int32)roundInfo.m_EnemyNum;
                foreach (EnemySetting s in l)
                {
                    EnemyInfo findInfo = null;
                    // The fixed group is checked first, so when both group IDs are equal only the
                    // fixed list is searched.
                    if (s.m_GroupID == roundInfo.m_FixedEnemyGroupID)
                    {
                        findInfo = roundInfo.m_FixedEnemyGroup.Find((EnemyInfo i) => { return i.m_EnemyID == s.m_EnemyID; });
                    }
                    else if (s.m_GroupID == roundInfo.m_RandomEnemyGroupID)
                    {
                        findInfo = roundInfo.m_RandomEnemyGroup.Find((EnemyInfo i) => { return i.m_EnemyID == s.m_EnemyID; });
                    }
                    // A setting whose group or enemy ID matches nothing is skipped, so
                    // m_EnemyInfoList can be shorter than m_Settings. The list is never cleared,
                    // so a second call appends duplicates.
                    if (findInfo != null)
                    {
                        m_EnemyInfoList.Add(findInfo);
                    }
                }
            }

            return true;
        }

        public EnemyReward GetTotalEnemyReward()
        {
            EnemyReward reward = new EnemyReward();

            for (int i = 0; i < m_Settings.Count; ++i)
            {
                // Each setting counts its monster's experience and silver once, so two entries
                // with the same enemy ID count twice.
                MonsterInfo mi = StaticData.Instance.FindMonsterInfo(m_Settings[i].m_EnemyID);
                if (mi != null)
                {
                    reward.m_Exp += mi.m_Exp;
                    reward.m_SilverCoin += mi.m_SilverCoin;
                }
                // Every setting needs m_Drop set, since Type() is called on it directly. Only
                // silver chest and card drops add to the reward: two monsters worth 5 silver each
                // plus one 20-coin chest give 30.
                IDropSetting drop = m_Settings[i].m_Drop;
                if (drop.Type() == eDropType.SilverChest)
                {
                    reward.m_SilverCoin += ((SilverChestDropSetting)drop).m_Coin;
                }
                else if (drop.Type() == eDropType.Card)
                {
                    reward.m_CardDrops.Add((CardDropSetting)drop);
                }
            }

            return reward;
        }

        public void Print()
        {
            GUtDebug.Print("Level Print Start", DebugLevel.Warning);
            foreach (EnemySetting st in m_Settings)
            {
                String dropStr = String.Empty;
                // Card-group drops, and any other kind besides card or silver chest, print as
                // "Nothing".
                if (st.m_Drop.Type() == eDropType.Card)
                {
                    CardDropSetting ds = (CardDropSetting)st.m_Drop;
                    dropStr = String.Format("RoundID:{0}, GroupID:{1}, EnemyID:{2}, Card:{3}", st.m_RoundID, st.m_GroupID, st.m_EnemyID, ds.m_CardInfoID);
                }
                else if (st.m_Drop.Type() == eDropType.SilverChest)
                {
                    SilverChestDropSetting ds = (SilverChestDropSetting)st.m_Drop;
                    dropStr = String.Format("RoundID:{0}, GroupID:{1}, EnemyID:{2}, Coin:{3}", st.m_RoundID, st.m_GroupID, st.m_EnemyID, ds.m_Coin);
                }
                else
                {
                    dropStr = String.Format("RoundID:{0}, GroupID:{1}, EnemyID:{2}, Nothing", st.m_RoundID, st.m_GroupID, st.m_EnemyID);
                }

                GUtDebug.Print(dropStr, DebugLevel.Warning);
            }
            GUtDebug.Print("Level Print End", DebugLevel.Warning);
        }

        public Int32 m_InfoID;
        public List<EnemySetting> m_Settings;

        /// <summary>
        /// Only InitializeStaticData fills this list.
        /// </summary>
        public List<EnemyInfo> m_EnemyInfoList;

        public String m_Assistant;
        public Card m_pCard;

        /// <summary>
        /// Describes one enemy slot in the level: the round and group it belongs to, the enemy ID,
        /// and the drop it carries.
        /// </summary>
        public sealed class EnemySetting
        {
            public Int32 m_RoundID;
            public Int32 m_GroupID;
            public Int32 m_EnemyID;
            public IDropSetting m_Drop;
            public EnemySetting() { }
        }

        /// <summary>
        /// Holds the totals built by GetTotalEnemyReward, starting at zero with an empty card list.
        /// </summary>
        public sealed class EnemyReward
        {
            public EnemyReward()
            {
                m_Exp = 0;
                m_SilverCoin = 0;
                m_CardDrops = new List<CardDropSetting>();
            }
            public Int32 m_Exp;
            public Int32 m_SilverCoin;
            public List<CardDropSetting> m_CardDrops;
        }
    }


}
