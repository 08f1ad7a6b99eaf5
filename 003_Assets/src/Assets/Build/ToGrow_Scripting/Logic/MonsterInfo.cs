/*
 * Fills one monster's stats from a table row of strings, reading the columns strictly left to
 * right with a single running index, so the order of statements in Serialize is the column layout.
 * Display fields go into the nested DisplayData, and each skill slot becomes one Skill entry in
 * m_Skills.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A row of the Monster table (enemies met in a level); columns in the order the battle set-up reads them
    /// </summary>
    public sealed class MonsterInfo : GameTableRow
    {
        /// <summary>
        /// One skill slot of a monster; Serialize builds one from three consecutive columns.
        /// </summary>
        public sealed class Skill
        {
            public int m_ID;
            public int m_Chance;        // 発動確率
            public int m_NRound;        // 何ターン目から
        }

        public int m_ID;
        public int m_NameStringID;
        public eElementType m_ElementType;
        public eMonsterClass m_Classification;
        public DisplayData m_DisplayData;
        public int m_Level;
        public int m_Health;
        public int m_Attack;
        public int m_Defence;
        public int m_AttackFrequency;
        public int m_AttackRange;
        public List<Skill> m_Skills;
        public int m_Exp;
        public int m_SilverCoin;

        /// <summary>
        /// Creates the DisplayData and the skill list up front so Serialize can write into them
        /// directly.
        /// </summary>
        public MonsterInfo()
        {
            m_DisplayData = new DisplayData();
            m_Skills = new List<Skill>();
        }

        public void Serialize(string[] row)
        {
            // Starts at -1 because every read pre-increments, so the first column read is 0: m_ID
            // is column 0, m_ModelName 11, the skills take 14 to 19, m_Exp is 20 and m_SilverCoin
            // 21.
            int Col = -1;
            m_ID = ToInt32(row, ++Col, 0);
            m_NameStringID = ToInt32(row, ++Col, 0);
            m_ElementType = (eElementType)ToInt32(row, ++Col, 0);
            m_Classification = (eMonsterClass)ToInt32(row, ++Col, 0);
            m_DisplayData.m_BodySize = ToInt32(row, ++Col, 0);
            m_Level = ToInt32(row, ++Col, 0);
            m_Health = ToInt32(row, ++Col, 0);
            m_Attack = ToInt32(row, ++Col, 0);
            m_Defence = ToInt32(row, ++Col, 0);
            m_AttackFrequency = ToInt32(row, ++Col, 0);
            m_AttackRange = ToInt32(row, ++Col, 0);
            // Strings are read by direct indexing instead of through ToInt32, so the row must
            // reach column 11 here and column 13 for the equipment name.
            m_DisplayData.m_ModelName = row[++Col];
            m_DisplayData.m_MotionID = ToInt32(row, ++Col, 0);
            m_DisplayData.m_EquipmentName = row[++Col];
            // Exactly two skill slots of three columns each; they are appended, so a second
            // Serialize on the same object adds two more entries.
            for (int i = 0; i < 2; ++i)
            {
                Skill skill = new Skill();
                skill.m_ID = ToInt32(row, ++Col, 0);
                skill.m_Chance = ToInt32(row, ++Col, 0);
                skill.m_NRound = ToInt32(row, ++Col, 0);
                m_Skills.Add(skill);
            }
            m_Exp = ToInt32(row, ++Col, 0);
            m_SilverCoin = ToInt32(row, ++Col, 0);
        }
    }
}
