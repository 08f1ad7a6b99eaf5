/*
 * Holds one rank-up rule read from a CSV row: the card info IDs before and after, the cost, and
 * five material IDs. Serialize reads the columns in that order and then sorts the materials in
 * descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Game
{
    /// <summary>
    /// ランクアップ情報
    /// </summary>
    public sealed class RankupData : GameTableRow
    {
        #region フィールド

        public int m_CurrentRankInfoID;             // 現在のInfoララのID
        public int m_NextRankInfoID;                // ランクアップ後のInfoのID
        public int m_Charge;                        // ランクアップに必要なミトリル
        public List<int> m_Materials;               // ランクアップに使われる素材一覧

        #endregion

        #region プロパティ

        public int CurrentRankInfoID
        {
            get { return m_CurrentRankInfoID; }
            set { m_CurrentRankInfoID = value; }
        }

        public int NextRankInfoID
        {
            get { return m_NextRankInfoID; }
            set { m_NextRankInfoID = value; }
        }

        public int Charge
        {
            get { return m_Charge; }
            set { m_Charge = value; }
        }

        public List<int> Materials
        {
            get { return m_Materials; }
            set { m_Materials = value; }
        }

        #endregion
        #region メソッド

        public RankupData()
        {
            m_CurrentRankInfoID = m_NextRankInfoID = m_Charge = 0;
            // Five material slots. Serialize reads as many columns as this list holds, so
            // replacing the list through Materials changes how many columns are consumed.
            m_Materials = Enumerable.Repeat(0, 5).ToList();
        }

        // 素材をソートする
        public static void SortMaterials(List<int> materials)
        {
            // The comparison y - x sorts from largest to smallest, in place, so zero entries end
            // up last: [3, 0, 7, 0, 5] becomes [7, 5, 3, 0, 0].
            materials.Sort(
                delegate(int x, int y)
                {
                    return y - x;
                });
        }

        #endregion

        // 設定CSVをそのままインスタンスに反映させる
        public void Serialize(string[] row)
        {
            int Col = -1;
            m_CurrentRankInfoID = ToInt32(row, ++Col, 0);         // 現在のカードのランク
            m_NextRankInfoID = ToInt32(row, ++Col, 0);            // ランクアップ先のカード
            m_Charge = ToInt32(row, ++Col, 0);                    // 必要コスト

            for (int i = 0; i < m_Materials.Count; i++)           // 素材
            {
                m_Materials[i] = ToInt32(row, ++Col, 0);
            }

            SortMaterials(m_Materials);                           // 降順にソートする
        }
    }
}
