namespace Game
{
    /// <summary>
    /// How a card or a monster is shown: body size, head picture, model, motion, equipment and effect (part of a table row)
    /// </summary>
    public sealed class DisplayData
    {
        public int    m_BodySize;                         // 体の大きさ
        public int    m_HeadID;                           // 顔絵の番号
        public string m_ModelName = string.Empty;         // 読み込むモデル名
        public int    m_MotionID;                         // モーションの番号
        public string m_EquipmentName = string.Empty;     // 装備の名前
        public string m_SFXName = string.Empty;           // レベルアップエフェクト
    }
}
