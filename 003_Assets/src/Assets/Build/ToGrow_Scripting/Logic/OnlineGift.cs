namespace Game
{
    /// <summary>
    /// A row of the OnlineGift table: the daily log-in gift of one day (Day counts the rows from 0)
    /// </summary>
    public sealed class OnlineGift : GameTableRow
    {
        public int Day;
        public Mail.Attachment GiftInfo;

        public OnlineGift()
        {
            GiftInfo = new Mail.Attachment();
        }

        public void Serialize(string[] row)
        {
            int Col = 0;                                    // column 0 numbers the day
            GiftInfo.m_Type = ToInt32(row, ++Col, 0);       // AttachmentKind
            GiftInfo.m_ID = ToInt32(row, ++Col, 0);         // card id when a card
            GiftInfo.m_Amount = ToInt32(row, ++Col, 0);
        }
    }
}
