/*
 * Turns one row of a skill table, given as an array of strings, into a SkillInfo record. Serialize
 * reads the columns in a fixed order through a running index: thirteen integer fields, then three
 * Function slots of four integers each, then three strings. Each integer goes through the
 * inherited ToInt32 with a default of 0.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Game
{
    public sealed class SkillInfo : GameTableRow
    {
        /// <summary>
        /// One effect slot of a skill: an id followed by three integer parameters taken from
        /// consecutive columns.
        /// </summary>
        public class Function
        {
            public int id;
            public int[] parameter;
        }

        public int m_ID;
        public int m_NameID;
        public int m_TipID;

        public int m_MinCD;
        public int m_MaxCD;
        public int m_Target;
        public int m_SkillType;
        public int m_Condition;
        public int m_ProbabilityPercentage;
        public int m_EffectRound;
        public int m_Cover;
        public int m_ContractSkillID;
        public int m_ContractTarget;
        public Function[] m_Function;
        public string m_ActionSet = string.Empty;
        public string m_CameraActionSet = string.Empty;
        public string m_effectIconName = string.Empty;

        public SkillInfo()
        {

        }

        public void Serialize(string[] row)
        {
            // Starting at -1 makes each ++idx yield the next column, so the first read is column
            // 0.
            int idx = -1;
            this.m_ID = ToInt32(row, ++idx, 0);
            this.m_NameID = ToInt32(row, ++idx, 0);
            this.m_TipID = ToInt32(row, ++idx, 0);
            // Column 3 holds the max CD and column 4 the min CD, the reverse of the field
            // declaration order.
            this.m_MaxCD = ToInt32(row, ++idx, 0);
            this.m_MinCD = ToInt32(row, ++idx, 0);
            this.m_Target = ToInt32(row, ++idx, 0);
            this.m_SkillType = ToInt32(row, ++idx, 0);
            this.m_Condition = ToInt32(row, ++idx, 0);
            this.m_ProbabilityPercentage = ToInt32(row, ++idx, 0);
            this.m_EffectRound = ToInt32(row, ++idx, 0);
            this.m_Cover = ToInt32(row, ++idx, 0);
            this.m_ContractSkillID = ToInt32(row, ++idx, 0);
            this.m_ContractTarget = ToInt32(row, ++idx, 0);
            // The loop consumes 3 × (1 id + 3 parameters) = 12 columns, indices 13 through 24.
            const int FUNCTION_NUM = 3;
            const int PARAMETER_LEN = 3;
            this.m_Function = new Function[FUNCTION_NUM];
            for (int i = 0; i < FUNCTION_NUM; i++)
            {
                this.m_Function[i] = new Function();
                this.m_Function[i].id = ToInt32(row, ++idx, 0);
                this.m_Function[i].parameter = new int[PARAMETER_LEN];
                for (int j = 0; j < PARAMETER_LEN; j++)
                {
                    this.m_Function[i].parameter[j] = ToInt32(row, ++idx, 0);
                }
            }
            // The last three columns are indexed directly with no default, so a row shorter than
            // 28 entries throws IndexOutOfRangeException here.
            this.m_ActionSet = row[++idx];
            this.m_CameraActionSet = row[++idx];
            this.m_effectIconName = row[++idx];
        }
    }
}//end Game
