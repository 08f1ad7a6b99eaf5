/*
 * Holds a card's info id and level for a contact, copies them between instances, turns them into a
 * game Card through the static card table, and reads or writes them to a binary stream or JSON.
 */
using GLib;
using GLib.Network;

namespace Game.Contact
{
    // The leading card a contact shows to others (friend list, helper list).
    public class CContactCardInfo
    {
        private int m_iInfoID;
        private int m_iLevel;

        public CContactCardInfo()
        {
            m_iInfoID = 0;
            m_iLevel = 0;
        }

        public CContactCardInfo(CContactCardInfo rhs)
        {
            ReplaceBy(rhs);
        }

        public int InfoID
        {
            get { return m_iInfoID; }
        }

        public int Level
        {
            get { return m_iLevel; }
        }

        public void ReplaceBy(CContactCardInfo rhs)
        {
            if (rhs == null)
                return;

            m_iInfoID = rhs.m_iInfoID;
            m_iLevel = rhs.m_iLevel;
        }

        /// <summary>
        /// Returns null when the id has no entry in StaticData's card table, so callers must check
        /// before use.
        /// </summary>
        public Card ToGameCard()
        {
            CardInfo info = StaticData.Instance.FindCardInfo(m_iInfoID);
            if (info == null)
                return null;

            Card card = new Card();
            card.Info = info;
            card.Level = m_iLevel;
            return card;
        }

        /// <summary>
        /// One method serves reading and writing, as the stream's mode decides; both fields take 32
        /// bits, and the level is skipped once the id fails.
        /// </summary>
        public bool DoSerialize(GDsSerializeStream pStream)
        {
            bool bSuccess = pStream.Serialize(ref m_iInfoID, 32);
            bSuccess = bSuccess && pStream.Serialize(ref m_iLevel, 32);
            return bSuccess;
        }

        public bool Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("infoID", ref m_iInfoID);
            serial.Serialize("level", ref m_iLevel);
            return true;
        }
    }
}
