/*
 * Keeps an ordered list of contacts with lookup by id, deep copy, set difference and new-flag
 * marking, plus binary and JSON transfer. ReplaceBy and Difference copy each contact, while
 * GetContactInfo and ToList hand out the stored objects themselves.
 */
using System.Collections.Generic;
using GLib.Network;

namespace Game.Contact
{
    // The contacts of one type (friends, inviters, strangers...), see CContactInfoListPack.
    public class CContactInfoList
    {
        /// <summary>
        /// Never null: both constructors create it and every method clears or fills it in place.
        /// </summary>
        protected List<CContactInfo> m_List;

        public bool IsEmpty
        {
            get
            {
                return m_List.Count == 0;
            }
        }

        public CContactInfoList()
        {
            m_List = new List<CContactInfo>();
        }

        public CContactInfoList(CContactInfoList rhs)
        {
            m_List = new List<CContactInfo>();
            ReplaceBy(rhs);
        }

        public void ReplaceBy(CContactInfoList rhs)
        {
            m_List.Clear();

            if (rhs == null)
                return;

            foreach (CContactInfo info in rhs.m_List)
            {
                m_List.Add(new CContactInfo(info));
            }
        }

        /// <summary>
        /// Linear scan returning the first match, which is the stored object, so edits through it
        /// change this list; null when absent.
        /// </summary>
        public CContactInfo GetContactInfo(string ContactID)
        {
            foreach (CContactInfo info in m_List)
            {
                if (info.ContactID == ContactID)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// A new list holding the same CContactInfo objects: reordering it leaves this list alone,
        /// but changing an item does not.
        /// </summary>
        public List<CContactInfo> ToList()
        {
            return new List<CContactInfo>(m_List);
        }

        // contacts of this list that are not in the other list
        public CContactInfoList Difference(CContactInfoList rhs)
        {
            // A null rhs returns a full copy. Otherwise each contact is looked up in rhs by id:
            // {A, B, C} minus {B} gives copies of A and C, at a cost that grows with the product
            // of the two sizes.
            if (rhs == null)
                return new CContactInfoList(this);

            CContactInfoList diffList = new CContactInfoList();
            foreach (CContactInfo info in m_List)
            {
                if (rhs.GetContactInfo(info.ContactID) == null)
                    diffList.m_List.Add(new CContactInfo(info));
            }
            return diffList;
        }

        public void FlagAll(bool bValue)
        {
            foreach (CContactInfo info in m_List)
            {
                info.IsNew = bValue;
            }
        }

        // flag as new the contacts that are not in the other list
        public void FlagDifferent(CContactInfoList rhs)
        {
            if (rhs == null)
            {
                FlagAll(true);
                return;
            }

            foreach (CContactInfo info in m_List)
            {
                // Every flag is overwritten, so a contact already flagged but present in rhs is
                // cleared.
                info.IsNew = (rhs.GetContactInfo(info.ContactID) == null);
            }
        }

        public bool DoSerialize(GDsSerializeStream pStream)
        {
            bool bSuccess = true;

            int iCount = m_List.Count;
            // The count goes first and, on read, says how many entries follow. If it fails,
            // bSuccess is false and no further field is read or written.
            bSuccess = pStream.Serialize(ref iCount, 32);

            if (pStream.WriteMode())
            {
                for (int i = 0; i < iCount; i++)
                {
                    bSuccess = bSuccess && m_List[i].DoSerialize(pStream);
                }
            }
            else
            {
                m_List.Clear();
                // Reading stops at the first failed entry; that entry has already been added when
                // the method returns false.
                for (int i = 0; i < iCount && bSuccess; i++)
                {
                    CContactInfo info = new CContactInfo();
                    bSuccess = info.DoSerialize(pStream);
                    m_List.Add(info);
                }
            }

            return bSuccess;
        }

        public bool SerializeToJSON(ref JSONObject _data)
        {
            if (_data == null)
                return false;

            // Appends one object per contact to _data without clearing it, so calling twice gives
            // each contact twice.
            foreach (CContactInfo info in m_List)
            {
                JSONObject jsInfo = new JSONObject();
                info.SerializeToJSON(ref jsInfo);
                _data.Add(jsInfo);
            }

            return true;
        }

        public bool SerializeFromJSON(ref JSONObject _data)
        {
            if (_data == null)
                return false;

            m_List.Clear();

            // On the first entry that fails, returns false with the entries before it kept.
            foreach (JSONObject jsInfo in _data.list)
            {
                CContactInfo info = new CContactInfo();
                if (!info.SerializeFromJSON(jsInfo)) return false;
                m_List.Add(info);
            }

            return true;
        }
    }
}
