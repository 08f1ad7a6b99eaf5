/*
 * Holds one row of the player level table and parses it from text columns.
 */
using System.Xml.Serialization;
using UnityEngine;
using GLib;
using Game.Player;

namespace Game
{
    /// <summary>
    /// 玩家等级数据.
    /// </summary>
    public sealed class PlayerLevelData : GameTableRow
    {
        public int m_RequiredExp; //升级所需经验.
        public int m_MaxStamina; //体力最大值.
        public int m_StaminaRecovery; //体力每次回复数量.
        public float m_StaminaRecoveryTime; //体力每次回复间隔.
        public int m_MaxLeadingCapacity; //最大可携带领袖值.
        public int m_MaxFriendNum; //可拥有的最大好友数量.
        public int m_MaxCardCapacity; //可拥有的最大卡片数量.
		/// <summary>
		/// Columns are read in a fixed order starting at 0, because column starts at -1 and each
		/// field pre-increments it. The order is required exp, max stamina, stamina recovery,
		/// recovery time (a float), max leading capacity, max friends and max card capacity. Each
		/// call passes 0 as the default value.
		/// </summary>
		public void Serialize(string[] row)
		{
			int column = -1;
			m_RequiredExp = ToInt32(row, ++column, 0);
			m_MaxStamina = ToInt32(row, ++column, 0);
			m_StaminaRecovery = ToInt32(row, ++column, 0);
			m_StaminaRecoveryTime = ToFloat(row, ++column, 0f);
			m_MaxLeadingCapacity = ToInt32(row, ++column, 0);
			m_MaxFriendNum = ToInt32(row, ++column, 0);
			m_MaxCardCapacity = ToInt32(row, ++column, 0);
		}
		/// <summary>
		/// Feeds Serialize a row of six items, one short of the seven columns it reads, whose
		/// second item is not a number.
		/// </summary>
		public void TestErrorFormat()
		{
			string[] items = new string[6];
			items[0]="1";
			items[1]="?????OBala";
			items[2]="10234";
			items[3]="10234";
			items[4]="10234";
			items[5]="10234";
			this.Serialize(items);
		}
    }
}
