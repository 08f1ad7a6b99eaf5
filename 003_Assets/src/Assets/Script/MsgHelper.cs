/*
 * Shared decoders that turn binary stream data or JSON into enums, Cards and Levels for the
 * message classes. Each Card is built by StaticData.Instance.CreateCard from a CreateCardInfo. The
 * per-card values are set only when that call returns a card, so every ReadCard can return null.
 * ReadLevel reads the enemy settings and their drops, then an optional assistant card, and finally
 * calls InitializeStaticData on the new Level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GLib;

namespace Game
{
	/// <summary>
	/// 消息帮助类
	/// </summary>
    public static class MsgHelper
    {
		/// <summary>
		/// Reads an int and converts it to T by boxing it to object. This works only for enums
		/// whose underlying type is int. On a failed read the call returns defaultVal.
		/// </summary>
		public static T ReadEnum<T>(GUtStream stream, T defaultVal, int nBits)
		{
			int val = (int)(object)defaultVal;
			return stream.Read(ref val, nBits)? (T)(object)val : defaultVal;

		}
		/// <summary>
		/// Works like the stream overload, but reads the named JSON field and falls back to
		/// defaultVal when Serialize returns false.
		/// </summary>
		public static T ReadEnum<T>(GUtJsSerializer stream, string name, T defaultVal)
		{
			int val = (int)(object)defaultVal;
			return stream.Serialize(name,ref val )? (T)(object)val : defaultVal;

		}
        /// <summary>
        /// 读取卡片数据.
        /// </summary>
        public static Card ReadCard(GUtStream stream)
        {
            // The binary layout is fixed and its order matters. It is the card id string, the info
            // id, the level, one 32-bit value per refined slot, then exp, skill cooldown and two
            // bools.
            CreateCardInfo info = new CreateCardInfo();
            int exp = 0;
            int skillCD = 0;
            bool valuable = false;
            bool bNewGot = false;
            stream.Read(ref info.CardID, 1024, false);
            stream.Read(ref info.InfoID, 32);
            stream.Read(ref info.Level, 32);
            // The number of refined values comes from the slots CreateCardInfo already has, not
            // from the stream, so the sender must write exactly that many.
            for (int i = 0; i < info.RefinedValues.Count; ++i)
            {
                int val = info.RefinedValues[i];
                stream.Read(ref val, 32);
                info.RefinedValues[i] = val;
            }
            stream.Read(ref exp, 32);
            stream.Read(ref skillCD, 32);
            stream.Read(ref valuable);
            stream.Read(ref bNewGot);
            // If CreateCard returns null, the values read after it are dropped and null is
            // returned. Callers skip that card.
            Card card = StaticData.Instance.CreateCard(info);
            if (card != null)
            {
                card.Exp = exp;
                card.SkillCD = skillCD;
                card.Valuable = valuable;
                card.NewGot = bNewGot;
            }
            return card;
        }

        /// <summary>
        /// 读取卡片数据.
        /// </summary>
        public static Card ReadCard(GUtJsSerializer stream)
        {
			CreateCardInfo info = new CreateCardInfo();
            int exp = 0;
            int skillCD = 0;
            bool valuable = false;
            bool bNewGot = false;
            stream.Serialize("id",ref info.CardID);
			stream.Serialize("infoID",ref info.InfoID);
			stream.Serialize("level",ref info.Level);

            JSONObject jsonRefinedList = new JSONObject();
            stream.Serialize("refinedlist", ref jsonRefinedList);
            // Array positions map onto the RefinedValues slots. A non-number entry keeps that
            // slot's initial value but still moves the index on. For example, [3, "x", 5] sets
            // slots 0 and 2.
            if (jsonRefinedList.type == JSONObject.Type.ARRAY)
            {
                int index = 0;
                foreach(JSONObject obj in jsonRefinedList.list)
                {
                    if (obj.type == JSONObject.Type.NUMBER)
                    {
                        info.RefinedValues[index] = (int)obj.n; 
                    }
                    index++;
                }
            }

            stream.Serialize("experience",ref exp);
            stream.Serialize("activeSkillCD",ref skillCD);
			stream.Serialize("valuable",ref valuable);
			stream.Serialize("newGot",ref bNewGot);
			Card card = StaticData.Instance.CreateCard(info);
			if(card!=null)
			{
				card.Exp = exp;
				card.SkillCD = skillCD;
				card.Valuable = valuable;
				card.NewGot = bNewGot;
			}
			return card;
        }
        /// <summary>
        /// 读取关卡数据.
        /// </summary>
        public static Level ReadLevel(GUtStream stream)
        {
            Level level = new Level();
            stream.Read(ref level.m_InfoID, 32);
            UInt32 enemyCount = 0;
            stream.Read(ref enemyCount, 32);
            // Each enemy is written as round, group and enemy ids, then a drop type. Only Card and
            // SilverChest drops have extra fields after the type. Any other type becomes
            // DropNothing and reads nothing more.
            for (uint j = 0; j < enemyCount; ++j)
            {
                Level.EnemySetting setting = new Level.EnemySetting();
                stream.Read(ref setting.m_RoundID, 32);
                stream.Read(ref setting.m_GroupID, 32);
                stream.Read(ref setting.m_EnemyID, 32);
                eDropType dropType = ReadEnum(stream, eDropType.Nothing, 32);
                if (dropType == eDropType.Card)
                {
                    CardDropSetting drop = new CardDropSetting();
                    stream.Read(ref drop.m_CardInfoID, 32);
                    stream.Read(ref drop.m_Level, 32);
                    setting.m_Drop = drop;
                }
                else if (dropType == eDropType.SilverChest)
                {
                    SilverChestDropSetting drop = new SilverChestDropSetting();
                    stream.Read(ref drop.m_Coin, 32);
                    setting.m_Drop = drop;
                }
                else
                {
                    setting.m_Drop = new DropNothing();
                }
                level.m_Settings.Add(setting);
            }
            // A non-empty assistant string means the assistant's card data follows in the stream.
            stream.Read(ref level.m_Assistant, 1024, false);
            if (level.m_Assistant.Length > 0)
            {
                level.m_pCard = ReadCard(stream);
            }
            // Runs after every setting and the assistant card have been read, so the static data
            // can see the whole level.
            level.InitializeStaticData();
            return level;
        }
        /// <summary>
        /// 读取关卡数据.
        /// </summary>
        public static Level ReadLevel(GUtJsSerializeRead stream)
        {
			var level = new Level();
            stream.Serialize("levelID",ref level.m_InfoID);

			JSONObject jsonEnemyList = new JSONObject();
			stream.Serialize("enemyList",ref jsonEnemyList);
			if (jsonEnemyList.type == JSONObject.Type.ARRAY) 
			{
				foreach(var json in jsonEnemyList.list)
				{
		            var setting = new Level.EnemySetting();
					var serializer = GUtJsSerializer.Make(json, stream.WriteMode());
					serializer.Serialize("roundID", ref setting.m_RoundID);
					serializer.Serialize("groupID", ref setting.m_GroupID);
					serializer.Serialize("enemyID", ref setting.m_EnemyID);
					
					JSONObject jsonDrop  = new JSONObject();
					// When there is no "dropData", the enemy gets DropNothing. When it is present,
					// "type" picks the drop: 1 is a card and 2 is a silver chest.
					if(serializer.Serialize("dropData",ref jsonDrop))
					{
						var reader = new GUtJsSerializeRead(jsonDrop);
						int eDrop = 0;
						reader.Serialize("type",ref eDrop);

						JSONObject jsonDropArray = new JSONObject();
						reader.Serialize("data",ref jsonDropArray);
						// The "data" array is positional. For a card, [cardInfoID, level] fills
						// both values, and a shorter array leaves the missing ones at their
						// defaults. For a silver chest, [coin] fills the coin.
						var dropArray = new List<int>();
						foreach(var val in jsonDropArray.list)
						{
							dropArray.Add((int)val.n);
						}

						int dropChance = 0;
						reader.Serialize("chance",ref dropChance);
						if (eDrop == 1) 
						{
							var drop = new CardDropSetting();
							drop.m_DropChance = dropChance;
							if(dropArray.Count>0)
							{
								drop.m_CardInfoID = dropArray[0];
							}
							if(dropArray.Count>1)
							{
								drop.m_Level = dropArray[1];
							}
							setting.m_Drop = drop;
						}
						else if (eDrop == 2) 
						{
							var drop = new SilverChestDropSetting();
							drop.m_DropChance = dropChance;
							if(dropArray.Count>0)
							{
								drop.m_Coin = dropArray[0];
							}
							setting.m_Drop = drop;
						}
						else
						{
							setting.m_Drop = new DropNothing();
						}
					}
					else
					{
						setting.m_Drop = new DropNothing();
					}
		            level.m_Settings.Add(setting);					
				}
			}

            int n = 0;
			stream.Serialize("assistantID",ref n);
            // The assistant arrives as a number and is stored as its text form.
            level.m_Assistant =n.ToString();
			
			if (level.m_Assistant.Length > 0)
            {
				JSONObject jsonCard = new JSONObject();
				stream.Serialize("assistantCard",ref jsonCard);
				GUtJsSerializer serializer = new GUtJsSerializeRead(jsonCard);
				level.m_pCard = ReadCard(serializer);
            }
            level.InitializeStaticData();
            return level;
        }
    }//end class
} //end namespace
