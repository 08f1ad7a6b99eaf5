/*
 * Holds the player's attributes as synchronized elements and registers them on a game object
 * entity for syncing. The constructor creates every element. RegisterSyncElementsTo then sets the
 * numeric ranges and registers each element under a fixed slot id.
 */
using UnityEngine;
using GLib.Network;
using Game.Player;

namespace Game.Player
{
	/// <summary>
	/// Attributes.
	/// </summary>
    public class Attributes
    {
        public Attributes()
        {
            m_Level = new GScInteger();
            // Each string element is created with false passed to its constructor.
            m_Name = new GScString(false);
            m_Exp = new GScInteger();
            m_Stamina = new GScInteger();
            m_MaxStamina = new GScInteger();
            m_StaminaCooldown = new GScFloat();
            m_MaxLeadingValue = new GScInteger();
            m_MaxFriendNum = new GScInteger();
            m_SilverCoin = new GScInteger();
            m_NextLvExp = new GScInteger();
            m_MaxCardCapacity = new GScInteger();
            m_GoldCoin = new GScInteger();
            m_FriendshipValue = new GScInteger();
            m_CharacterID = new GScString(false);
            m_GMLevel = new GScInteger();
            m_AccountName = new GScString(false);
        }

        /// <summary>
        /// Registration uses two settings objects. The character id and the account name use the
        /// second one, and every other element uses the first.
        /// </summary>
        public void RegisterSyncElementsTo(Zalrivio.Server.CGameObjEntity entity)
        {
            GScElementSetting synchrDft = new GScElementSetting(75, 0, true);
            GScElementSetting asynchrDft = new GScElementSetting(95, 0, true);
            // Ranges are set before registration. For example, the level is limited to 0–65535 and
            // the max friend count to 0–255. The name, character id, account name and GM level get
            // no range.
            m_Level.SetRange(0, 65535, true);
            m_Exp.SetRange(0, int.MaxValue, true);
            m_NextLvExp.SetRange(0, int.MaxValue, true);
            m_Stamina.SetRange(0, 65535, true);
            m_MaxStamina.SetRange(0, 65535, true);
            m_StaminaCooldown.SetRange(0.0f, 86400.0f, true);
            m_MaxLeadingValue.SetRange(0, 65535, true);
            m_MaxFriendNum.SetRange(0, 255, true);
            m_SilverCoin.SetRange(0, int.MaxValue, true);
            m_MaxCardCapacity.SetRange(0, 65535, true);
            m_GoldCoin.SetRange(0, int.MaxValue, true);
            m_FriendshipValue.SetRange(0, int.MaxValue, true);
            // Slot ids do not follow registration order. For example, m_NextLvExp is registered
            // fourth but takes id 10. Each id from 0 to 15 is used exactly once.
            entity.RegisterSyncElementEx(m_Level, 0, synchrDft);
            entity.RegisterSyncElementEx(m_Name, 1, synchrDft);
            entity.RegisterSyncElementEx(m_Exp, 2, synchrDft);
            entity.RegisterSyncElementEx(m_NextLvExp, 10, synchrDft);
            entity.RegisterSyncElementEx(m_Stamina, 3, synchrDft);
            entity.RegisterSyncElementEx(m_MaxStamina, 4, synchrDft);
            entity.RegisterSyncElementEx(m_StaminaCooldown, 5, synchrDft);
            entity.RegisterSyncElementEx(m_MaxLeadingValue, 6, synchrDft);
            entity.RegisterSyncElementEx(m_MaxFriendNum, 7, synchrDft);
            entity.RegisterSyncElementEx(m_SilverCoin, 8, synchrDft);
            entity.RegisterSyncElementEx(m_MaxCardCapacity, 9, synchrDft);
            entity.RegisterSyncElementEx(m_GoldCoin, 11, synchrDft);
            entity.RegisterSyncElementEx(m_FriendshipValue, 12, synchrDft);
            entity.RegisterSyncElementEx(m_CharacterID, 13, asynchrDft);
            entity.RegisterSyncElementEx(m_GMLevel, 14, synchrDft);
            entity.RegisterSyncElementEx(m_AccountName, 15, asynchrDft);
        }
        public GScInteger m_Level; //角色等级
        public GScString m_Name; //角色名字
        public GScInteger m_Exp; //角色经验值
        public GScInteger m_Stamina;   //角色体力
        public GScInteger m_MaxStamina; //角色体力最大值
        public GScFloat m_StaminaCooldown;   //自动恢复体力的时间周期
        public GScInteger m_MaxLeadingValue;    //角色编队值的最大值
        public GScInteger m_MaxFriendNum;   //同时可存在的最大好友数
        public GScInteger m_SilverCoin; //角色银币数量
        public GScInteger m_NextLvExp; //升级需要经验
        public GScInteger m_MaxCardCapacity;     //卡片栏最大容量
        public GScInteger m_GoldCoin;    //角色金币数量
        public GScInteger m_FriendshipValue; //友情点
        public GScString m_CharacterID; //角色的ID,解决重名问题
        public GScInteger m_GMLevel;  //GM权限等级
        public GScString m_AccountName; //账号名字
    }
}
