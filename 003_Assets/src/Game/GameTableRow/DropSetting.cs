/*
 * Defines the drop kinds that share IDropSetting: nothing, a single card, a silver chest of coins,
 * and a card group holding a list of further settings. Callers read Type() and cast to the
 * concrete class, as Level does for Card and SilverChest. The card and silver chest kinds fill
 * themselves from table rows. The group kind is built in code by EnemyInfo.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public sealed class DropNothing : IDropSetting
    {
        public DropNothing() { }
        public IDropSetting Clone()
        {
            // Clone returns a new empty object of the same kind. No field is copied, here or in
            // the other Clone methods.
            return new DropNothing();
        }
        public eDropType Type()
        {
            return eDropType.Nothing;
        }
    }

    public sealed class CardDropSetting : GameTableRow, IDropSetting
    {
        public Int32 m_GroupID;
        public Int32 m_DropChance;
        public Int32 m_CardInfoID;
        public Int32 m_Level;

        public CardDropSetting() { }

        public static Int32 TOTAL_CHANCE = 1000;

        public IDropSetting Clone()
        {
            return new CardDropSetting();
        }

        public eDropType Type()
        {
            return eDropType.Card;
        }

        public void Serialize(string[] row)
        {
            // Starting at -1 makes the first ++i read column 0. Columns are group, card info ID,
            // level, chance, an order that differs from the field declarations.
            int i = -1;
            m_GroupID = ToInt32(row, ++i, 0);
            m_CardInfoID = ToInt32(row, ++i, 0);
            m_Level = ToInt32(row, ++i, 0);
            m_DropChance = ToInt32(row, ++i, 0);
        }

        public eCardFunction GetDropCardType()
        {
            // Both the function and the info are looked up in StaticData by m_CardInfoID each time
            // they are called.
            CardInfo ci = StaticData.Instance.FindCardInfo(m_CardInfoID);
            return ci.m_Function;
        }

        public CardInfo GetDropCardInfo()
        {
            return StaticData.Instance.FindCardInfo(m_CardInfoID);
        }
    }

    public sealed class SilverChestDropSetting : GameTableRow, IDropSetting
    {
        public Int32 m_DropChance;
        public Int32 m_Coin;

        public static Int32 TOTAL_CHANCE = 1000;

        public SilverChestDropSetting() { }

        public IDropSetting Clone()
        {
            return new SilverChestDropSetting();
        }

        public eDropType Type()
        {
            return eDropType.SilverChest;
        }

        public void Serialize(string[] row)
        {
            // Starting at 0 makes the first ++i read column 1. Column 0 is skipped, coin comes
            // from column 1, and chance from column 2.
            int i = 0;
            m_Coin = ToInt32(row, ++i, 0);
            m_DropChance = ToInt32(row, ++i, 0);
        }
    }

    public sealed class CardGroupDropSetting : IDropSetting
    {
        public Int32 m_ID;
        public Int32 m_DropChance;
        public List<IDropSetting> m_List;
        public CardGroupDropSetting()
        {
            // m_List starts empty. EnemyInfo.Serialize sets only m_ID and m_DropChance.
            m_List = new List<IDropSetting>();
        }

        public IDropSetting Clone()
        {
            return new CardGroupDropSetting();
        }

        public eDropType Type()
        {
            return eDropType.CardGroup;
        }
    }
}
