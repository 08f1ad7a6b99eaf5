/*
 * Holds one row of an invitation reward table as three integers. Serialize fills them from an
 * array of column strings, in the order ID, RewardName, RewardContent.
 */
using System;
using GLib;
using GLib.Association;

namespace Game
{  
    //===============================================================
    // 
    /// \file InvitationReward.cs
    /// \brief InvitationReward
    /// 
    public class InvitationReward : GameTableRow
    {
        public InvitationReward()
        {
        }

        // Attributes
        public System.Int32 ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public System.Int32 RewardName
        {
            get { return m_RewardName; }
            set { m_RewardName = value; }
        }

        public System.Int32 RewardContent
        {
            get { return m_RewardContent; }
            set { m_RewardContent = value; }
        }

        public void Serialize(String[] row)
        {
            // _i starts at -1 so each pre-increment reads the next column: 0, then 1, then 2.
            // Reordering these lines changes which column lands in which field.
            int _i = -1;
            m_ID = ToInt32(row, ++_i, 0);
            m_RewardName = ToInt32(row, ++_i, 0);
            m_RewardContent = ToInt32(row, ++_i, 0);
        }

        // Fields
        private int m_ID;
        private int m_RewardName;
        private int m_RewardContent;
    }
}
