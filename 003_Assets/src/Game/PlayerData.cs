/*
 * Holds one player's profile: currencies, level, stamina, owned cards, level-clear ranks, mail and
 * activity data. SerializeFromJson fills the scalar fields from a server JSON object and then
 * takes max stamina and next-level experience from the static per-level table. Stamina is stored
 * as a value plus the time it was last set, and the current amount is worked out on read from the
 * elapsed time. Level-entry checks combine the stored best ranks with level and group definitions
 * looked up in StaticData. Capacity limits are computed from the same table plus purchased
 * extensions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GLib;

namespace Game 
{


    public sealed class PlayerData
    {
        /// <summary>
        /// Kept as a number and exposed only as a string through AccountID.
        /// </summary>
        private int m_Account;
        private string m_Name = "";
        private int m_Level;
        private int m_Exp;
        private int m_Stamina;
        private int m_MaxStamina;
        /// <summary>
        /// Not read or written by any member here; StaminaCooldown computes its value instead.
        /// </summary>
        private float m_StaminaCooldown;
        /// <summary>
        /// Unix-time seconds when m_Stamina was last set; 0 or less means no recovery is counted.
        /// </summary>
        private long m_LastStaminaUpdateTime;
        private int m_FriendNumExtension;
        private int m_GoldCoin;
        private int m_FriendshipValue;
        private int m_SilverCoin;
        private int m_NextLvExp;
        private int m_CardCapacityExtension;
        private int m_GMLevel;
        private int m_ElementType;
        private int m_CatCoin;
        /// <summary>
        /// Starts at 1000 and is not read by SerializeFromJson, so it keeps that value unless set.
        /// </summary>
        private int m_GRCoin = 1000;
        private bool m_IsSelf = false;
        private string m_BindName = "";
        private string m_CharacterID = "";
        private string m_PelvoNoUID = "";
        private string m_InvitationCodeUsed = "";

        /// <summary>
        /// Owned cards keyed by card ID; Add calls throw if an ID is already present.
        /// </summary>
        private Dictionary<string, Card> m_CardAlbum;
        /// <summary>
        /// Subset of m_CardAlbum holding cards whose info ID was first recorded while being added
        /// through AddCards.
        /// </summary>
        private Dictionary<string, Card> m_FirstGotCards;
        private Level m_LevelInstance;
        private List<string> m_CardGroup;

        /// <summary>
        /// Level ID mapped to the best rank reached; a level with no entry counts as new.
        /// </summary>
        private Dictionary<int, int> m_LevelRecords;
        /// <summary>
        /// Info IDs of cards ever owned, each mapped to 1; entries are not removed when cards are
        /// removed.
        /// </summary>
        private Dictionary<int, int> m_CardRecords;
        private Dictionary<int, int> m_NewCardRecords;
        private Dictionary<int, Mail> m_MailInbox;
        private ActivityData m_ActivityData;
        private long m_PromotionTime = 0;
        /// <summary>
        /// Seconds added to the device clock so that elapsed-time math lines up with server
        /// timestamps.
        /// </summary>
        private long m_LocalServerTimeDis = 0;

        /// <summary>
        /// Every collection starts empty and non-null, though the setters below accept any
        /// replacement.
        /// </summary>
        public PlayerData()
        {
            m_CardAlbum = new Dictionary<string, Card>();
            m_FirstGotCards = new Dictionary<string, Card>();
            m_CardGroup = new List<string>();
            m_LevelRecords = new Dictionary<int, int>();
            m_CardRecords = new Dictionary<int, int>();
            m_MailInbox = new Dictionary<int, Mail>();
            m_ActivityData = new ActivityData();
            m_NewCardRecords = new Dictionary<int, int>();
        }

        public long PromotionTime
        {
            get { return m_PromotionTime; }
            set { m_PromotionTime = value;}
        }
        public string AccountID
        {
            get { return m_Account.ToString(); }
        }

        public int Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int Exp
        {
            get { return m_Exp; }
            set { m_Exp = value; }
        }

        /// <summary>
        /// Adds the periods recovered since m_LastStaminaUpdateTime to the stored value and caps at
        /// MaxStamina; with a stored 40, 7 recovered and a max of 45, this returns 45.
        /// </summary>
        public int Stamina
        {
            get 
            {
                int reoveredStamina = calculateStaminaRecovery();
                return Math.Min(m_Stamina + reoveredStamina, this.MaxStamina);
            }
        }

        /// <summary>
        /// Sets stamina and its timestamp together so recovery restarts from the given time.
        /// </summary>
        public void ResetStaminaInfo(int stamina, long time)
        {
            m_Stamina = stamina;
            m_LastStaminaUpdateTime = time;
        }

        public int MaxStamina
        {
            get { return m_MaxStamina; }
            set { m_MaxStamina = value; }
        }
    

        /// <summary>
        /// Seconds left until the next recovery tick, taken as the period minus the time already
        /// spent in the current one; with a 300-second period and 950 seconds elapsed, 950 % 300 =
        /// 50, so 250 is returned.
        /// </summary>
        public float StaminaCooldown
        {
            get 
            {
                long offsetTime = GUtTime.DataTimeToUnixTime(System.DateTime.Now) + m_LocalServerTimeDis - m_LastStaminaUpdateTime;
                PlayerLevelData playerLevelData = Game.StaticData.Instance.GetPlayerLevelData(m_Level);
                return (float)(playerLevelData.m_StaminaRecoveryTime - offsetTime % playerLevelData.m_StaminaRecoveryTime);
            }
        }

        public long StaminaLastUpdateTime
        {
            get { return m_LastStaminaUpdateTime; }
            set { m_LastStaminaUpdateTime = value; }
        }

        /// <summary>
        /// Read from the static table for the current level on every access.
        /// </summary>
        public int MaxLeadingValue
        {
            get 
            {
                PlayerLevelData playerLevelData = Game.StaticData.Instance.GetPlayerLevelData(m_Level);
                return playerLevelData.m_MaxLeadingCapacity;
            }
        }

        public int FriendNumExtension
        {
            get { return m_FriendNumExtension; }
            set { m_FriendNumExtension = value; }
        }

        /// <summary>
        /// Table base for the current level plus the per-step setting times the number of purchased
        /// steps; a base of 20, a setting of 5 and 2 steps give 30.
        /// </summary>
        public int MaxFriendNum
        {
            get 
            {
                PlayerLevelData playerLevelData = Game.StaticData.Instance.GetPlayerLevelData(m_Level);
                int extension = (int)Game.StaticData.Instance.GetSetting("FriendCapacityExtension").n;

                return playerLevelData.m_MaxFriendNum + (extension * m_FriendNumExtension);
            }
        }

        public int SilverCoin
        {
            get { return m_SilverCoin; }
            set { m_SilverCoin = value; }
        }

        public int NextLvExp
        {
            get { return m_NextLvExp; }
            set { m_NextLvExp = value; }
        }

        public int CardCapacityExtension
        {
            get { return m_CardCapacityExtension; }
            set { m_CardCapacityExtension = value; }
        }

        /// <summary>
        /// Same form as MaxFriendNum, using the card-capacity base and setting.
        /// </summary>
        public int MaxCardCapacity
        {
            get 
            {
                PlayerLevelData playerLevelData = Game.StaticData.Instance.GetPlayerLevelData(m_Level);
                int extension = (int)Game.StaticData.Instance.GetSetting("CardCapacityExtension").n;
                return playerLevelData.m_MaxCardCapacity + (extension * m_CardCapacityExtension);
            }
        }

        public int GoldCoin
        {
            get { return m_GoldCoin; }
            set { m_GoldCoin = value; }
        }

        public int CatCoin
        {
            get { return m_CatCoin; }
            set { m_CatCoin = value; }
        }

        public int FriendshipValue
        {
            get { return m_FriendshipValue; }
            set { m_FriendshipValue = value; }
        }

        public string CharacterID
        {
            get { return m_CharacterID; }
            set { m_CharacterID = value; }
        }

        public int ElementType
        {
            get { return m_ElementType; }
            set { m_ElementType = value; }
        }

        public int GMLevel
        {
            get { return m_GMLevel; }
            set { m_GMLevel = value; }
        }

        public int GRCoin
        { 
            get { return m_GRCoin;}
            set {  m_GRCoin = value;}
        }

        public bool IsSelf
        {
            get { return m_IsSelf; }
            set { m_IsSelf = value; }
        }

        public Dictionary<string, Card> CardAlbum
        {
            get { return m_CardAlbum; }
            set { m_CardAlbum = value; }
        }
        public Dictionary<string, Card> FirstGotCards
        {
            get { return m_FirstGotCards; }
            set { m_FirstGotCards = value; }
        }

        public Level LevelInstance
        {
            get { return m_LevelInstance; }
            set { m_LevelInstance = value;}
        }

        public List<string> CardGroup
        {
            get { return m_CardGroup; }
            set { m_CardGroup = value; }
        }

        public Dictionary<int, int> LevelRecords
        {
            get { return m_LevelRecords; }
            set { m_LevelRecords = value; }
        }

        public Dictionary<int, int> CardRecords
        {
            get { return m_CardRecords; }
            set { m_CardRecords = value; }
        }

        public Dictionary<int, int> NewCardRecords 
        {
            get { return m_NewCardRecords; }
            set { m_NewCardRecords = value; }
        }

        public Dictionary<int, Mail> Inbox
        {
            get { return m_MailInbox; }
            set { m_MailInbox = value; }
        }

        public ActivityData ActivityData
        {
            get { return m_ActivityData; }
            set { m_ActivityData = value; }
        }

        public string BindName
        {
            get { return m_BindName; }
            set { m_BindName = value; }
        }

        public long LocalServerTimeDis
        {
            get { return m_LocalServerTimeDis; }
            set { m_LocalServerTimeDis = value; }
        }

        public string InvitationCodeUsed
        {
            get { return m_InvitationCodeUsed; }
            set { m_InvitationCodeUsed = value; }
        }
 
        /// <summary>
        /// Null entries are skipped. Each card goes into the album, and also into m_FirstGotCards
        /// when its info ID had no record yet; a duplicate card ID throws and stops the loop,
        /// leaving earlier cards added.
        /// </summary>
        public void AddCards(List<Card> cards)
        {
            foreach (Card card in cards)
            {
                if(card != null)
                {
                    m_CardAlbum.Add(card.ID, card);
                    if (AddCardRecord(card.InfoID))
                    {
                        m_FirstGotCards.Add(card.ID, card);
                    }
                }
            }
        }

        /// <summary>
        /// Records the info ID but, unlike AddCards, never adds to m_FirstGotCards.
        /// </summary>
        public void AddCard(Card card)
        {
            if (card != null)
            {
                m_CardAlbum.Add(card.ID, card);
                AddCardRecord(card.InfoID);
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the ID is not owned.
        /// </summary>
        public Card FindCard(string id)
        {
            Card card;
            if (m_CardAlbum.TryGetValue(id, out card))
                return card;
            return null;
        }

        /// <summary>
        /// IDs missing from either dictionary are ignored; card records are left in place.
        /// </summary>
        public void RemoveCards(List<string> list)
        {
            list.ForEach(i =>
            {              
                m_CardAlbum.Remove(i);
            });

            list.ForEach(i =>
            {               
                m_FirstGotCards.Remove(i);
            });
        }

        public void RemoveCard(string id)
        {
            m_CardAlbum.Remove(id);
            m_FirstGotCards.Remove(id);
        }

        /// <summary>
        /// Returns true only when the info ID had no record, which lets AddCards spot first-time
        /// cards.
        /// </summary>
        public bool AddCardRecord(int id)
        {
            if (!CardRecords.ContainsKey(id))
            {
                CardRecords.Add(id, 1);
                return true;
            }
            return false;
        }

        public bool CheckCardRecord(int id)
        {
            if (CardRecords.ContainsKey(id))
            {
                return true;
            }
            return false;
        }

        public void ClearNewCardRecord()
        {
            m_NewCardRecords.Clear();
        }

        /// <summary>
        /// Works like AddCardRecord on a separate set that ClearNewCardRecord empties.
        /// </summary>
        public bool AddNewCardRecord(int id)
        {
            if (!NewCardRecords.ContainsKey(id))
            {
                NewCardRecords.Add(id, 1);
                return true;
            }
            return false;
        }

        public bool CheckNewCardRecord(int id)
        {
            if (NewCardRecords.ContainsKey(id))
            {
                return true;
            }
            return false;
        } 

        /// <summary>
        /// Keeps only the highest rank per level and returns true when a record is created or
        /// raised; with a stored 2, rank 3 returns true and stores 3, while rank 2 returns false
        /// and changes nothing.
        /// </summary>
        public bool SetLevelRank(int levelID, int rank)
        {
            bool b = false;
            if (m_LevelRecords.ContainsKey(levelID))
            {
                if (rank > m_LevelRecords[levelID])
                {
                    m_LevelRecords[levelID] = rank;
                    b = true;
                }
            }
            else
            {
                m_LevelRecords.Add(levelID, rank);
                b = true;
            }           
            return b;
        }

        /// <summary>
        /// Returns -1 for a level with no record.
        /// </summary>
        public int GetLevelRank(int levelID)
        {
            int rank = -1;
            if (m_LevelRecords.TryGetValue(levelID, out rank))
                return rank;
            return -1;
        }

        /// <summary>
        /// A recorded rank of 0 counts as neither clear nor new.
        /// </summary>
        public bool IsLevelClear(int levelID)
        {
            return GetLevelRank(levelID) > 0;
        }

        public bool IsNewLevel(int levelID)
        {
            return GetLevelRank(levelID) == -1;
        }

        /// <summary>
        /// True when any level in the group has no record; an unknown or empty group gives false.
        /// </summary>
        public bool IsNewLevelGroup(int groupID)
        {
            bool isNew = false;

            LevelGroupInfo levelGroupInfo = StaticData.Instance.FindLevelGroupInfo(groupID);
            if (levelGroupInfo != null && levelGroupInfo.m_Levels.Count > 0)
            {
                foreach (LevelInfo levelInfo in levelGroupInfo.m_Levels)
                {
                    if (IsNewLevel(levelInfo.m_ID))
                    {
                        isNew = true;
                        break;
                    }
                }
            }
            return isNew;
        }

        /// <summary>
        /// Selects records in the half-open ID range from sequence 0 up to but not including
        /// sequence MAX_ID of the group, which relies on MakeID keeping a group's IDs in that
        /// range.
        /// </summary>
        public bool GetLevelGroupRecord(int groupID, out Dictionary<int,int> records)
        {
            int min = LevelInfo.MakeID(groupID,0);
            int max = LevelInfo.MakeID(groupID,LevelInfo.MAX_ID);

            records = m_LevelRecords.Where(w => { return w.Key >= min && w.Key < max; }).ToDictionary(t => t.Key, t => t.Value);

            return records.Count > 0;
        }

        /// <summary>
        /// Requires a positive rank on every level; an unknown or empty group counts as not clear.
        /// </summary>
        public bool IsLevelGroupClear(int groupID)
        {
            bool isClear = false;
            LevelGroupInfo levelGroupInfo = StaticData.Instance.FindLevelGroupInfo(groupID);
            if (levelGroupInfo != null && levelGroupInfo.m_Levels.Count > 0)
            {
                isClear = true;             
                foreach (LevelInfo levelInfo in levelGroupInfo.m_Levels)
                {
                    if (!IsLevelClear(levelInfo.m_ID))
                    {
                        isClear = false;
                        break;
                    }
                }
            }
            return isClear;
        }

        /// <summary>
        /// A null group is reported as UnknownFault. LevelCompleted treats m_ConditionValue as a
        /// group ID that must be fully cleared; any other limit type treats it as a minimum player
        /// level.
        /// </summary>
        public bool EnterLevelGroupCheck(LevelGroupInfo group, out eEnterLevelResult result)
        {
            if (group == null)
            {
                result = eEnterLevelResult.UnknownFault;
                return false;
            }

            if (group.m_LimitType == eLevelGroupLimit.NoLimit)
            {
                result = eEnterLevelResult.OK;
            }
            else if (group.m_LimitType == eLevelGroupLimit.LevelCompleted)
            {
                result = IsLevelGroupClear(group.m_ConditionValue) ? eEnterLevelResult.OK : eEnterLevelResult.LevelClearRequired;
            }
            else
            {
                result = this.Level >= group.m_ConditionValue ? eEnterLevelResult.OK : eEnterLevelResult.PlayerLvRequired;
            }

            return result == eEnterLevelResult.OK;
        }

        /// <summary>
        /// For ForeLevelRequired the level with the previous sequence number in the same group must
        /// be cleared, so sequence 3 checks MakeID(group, 2); sequence 1 passes and sequence 0 or
        /// less is UnknownFault. A limit type of MAX_ID or more is read as a group ID whose levels
        /// must all reach m_RankRequired; any other limit type passes.
        /// </summary>
        public bool EnterLevelCheck(LevelInfo level, out eEnterLevelResult result)
        {
            if (level == null)
            {
                result = eEnterLevelResult.UnknownFault;
                return false;
            }
            else if (level.m_LimitType == (int)eLevelLimit.ForeLevelRequired)
            {
                int seqNO = LevelInfo.ToSquenceNO(level.m_ID);
                if (seqNO > 1)
                {
                    result = IsLevelClear(LevelInfo.MakeID(level.LevelGroupID, seqNO - 1)) ? eEnterLevelResult.OK : eEnterLevelResult.LevelClearRequired;
                }
                else if (seqNO == 1)
                {
                    result = eEnterLevelResult.OK;
                }
                else
                {
                    result = eEnterLevelResult.UnknownFault;
                }
            }          
            else if (level.m_LimitType >= LevelInfo.MAX_ID)
            {
                result = CheckLevelGroupRank((int)level.m_LimitType, level.m_RankRequired) ?  eEnterLevelResult.OK : eEnterLevelResult.LevelClearRequired;
            }
            else
            {
                result = eEnterLevelResult.OK;
            }
            return result == eEnterLevelResult.OK;
        }

        /// <summary>
        /// Unrecorded levels give -1 and so fail any rank of 0 or more; an unknown or empty group
        /// gives false.
        /// </summary>
        public bool CheckLevelGroupRank(int groupID, int rank)
        {
            bool isSatisfy = false;
            LevelGroupInfo levelGroupInfo = StaticData.Instance.FindLevelGroupInfo(groupID);
            if (levelGroupInfo != null && levelGroupInfo.m_Levels.Count > 0)
            {
                isSatisfy = true;
                foreach (LevelInfo levelInfo in levelGroupInfo.m_Levels)
                {
                    if (GetLevelRank(levelInfo.m_ID) < rank)
                    {
                        isSatisfy = false;
                        break;
                    }
                }
            }
            return isSatisfy;
        }

        /// <summary>
        /// Missing keys fall back to the defaults given in each read.
        /// </summary>
        public void SerializeFromJson(JSONObject jso)
        {

            GUtJsSerializeRead serialize = new GUtJsSerializeRead(jso);
            
            // Read first because the static lookup at the end depends on it.
            m_Level = serialize.ReadInteger("level", 1);
            m_Account = serialize.ReadInteger("account", 0);
            string name = "";
            name = serialize.ReadString("name", "");
            // The stored name is hex-encoded UTF-8 and is decoded before use.
            m_Name = GUtJsSerializeRead.HexUTF8Decode(name);
            m_Stamina = serialize.ReadInteger("stamina", 1);
            m_Exp = serialize.ReadInteger("exp", 0);
            m_LastStaminaUpdateTime = serialize.ReadLong("staminaLastUpdateTime", 0L);
            m_FriendNumExtension = serialize.ReadInteger("maxFriend", 10);
            m_SilverCoin = serialize.ReadInteger("silverCoin", 0);
            m_CardCapacityExtension = serialize.ReadInteger("maxCard", 10);
            m_GoldCoin = serialize.ReadInteger("goldCoin", 0); 
            m_FriendshipValue = serialize.ReadInteger("friendshipValue", 0);
            m_ElementType = serialize.ReadInteger("elementType", 0);
            m_CatCoin = serialize.ReadInteger("catCoin", 0);
            m_PromotionTime = serialize.ReadLong("promotionTime", 0L);
            m_InvitationCodeUsed = serialize.ReadString("inviteCodeUsed", "");
            // Max stamina and next-level experience come from the table for the loaded level and
            // are not refreshed when the Level setter changes it later.
            PlayerLevelData playerLevelData = StaticData.Instance.GetPlayerLevelData(m_Level);
            m_MaxStamina = playerLevelData.m_MaxStamina;
            m_NextLvExp = playerLevelData.m_RequiredExp;
        }

        /// <summary>
        /// Counts whole recovery periods elapsed since the last update, in server time, and
        /// multiplies by the per-period amount; 5 per 300 seconds over 950 seconds gives 5 * 3 =
        /// 15. A timestamp of 0 or less, or a negative result from a future timestamp, gives 0.
        /// </summary>
        public int calculateStaminaRecovery()
        {
            if (m_LastStaminaUpdateTime > 0)
            {
                long offsetTime = GUtTime.DataTimeToUnixTime(System.DateTime.UtcNow) + m_LocalServerTimeDis - m_LastStaminaUpdateTime;
                PlayerLevelData playerLevelData = Game.StaticData.Instance.GetPlayerLevelData(m_Level);

                int reovery = playerLevelData.m_StaminaRecovery * (int)(offsetTime / (long)playerLevelData.m_StaminaRecoveryTime);
                return reovery >= 0? reovery : 0;
            }
            return 0;
            
        }

        /// <summary>
        /// Moves the timestamp forward by whole elapsed periods and keeps the partial period, so
        /// the next tick's timing is unchanged; with a last update of 1000, a current time of 1950
        /// and a 300-second period, it becomes 1900. Because m_Stamina is not changed, points from
        /// the skipped periods are no longer counted by calculateStaminaRecovery after this call.
        /// </summary>
        public void updateLastStaminaRecoveryTime()
        {
            if(m_LastStaminaUpdateTime > 0)
            {
                long offsetTime = GUtTime.DataTimeToUnixTime(System.DateTime.UtcNow) - m_LastStaminaUpdateTime;
                PlayerLevelData playerLevelData = Game.StaticData.Instance.GetPlayerLevelData(m_Level);
                long recoverTimes = offsetTime / (long)playerLevelData.m_StaminaRecoveryTime;
                m_LastStaminaUpdateTime += (long)(recoverTimes * playerLevelData.m_StaminaRecoveryTime);
            }
            else
            {
                // With no earlier timestamp, recovery starts counting from the current time.
                m_LastStaminaUpdateTime = GUtTime.DataTimeToUnixTime(System.DateTime.UtcNow);
            }
        }
    }
}//end namespace Game
