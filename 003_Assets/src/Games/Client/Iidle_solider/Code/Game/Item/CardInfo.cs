/*
 * Holds one row of card master data and fills it from a CSV row through Serialize, using
 * GameTableRow's ToInt32 and ToFloat helpers. Serialize walks the columns in a fixed order, so its
 * sequence of reads must match the table's columns. The accessors pick skills and elements by
 * position, which depends on Serialize having appended two of each. GetLevelUpSFX derives an
 * effect level from the rank and the SFX name.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// カード情報
    /// </summary>
    public sealed class CardInfo : GameTableRow
    {
        #region 内部クラス

        /// <summary>
        /// Serialize fills only m_ID. The cooldown fields stay 0 unless set elsewhere, and with
        /// m_MaxCD at 0 Card.SkillLevel returns 0.
        /// </summary>
        public sealed class Skill
        {
            public int m_ID;
            public int m_MaxCD;
            public int m_MinCD;
        }

        #endregion
        // 静的データ
        public int    m_ID;                               // カードの通し番号
        public int m_NameStringID;                    // 名前を表すID
        /// <summary>
        /// Serialize appends the first and then the second element here.
        /// </summary>
        public List<eElementType> m_ElementTypes;               // カードの属性
        public int    m_Rank;                             // カードのランク
        public eCardQuality m_Quality;                    // ゲーム内での希少性
        public eCardFunction m_Function;             // 役割
        public int    m_WeaponType;                       // 武器の種類
        public int    m_MaxLevel;                         // 最大レベル
        public int m_HealthPoint;                     // レベル1でのHP
        public int m_AttackValue;                     // レベル1での攻撃力
        public int m_HPRecovery;                      // レベル1での回復力
        public int m_HealthPointMaxLevel;             // 最大レベルでのHP
        public int m_AttackValueMaxLevel;             // 最大レベルでの攻撃力
        public int m_HPRecoveryMaxLevel;              // 最大レベルでの回復力
        public int m_LeadingValue;                    // 統率度
        public int m_AttackRange;                     // 射程距離
        /// <summary>
        /// Index 0 is the passive skill and index 1 the active one, following the order of the two
        /// skill columns in Serialize.
        /// </summary>
        public List<Skill> m_Skills;                     // スキル IDとCTを持っている
        public int m_ExpType;                         // 成長タイプのName
        public int m_FeedExp;                         // 強化するときに与える経験値
        public int m_SalePrice;                       // 売却時の値段
        public DisplayData m_DisplayData;                    // キャラクターの表示に関する情報
        public int    m_PicNumber;                        // カード絵の番号

        public string m_Name = string.Empty;                          // 名称
        public string m_SFXname = string.Empty;


        public int ID{
            set { this.m_ID = value; }
            get { return this.m_ID; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CardInfo()
        {
            // The lists start empty and Serialize appends to them, so a second call on the same
            // instance would leave four elements and four skills.
            m_ElementTypes = new List<eElementType>();
            m_Skills = new List<Skill>();
            m_DisplayData = new DisplayData();
        }//end func CardInfo

        // スキルを取得
        public Skill GetActiveSkill()
        {
            // Needs at least two skills; with fewer, the List indexer throws
            // ArgumentOutOfRangeException.
            return m_Skills[1];
        }
        //パッシブ
        public Skill GetPassiveSkill()
        {
            return m_Skills[0];
        }
        // 属性が同じかどうか
        public bool CheckFirstElementType(CardInfo info)
        {
            // An empty list on either side counts as no match instead of throwing.
            if (m_ElementTypes.Count == 0 || info.m_ElementTypes.Count == 0)
            {
                return false;
            }

            return (m_ElementTypes[0] == info.m_ElementTypes[0]);
        }

        // 属性を取得する
        public eElementType GetFistElement()
        {
            // Unlike CheckFirstElementType, there is no empty check here, so an empty list throws.
            return m_ElementTypes[0];
        }

        // レベルアップの演出
        public eCardLevelUpSFX GetLevelUpSFX()
        {
            eCardLevelUpSFX sfx = eCardLevelUpSFX.None;
            // Without an effect name (empty or "0"), rank 3 and above get FirstRank and lower
            // ranks get None. With a name, rank 2 gets FirstRank, rank 3 and above get SecondRank,
            // and rank 1 or below gets None.
            if (this.m_SFXname == string.Empty || m_SFXname == "0")
            {
                if (this.m_Rank >= 3)
                {
                    sfx = eCardLevelUpSFX.FirstRank;
                }
            }
            else
            {
                if (this.m_Rank == 2)
                {
                    sfx = eCardLevelUpSFX.FirstRank;
                }
                else if (this.m_Rank >= 3)
                {
                    sfx = eCardLevelUpSFX.SecondRank;
                }
            }

            return sfx;
        }


        /// <summary>
        /// 設定CSVをそのままインスタンスに反映させる
        /// </summary>
        /// <param name="row">CSVの1行（カンマ区切りの文字列配列）</param>
        public void Serialize( string[] row )
        {
            // Starting at -1 with pre-increment makes the first read use column 0 and each later
            // read use the next column.
            int Col = -1;
            m_ID             = ToInt32( row, ++Col, 0 );                         // カードの通し番号
            m_NameStringID   = ToInt32( row, ++Col, 0 );                         // 名前を表すID
            m_ElementTypes.Add( (eElementType)ToInt32( row, ++Col, 0 ) );        // 第1属性
            m_ElementTypes.Add( (eElementType)ToInt32( row, ++Col, 0 )  );       // 第2属性
            m_Rank           = ToInt32( row, ++Col, 0 );                         // カードのランク
            m_Quality        = (eCardQuality)ToInt32( row, ++Col, 0 );            // ゲーム内での希少性
            m_Function       = (eCardFunction)ToInt32( row, ++Col, 0 );           // 役割
            m_WeaponType     = ToInt32( row, ++Col, 0 );                         // 武器の種類
            // Body size sits between weapon type and max level in the row, so it must be read at
            // this point even though it belongs to DisplayData.
            m_DisplayData.m_BodySize       = ToInt32( row, ++Col, 0 );           
            m_MaxLevel       = ToInt32( row, ++Col, 0 );                         // 最大レベル
            // These stat columns are parsed as float and then truncated toward zero by the cast:
            // 12.9 becomes 12.
            m_HealthPoint    = (int)ToFloat( row, ++Col, 0f );                   // レベル1でのHP
            m_AttackValue    = (int)ToFloat( row, ++Col, 0f );                   // レベル1での攻撃力
            m_HPRecovery     = (int)ToFloat( row, ++Col, 0f );                  // レベル1での回復力
            m_HealthPointMaxLevel = (int)ToFloat( row, ++Col, 0f );              // 最大レベルでのHP
            m_AttackValueMaxLevel = (int)ToFloat( row, ++Col, 0f );              // 最大レベルでの攻撃力
            m_HPRecoveryMaxLevel = (int)ToFloat( row, ++Col, 0f );              // 最大レベルでの回復力
            m_LeadingValue   = ToInt32( row, ++Col, 0 );                         // 統率度
            m_AttackRange    = ToInt32( row, ++Col, 0 );                         // 射程距離
            m_DisplayData.m_HeadID         = ToInt32( row, ++Col, 0 );           
            // String columns are taken as they are, without the default value that the numeric
            // helpers take.
            m_DisplayData.m_ModelName      = row[++Col];                         // 読み込むモデル名
            m_DisplayData.m_MotionID       = ToInt32( row, ++Col, 0 );           
            m_DisplayData.m_EquipmentName  = row[++Col];
            
            Skill new_skill = new Skill();
            // The first skill column becomes index 0 (passive) and the second becomes index 1
            // (active).
            new_skill.m_ID = ToInt32( row, ++Col, 0 );                           // スキルのID
            m_Skills.Add(new_skill);
            new_skill = new Skill();
            new_skill.m_ID = ToInt32( row, ++Col, 0 );   
            m_Skills.Add(new_skill);                      
            m_ExpType   = ToInt32( row, ++Col, 0 );                              // 成長タイプ
            m_FeedExp = ToInt32( row, ++Col, 0 );                                // 強化するときに与える経験値
            m_SalePrice = ToInt32( row, ++Col, 0 );                              // 売却時の値段
            m_PicNumber = ToInt32( row, ++Col, 0 );                              // クライアント側でのカード絵の番号
            m_SFXname   = row[++Col];                                            // レベルアップエフェクト
            // The effect name is copied into DisplayData so that both places hold the same value.
            m_DisplayData.m_SFXName = m_SFXname;                                 // レベルアップエフェクト.
        }
    }//end CardInfo

}//end namespace Game

//end file CardInfo.cs
