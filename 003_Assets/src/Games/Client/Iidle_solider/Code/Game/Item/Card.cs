/*
 * Represents one owned card. A CardInfo row supplies the fixed data, while the card keeps its own
 * level, experience, refinement values, skill cooldown and flags. Stats are interpolated between
 * the info's level-1 and max-level values. Feed, sale and experience figures scale with the level
 * or come from StaticData's per-level requirement. Most members read m_Info without a null check,
 * so Info must be set before they are used. CreateCardInfo carries the values needed to build a
 * card.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{

    /// <summary>
    /// 一体のカード
    /// </summary> 
    public sealed class Card
    {

        #region フィールド
        CardInfo m_Info;
        int m_Level;
        List<int> m_RefinedValues;        // 鍛錬値リスト HP、攻撃力、回復

        int m_Exp;                   // 経験値

        int m_SkillCD;                    // アクティブスキルのCD
        bool m_Valuable;                  // 所持カード整理で使われるパラメータ true:有用
        string m_ID = string.Empty;                         // このカードのID
        bool m_NewGot = false;           // カードが新規かどうか
        #endregion // フィールド

        #region プロパティ

        // データ
        public CardInfo Info
        {
            get { return this.m_Info; }
            set { this.m_Info = value; }
        }

        // カードのID
        public string ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }

        // レベル
        public int Level
        {
            get { return m_Level; }
            set { this.m_Level = value; }
        }

        // 限界突破の状態
        public bool IsMaxLevel
        {
            // Becomes true once the level reaches the info's maximum; a level above the maximum
            // also counts.
            get { return (m_Info.m_MaxLevel <= m_Level); }
        }

        // 鍛錬値計算後ステータスリスト
        public List<int> RefinedValues
        {
            get { return this.m_RefinedValues; }
            set { this.m_RefinedValues = value; }
        }

        // 経験値
        public int Exp
        {
            get { return this.m_Exp; }
            set { this.m_Exp = value; }
        }

        // 武器スキルのCD
        public int SkillCD
        {
            get { return this.m_SkillCD; }
            set { this.m_SkillCD = value; }
        }

        // 武器スキルレベル
        public int SkillLevel
        {
            get
            {
                // Derives the skill level from the cooldown. With a max CD of 10, a SkillCD of 10
                // gives 1 and a SkillCD of 8 gives 3; a max CD of 0 always gives 0. Needs the info
                // to have at least two skills, because GetActiveSkill reads index 1.
                return (m_Info.GetActiveSkill().m_MaxCD == 0) ? 0
                     : m_Info.GetActiveSkill().m_MaxCD - SkillCD + 1;
            }
        }

        // カードの有用性
        public bool Valuable
        {
            get { return (this.m_Valuable); }
            set { this.m_Valuable = value; }
        }

        // カードが新しいかどうか
        public bool NewGot
        {
            get { return (this.m_NewGot); }
            set { this.m_NewGot = value; }
        }

        /// <summary>
        /// InfoのIDを返す
        /// </summary>
        public int InfoID
        {
            get { return m_Info.m_ID; }
        }

        /// <summary>
        /// 経験値を与えるのに必要なリソース
        /// </summary>
        public int FeedCharge
        {
            // The cost grows linearly with level: level 4 costs 400.
            get { return (100 * Level); }
        }

        /// <summary>
        /// 経験値を与える際に得られる経験値
        /// </summary>
        public int FeedExp
        {
            get { return (m_Info.m_FeedExp * Level); }
        }


        /// <summary>
        /// cardが与える経験値を計算
        /// </summary>
        public int CalculateFeedExp(Card card)
        {
            // The bonus compares this card's first element with the given card's first element.
            // The base amount is always this card's FeedExp, never the other card's.
            if (card != null && card.Info != null && Info != null)
            {
                double result = Convert.ToDouble(FeedExp);
                result *= (Info.CheckFirstElementType(card.Info)) ? 1.5 : 1.0;
                // Convert.ToInt32 rounds halves to the nearest even number. A FeedExp of 15 with
                // the bonus gives 22.5 and returns 22, while 25 gives 37.5 and returns 38.
                return Convert.ToInt32(result);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 累積経験値
        /// </summary>
        public int AccumulatedExp
        {
            get
            {
                int result = Exp;
                // Adds the requirement of every completed level to the current Exp. At level 3 it
                // adds levels 1 and 2; at level 1 or below only Exp is returned.
                for (int i = 1; i < Level; ++i)
                {
                    result += StaticData.Instance.GetCadRequiredExp(i, m_Info.m_ExpType);
                }
                return result;
            }
        }

        /// <summary>
        /// 売値
        /// </summary>
        public int SalePrice
        {
            get { return Info.m_SalePrice * Level; }
        }

        /// <summary>
        /// 次のレベルまでの必要経験値
        /// </summary>
        public int RequiredExp
        {
            get
            {
                return StaticData.Instance.GetCadRequiredExp(Level, m_Info.m_ExpType);
            }
        }
        #endregion // プロパティ

        #region メソッド

        public Card()
        {
            // Three zero slots, in the HP, attack, recovery order given in the field comment.
            m_RefinedValues = Enumerable.Repeat(0, 3).ToList();
        }

        // 攻撃力
        public int GetAttackValue()
        {
            // Linear interpolation in integer arithmetic, multiplying before dividing. A level-1
            // value of 100, a max-level value of 200, a max level of 11 and a level of 6 give 100
            // + 100 * 5 / 10 = 150. A max level of 1 or less returns the level-1 value and so
            // avoids dividing by zero. HP and recovery below use the same formula.
            return (m_Info.m_MaxLevel > 1) ? (m_Info.m_AttackValue + (m_Info.m_AttackValueMaxLevel - m_Info.m_AttackValue) * (Level - 1) / (m_Info.m_MaxLevel - 1))
                                            : m_Info.m_AttackValue;
        }
        // hp
        public int GetHealthPoint()
        {
            return (m_Info.m_MaxLevel > 1) ? (m_Info.m_HealthPoint + (m_Info.m_HealthPointMaxLevel - m_Info.m_HealthPoint) * (Level - 1) / (m_Info.m_MaxLevel - 1))
                                            : m_Info.m_HealthPoint;
        }
        // 回復
        public int GetHPRecovery()
        {
            return (m_Info.m_MaxLevel > 1) ? (m_Info.m_HPRecovery + (m_Info.m_HPRecoveryMaxLevel - m_Info.m_HPRecovery) * (Level - 1) / (m_Info.m_MaxLevel - 1))
                                            : m_Info.m_HPRecovery;
        }

        // レベルアップで得たSFXを取得する
        public string GetCardSFX()
        {
            return this.m_Info.m_SFXname;
        }

        #endregion // メソッド

    }// end of CCard

    /// <summary>
    /// サーバーからカード生成に必要な情報一式
    /// </summary>
    public sealed class CreateCardInfo
    {
        #region フィールド

        public string CardID;
        public int InfoID;
        public int Level;
        public List<int> RefinedValues;

        #endregion // フィールド

        #region メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CreateCardInfo()
        {
            CardID = string.Empty;
            InfoID = 0;
            Level = 0;
            RefinedValues = Enumerable.Repeat(0, 3).ToList();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardID">カードのID</param>
        /// <param name="infoID">InfoのID</param>
        /// <param name="level">レベル</param>
        /// <param name="data">鍛錬値一覧</param>
        public CreateCardInfo(string cardID, int infoID, int level, List<int> data)
        {
            this.CardID = cardID;
            this.InfoID = infoID;
            this.Level = level;
            // The list passed in is stored by reference, so later changes by the caller show up
            // here.
            this.RefinedValues = data;
        }

        #endregion // メソッド

    }

}// end of namespace Game
