/*
 * Stores one contact's id, name, level, offline and last-hire Unix times, new flag and leading
 * card, and moves them through a binary stream or JSON. Identity is the contact id alone: Equals
 * and GetHashCode use only it, so two snapshots of the same contact compare equal. The constructor
 * always creates the card object and ReplaceBy copies into it, so ContactCardInfo is never null.
 * Only the JSON form carries the new flag.
 */
using System;
using GLib;
using GLib.Network;

namespace Game.Contact
{
    // One contact (friend, inviter, invitee or stranger helper) with its leading card.
    public class CContactInfo
    {
        private string m_wsContactID;
        private string m_wsContactName;
        private int m_iContactLevel;
        private long m_lOfflineTime;
        private long m_lLastHireTime;
        private bool m_bIsNew;
        private CContactCardInfo m_CardInfo;

        public CContactInfo()
        {
            m_wsContactID = string.Empty;
            m_wsContactName = string.Empty;
            m_iContactLevel = 0;
            m_lOfflineTime = 0;
            m_lLastHireTime = 0;
            m_bIsNew = false;
            m_CardInfo = new CContactCardInfo();
        }

        /// <summary>
        /// this() runs first so m_CardInfo exists before ReplaceBy copies into it; a null rhs
        /// leaves the defaults.
        /// </summary>
        public CContactInfo(CContactInfo rhs)
            : this()
        {
            ReplaceBy(rhs);
        }

        public string ContactID
        {
            get { return m_wsContactID; }
        }

        public string ContactName
        {
            get { return m_wsContactName; }
        }

        public int ContactLevel
        {
            get { return m_iContactLevel; }
        }

        public DateTime ContactOfflineTime
        {
            get { return GUtTime.UnixTimeToDateTime(m_lOfflineTime); }
        }

        public CContactCardInfo ContactCardInfo
        {
            get { return m_CardInfo; }
        }

        // not seen yet by the player
        public bool IsNew
        {
            get { return m_bIsNew; }
            set { m_bIsNew = value; }
        }

        // the player already hired this contact as helper today (no more friendship points today)
        public bool IsLastHireToday()
        {
            // A time of zero or less means never hired; otherwise the stored time's calendar date
            // is compared with today's date from DateTime.Now, so a hire stops counting once the
            // date changes.
            if (m_lLastHireTime <= 0)
                return false;
            return GUtTime.UnixTimeToDateTime(m_lLastHireTime).Date == DateTime.Now.Date;
        }

        // standard order before any sorting rule: new contacts first
        public static int ComparsionByStandard(CContactInfo infoL, CContactInfo infoR)
        {
            // Usable as a Comparison for List.Sort: new contacts come before old ones, equal flags
            // tie at 0, and a null on either side also ties.
            if (infoL == null || infoR == null)
                return 0;
            if (infoL.IsNew == infoR.IsNew)
                return 0;
            return infoL.IsNew ? -1 : 1;
        }

        public override bool Equals(object obj)
        {
            CContactInfo info = obj as CContactInfo;
            if (info == null)
                return false;
            return m_wsContactID == info.m_wsContactID;
        }

        public override int GetHashCode()
        {
            return m_wsContactID == null ? 0 : m_wsContactID.GetHashCode();
        }

        public void ReplaceBy(CContactInfo rhs)
        {
            if (rhs == null)
                return;

            m_wsContactID = rhs.m_wsContactID;
            m_wsContactName = rhs.m_wsContactName;
            m_iContactLevel = rhs.m_iContactLevel;
            m_lOfflineTime = rhs.m_lOfflineTime;
            m_lLastHireTime = rhs.m_lLastHireTime;
            m_bIsNew = rhs.m_bIsNew;
            // The card is copied into the existing object rather than shared, so later changes to
            // rhs's card do not reach this one.
            m_CardInfo.ReplaceBy(rhs.m_CardInfo);
        }

        /// <summary>
        /// This order is the wire order for both read and write, and each step runs only while the
        /// ones before succeeded. m_bIsNew is not on the stream, so reading leaves the flag as it
        /// was.
        /// </summary>
        public bool DoSerialize(GDsSerializeStream pStream)
        {
            bool bSuccess = pStream.Serialize(ref m_wsContactID, true);
            bSuccess = bSuccess && pStream.Serialize(ref m_wsContactName, true);
            bSuccess = bSuccess && pStream.Serialize(ref m_iContactLevel, 32);
            bSuccess = bSuccess && pStream.Serialize(ref m_lOfflineTime, 64);
            bSuccess = bSuccess && pStream.Serialize(ref m_lLastHireTime, 64);
            bSuccess = bSuccess && m_CardInfo.DoSerialize(pStream);
            return bSuccess;
        }

        public bool SerializeToJSON(ref JSONObject _data)
        {
            if (_data == null)
                return false;
            return _Serialize(new GUtJsSerializeWrite(_data));
        }

        public bool SerializeFromJSON(JSONObject _data)
        {
            if (_data == null)
                return false;
            return _Serialize(new GUtJsSerializeRead(_data));
        }

        private bool _Serialize(GUtJsSerializer serial)
        {
            serial.Serialize("contactid", ref m_wsContactID);
            serial.Serialize("name", ref m_wsContactName);
            serial.Serialize("level", ref m_iContactLevel);
            serial.Serialize("offlinetime", ref m_lOfflineTime);
            serial.Serialize("lasthiretime", ref m_lLastHireTime);
            serial.Serialize("isnew", ref m_bIsNew);

            JSONObject jsCard = new JSONObject();
            // The card is a nested JSON object under "card": on write it is filled first and then
            // attached; on read it is parsed only when the "card" Serialize call reports success,
            // otherwise the card keeps its values.
            if (serial.WriteMode())
            {
                m_CardInfo.Serialize(new GUtJsSerializeWrite(jsCard));
                serial.Serialize("card", ref jsCard);
            }
            else if (serial.Serialize("card", ref jsCard))
            {
                m_CardInfo.Serialize(new GUtJsSerializeRead(jsCard));
            }
            return true;
        }
    }
}
